using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene 2's level around the start: screen (0,0) spans x -8..8 and y -4.5..4.5, the floor's top is
/// at y -4, and ledges lead up to the screen row above.
/// </summary>
public static class Level
{
    public static void Build(GameObject camera)
    {
        Block("Floor", -8, 1, -4.5f, -4, Scenes.LayerGround);
        Block("Ice", 1, 4, -4.5f, -4, Constants.LAYER_PLATFORM_ICE).AddComponent<IceBlock>();
        Block("Pink", 4, 6, -4.5f, -4, Constants.LAYER_PLATFORM_PINK);
        Block("Lava", 6, 8, -4.5f, -4, Constants.LAYER_PLATFORM_LAVA);
        Block("Wall", -9, -8, -4.5f, 0, Scenes.LayerWall);
        Block("Mud wall", -9, -8, 0, 13.5f, Constants.LAYER_PLATFORM_MUD);
        Block("Right wall", 8, 9, -4.5f, 13.5f, Scenes.LayerWall);
        Block("Ledge 1", -6, -3, -2, -1.5f, Scenes.LayerGround);
        Block("Ledge 2", -1, 2, 0.5f, 1, Scenes.LayerGround);
        Block("Ledge 3", -6, -3, 3, 3.5f, Scenes.LayerGround);
        Block("Ledge 4", -1, 2, 5.5f, 6, Scenes.LayerGround);

        GameObject flower = Block("Flower", 4, 5, -1, -0.5f, Scenes.LayerGround);
        flower.AddComponent<SpriteRenderer>();
        FlowerBlock flowerBlock = flower.AddComponent<FlowerBlock>();
        Scenes.Set(flowerBlock, "anim_flower", Scenes.Anim("flower", 3, 1));
        flowerBlock.i_collisionOnIndex = 0;
        flowerBlock.i_collisionOffIndex = 2;

        GameObject bell = Scenes.Obj("Bell", -6.5f, -3);
        bell.layer = Scenes.LayerTrigger;
        BoxCollider2D bellArea = bell.AddComponent<BoxCollider2D>();
        bellArea.size = new Vector2(1, 2);
        bellArea.isTrigger = true;
        TriggerVolume volume = bell.AddComponent<TriggerVolume>();
        volume.triggerlayers = 1 << Scenes.LayerPlayer;
        volume.triggerEnterEvent.AddListener(Scenes.Sound("bell", 1).Play);

        BuildNpc();

        CameraController cameraController = camera.AddComponent<CameraController>();
        cameraController.titleText = Scenes.Obj("Title", 0, 3).AddComponent<TextMeshProUGUI>();
        cameraController.titleText.transform.localScale = new Vector3(0, 0, 1);
        cameraController.levels.Add(new SerializableLevel { name = "Foothills", startHeight = 0, endHeight = 0, music = Music("foothills theme") });
        cameraController.levels.Add(new SerializableLevel { name = "Cliffs", startHeight = 1, endHeight = 2, music = Music("cliffs theme") });
    }

    // A level's music loops and starts silent, so a crossfade brings it in.
    static AudioSource Music(string name)
    {
        AudioSource music = Scenes.Sound(name, 60, null, true);
        music.volume = 0;
        return music;
    }

    static void BuildNpc()
    {
        GameObject npc = Scenes.Obj("Old Man", -4.5f, -3.5f);
        NPCController controller = npc.AddComponent<NPCController>();
        controller.spriteRenderer = npc.AddComponent<SpriteRenderer>();
        controller.mainAnim = Scenes.Anim("old_man", 2, 0.5f);
        controller.npcText = Scenes.Obj("Old Man text", -4.5f, -2.5f).AddComponent<TextMeshProUGUI>();
        controller.textSound = Scenes.Sound("voice", 0.05f);
        Scenes.Set(controller, "textOptions", new List<NPCText>
        {
            new NPCText { text = "Hello, climber.", speed = 1, probability = 1 },
            new NPCText { text = "The top is far.", speed = 0.5f, probability = 3 },
            new NPCText { text = "Mind the lava.", speed = 2, probability = 1 }
        });
    }

    /// <summary>A solid tile: a static body with a box from (left, bottom) to (right, top).</summary>
    static GameObject Block(string name, float left, float right, float bottom, float top, int layer)
    {
        GameObject obj = Scenes.Obj(name, (left + right) / 2, (bottom + top) / 2);
        obj.layer = layer;
        obj.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        obj.AddComponent<BoxCollider2D>().size = new Vector2(right - left, top - bottom);
        return obj;
    }
}

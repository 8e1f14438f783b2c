using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static AudioSource Music(string name)
    {
        return Game.Find(name).GetComponent<AudioSource>();
    }

    [Fact]
    public void CameraStepsAScreenShowsTitlesAfterTwoSecondsAndCrossfadesMusic()
    {
        using (var game = new Game(2))
        {
            var camera = Game.Find("Main Camera").GetComponent<CameraController>();
            TextMeshProUGUI title = camera.titleText;
            game.Play("95");
            Assert.True(Music("foothills theme").isPlaying);
            Assert.Equal(0, title.transform.localScale.x);
            game.Play("10");
            Assert.Equal("Foothills", title.text);
            Assert.Equal(0.5f, title.transform.localScale.x);
            game.Play("240");
            Assert.Equal(0, title.transform.localScale.x);

            // A screen is 9 high, so the first one spans y -4.5 to 4.5; at y 6.5 the player is one
            // screen up, and the camera moves to y 9.
            Game.Player.transform.position = new Vector3(0.5f, 6.5f);
            game.Play("");
            Assert.Equal(new Vector3(0, 9), camera.transform.position);
            Assert.Equal(new Vector2(0, 1), camera.currentScreen);
            game.Play("50");
            // Midway through the fade the old song is near half volume, and the new one has not
            // started yet.
            Assert.InRange(Music("foothills theme").volume, 0.4f, 0.6f);
            Assert.False(Music("cliffs theme").isPlaying);
            game.Play("60");
            Assert.Equal("Cliffs", title.text);
            Assert.False(Music("foothills theme").isPlaying);
            Assert.True(Music("cliffs theme").isPlaying);
            game.Play("100");
            Assert.Equal(1, Music("cliffs theme").volume);

            // Leaving mid-fade for a third level cuts the song that was fading out.
            camera.levels.Add(new SerializableLevel { name = "Peak", startHeight = 3, endHeight = 3, music = Scenes.Sound("peak theme", 60, null, true) });
            Game.Player.transform.position = new Vector3(0.5f, -3.5f);
            game.Play("25");
            Game.Player.transform.position = new Vector3(0.5f, 28);
            game.Play("");
            Assert.False(Music("cliffs theme").isPlaying);
        }
    }

    [Fact]
    public void OverlappingLevelsLetTheLastMatchWin()
    {
        using (var game = new Game(2))
        {
            var camera = Game.Find("Main Camera").GetComponent<CameraController>();
            // Added after the scene's levels and covering the start, so it is the last level that
            // matches the player there.
            camera.levels.Add(new SerializableLevel { name = "Overlap", startHeight = 0, endHeight = 1, music = Music("cliffs theme") });
            game.Play("110");
            Assert.Equal("Overlap", Game.Field<SerializableLevel>(camera, "currentLevel").name);
            Assert.Equal("Overlap", camera.titleText.text);
        }
    }

    /// <summary>
    /// Records a message on the frame its full text appears; partly typed text is not in texts and
    /// is skipped. A message counts again whenever the text changed in between.
    /// </summary>
    static List<string> Messages(Game game, TextMeshProUGUI text, IEnumerable<string> texts, int frames)
    {
        var shown = new List<string>();
        string last = "";
        for (int i = 0; i < frames; i++)
        {
            game.Play("");
            if (text.text != last && texts.Contains(text.text))
                shown.Add(text.text);
            last = text.text;
        }
        return shown;
    }

    [Fact]
    public void NpcTypesItsMessagesNeverTheSameTwiceAndKeepsTheFirstMeeting()
    {
        using (var game = new Game(2))
        {
            var npc = Game.Find("Old Man").GetComponent<NPCController>();
            var texts = Game.Field<List<NPCText>>(npc, "textOptions").Select(t => t.text).ToList();
            var text = Game.Find("Old Man text").GetComponent<TextMeshProUGUI>();
            game.Play("100");
            Assert.Equal("", text.text);
            game.Play("10");
            Assert.Equal("He", text.text);
            Assert.True(game.Heard("voice"));
            // Nothing is saved for the NPC while its first message is still being typed.
            Assert.Null(Game.Save.npcList);

            var shown = Messages(game, text, texts, 8000);
            // The first meeting always opens with the first text.
            Assert.Equal(texts[0], shown[0]);
            Assert.True(shown.Count >= 4);
            for (int i = 1; i < shown.Count; i++)
                Assert.NotEqual(shown[i - 1], shown[i]);
            Assert.False(Game.Save.npcList.Single(n => n.npcName == "Old Man").firstMeeting);

            // After these inputs the scene starts again, and the reloaded NPC must take
            // firstMeeting from the save.
            game.Play("Cancel", "Down", "", "Jump");
            Engine.Start(2);
            Assert.False(Game.Find("Old Man").GetComponent<NPCController>().b_firstMeeting);
        }
    }

    [Fact]
    public void NpcWithOneOrTwoTextsKeepsTalking()
    {
        // A single text is said again; of two, met first with the second, the first follows.
        foreach (int count in new[] { 1, 2 })
        {
            using (var game = new Game(2))
            {
                var npc = Game.Find("Old Man").GetComponent<NPCController>();
                var options = Game.Field<List<NPCText>>(npc, "textOptions");
                options.RemoveRange(count, options.Count - count);
                // Count 1 gives index 0 and count 2 gives index 1, so the first meeting says the
                // last kept text.
                Scenes.Set(npc, "i_firstTalkMessage", count - 1);
                var texts = options.Select(t => t.text).ToList();
                var shown = Messages(game, Game.Find("Old Man text").GetComponent<TextMeshProUGUI>(), texts, 4000);
                Assert.Equal(texts[count - 1], shown[0]);
                Assert.Equal(texts[0], shown[1]);
            }
        }
    }

    [Fact]
    public void NpcWithNoWeightSaysNothing()
    {
        using (var game = new Game(2))
        {
            var npc = Game.Find("Old Man").GetComponent<NPCController>();
            // Cleared so that speaking depends only on the weighted pick, and every weight is then
            // 0.
            npc.b_firstMeeting = false;
            foreach (var option in Game.Field<List<NPCText>>(npc, "textOptions"))
                option.probability = 0;
            game.Play("300");
            Assert.Equal("", Game.Find("Old Man text").GetComponent<TextMeshProUGUI>().text);
            Assert.False(game.Heard("voice"));
        }
    }
}

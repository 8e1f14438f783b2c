/*
 * Serializable save data: player position, velocity, facing, state, play time, fall count and met
 * NPCs. It also defines helper types for menu columns, level height ranges and two-float vectors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveFile
{
    //Player save data
    public SerializableVector2 playerPosition;
    public float playerDirection;
    public SerializableVector2 playerVelocity;
    public PlayerState playerState;

    //Time played
    public float gameTime;

    //Falls that have occured so far
    public int falls;

    //List of NPCs that have been met and their state
    public List<SerializableNPC> npcList;

    /// <summary>
    /// Creates the list on first use. An NPC whose name is already stored replaces that entry in
    /// place, so each name appears once. Adding a name with meeting false over the same name with
    /// true leaves one entry with false.
    /// </summary>
    public void AddNPC(SerializableNPC addNPC)
    {
        if(npcList == null)
        {
            npcList = new List<SerializableNPC>();
        }

        for(int i = 0; i < npcList.Count; i++)
        {
            //If an existing NPC is found...
            if(npcList[i].npcName == addNPC.npcName)
            {
                //...overwrite them
                npcList[i] = addNPC;
                return;
            }
        }

        npcList.Add(addNPC);
    }
}

[System.Serializable]
public class MenuOptionColumn
{
    public List<MenuSelectable> columnOptions;

    /// <summary>
    /// An index past the end is lowered to the last option and written back through ref; three
    /// options with index 5 gives index 2. An empty column returns null and leaves index unchanged.
    /// </summary>
    public MenuSelectable GetSelectable(ref int index)
    {
        int length = columnOptions.Count;

        MenuSelectable selectedItem = null;

        if(length > 0)
        {
            if(length <= index)
            {
                index = length - 1;
            }
            selectedItem = columnOptions[index];
        }

        return selectedItem;
    }
}

[System.Serializable]
public class SerializableLevel
{
    public string name;
    public int startHeight;
    public int endHeight;

    public AudioSource music;
}

[System.Serializable]
public class SerializableNPC
{
    public string npcName;
    public bool firstMeeting;

    public SerializableNPC(string name, bool meeting)
    {
        npcName = name;
        firstMeeting = meeting;
    }
}

[System.Serializable]
public class SerializableVector2
{
    public float x;
    public float y;

    public SerializableVector2(Vector2 vector2)
    {
        x = vector2.x;
        y = vector2.y;
    }

    public Vector2 toVector2()
    {
        return new Vector2(x, y);
    }
}

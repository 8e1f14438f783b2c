/*
 * A main menu that checks for a save file under the application data path. If none exists, Awake
 * drops the first option of the first column and raises noSaveEvents, and Start hands control to
 * the menu. NewGameCheck loads the scene only when no save exists.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainMenu : Menu
{
    public UnityEvent noSaveEvents;

    //remove the menu option for continue
    public void Awake()
    {
        if (!Helper.FileExists(Application.dataPath + Constants.FILE_SAVE))
        {
            RemoveMenuOption(0, 0);
            noSaveEvents.Invoke();
        }
    }

    //let the menu control the buttons
    public void Start()
    {
        ActiveMenu();
    }

    public void NewGameCheck(int scene)
    {
        if (!Helper.FileExists(Application.dataPath + Constants.FILE_SAVE))
        {
            Helper.LoadScene(scene);
        }

        return;
    }

    //disable menu options on certain conditions
    public void RemoveMenuOption(int columnIndex, int index)
    {
        // Indexes that are too large are ignored, but negative indexes are not checked and must
        // not be passed.
        if (columnIndex >= menuColumns.Count)
        {
            return;
        }

        if (index >= menuColumns[columnIndex].columnOptions.Count)
        {
            return;
        }

        menuColumns[columnIndex].columnOptions.RemoveAt(index);

        return;
    }

    //Overidden
    protected override void LateUpdate()
    {
        base.LateUpdate();
    }
}

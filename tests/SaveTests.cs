/*
 * Checks the intro scene, pausing, and the saving and loading of progress through Game, reading
 * stored progress back with Game.ReadSave. The last two tests call Helper, SaveFile and
 * MenuOptionColumn directly, without a Game.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void IntroMovesAnimatesTypesAndOpensTheGame()
    {
        using (var game = new Game(1))
        {
            // After 100 steps the cloud and climber have moved right, the climber shows walk1, and
            // the caption has typed its text with letter sounds. After 210 more steps the intro
            // opens scene 2.
            game.Play("100");
            Assert.True(Game.Find("Cloud").transform.position.x > -6);
            Assert.True(Game.Find("Climber").transform.position.x > -7);
            Assert.Equal("walk1", Game.Sprite("Climber"));
            Assert.Equal("The mount", Game.Find("Caption").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(game.Heard("letter"));
            game.Play("210");
            Assert.Equal(2, Engine.scene);
        }
    }

    [Fact]
    public void PauseStopsTimeAndThePlayerAndResumes()
    {
        using (var game = new Game(2))
        {
            game.Play("10", "Cancel");
            // Game time is noted at the pause, so the test can show it stops while paused and runs
            // again after resuming.
            float played = Game.Save.gameTime;
            Assert.True(Settings.instance.gamePaused);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("resume_lit", Game.Sprite("Resume"));
            Vector3 position = Game.Player.transform.position;
            game.Play("50 Left");
            Assert.Equal(position, Game.Player.transform.position);
            Assert.Equal(played, Game.Save.gameTime);
            // Resume is lit, so Jump resumes play and removes the pause menu.
            game.Play("Jump");
            Assert.False(Settings.instance.gamePaused);
            Assert.Null(Game.Find("Pause"));
            game.Play("10 Left");
            Assert.True(Game.Player.transform.position.x < position.x);
            Assert.True(Game.Save.gameTime > played);
        }
    }

    [Fact]
    public void SaveAndQuitThenContinueRestoresThePlayerAndNewGameDeletesTheSave()
    {
        using (var game = new Game(2))
        {
            game.Play("10 Left", "10", "30 Jump");
            Assert.Equal(PlayerState.charge, Game.State);
            // The climber is mid-charge here, yet the save state is still expected to hold idle.
            Assert.Equal(PlayerState.idle, Game.Save.playerState);
            // Down from Resume selects save and quit.
            game.Play("Cancel", "Down", "", "Jump");
            Assert.True(Engine.quit);
            SaveFile save = Game.ReadSave(game.SavePath);
            Assert.Equal(Game.Player.transform.position.x, save.playerPosition.x);
            Assert.Equal(-1, save.playerDirection);
            Assert.True(save.gameTime > 0.3f);

            Engine.Start(0);
            game.Play("", "Jump");
            // Continue restores position and facing, and restores game time to within one decimal
            // place.
            Assert.Equal(save.playerPosition.toVector2(), (Vector2)Game.Player.transform.position);
            Assert.Equal(-1, Game.Player.transform.localScale.x);
            Assert.Equal(save.gameTime, Game.Save.gameTime, 1);

            Engine.Start(0);
            // Down from Continue selects New Game, which deletes the save and opens the intro.
            game.Play("Down", "", "Jump");
            Assert.Equal(1, Engine.scene);
            Assert.False(File.Exists(game.SavePath));
        }
    }

    [Fact]
    public void QuittingTheGameSceneSaves()
    {
        using (var game = new Game(2))
        {
            game.Play("5");
            // Application.Quit in scene 2 takes effect on the next step and saves the idle state.
            Application.Quit();
            game.Play("");
            Assert.True(Engine.quit);
            Assert.Equal(PlayerState.idle, Game.ReadSave(game.SavePath).playerState);
        }
    }

    [Fact]
    public void HelperFormatsTimeSnapsAxesAndEncodesFiles()
    {
        Assert.Equal("01:02:05", Helper.ConvertTimeToString(3725.9f));
        // Hours are not capped at two digits: 360000 s is 100 h.
        Assert.Equal("100:00:00", Helper.ConvertTimeToString(360000));
        float axis = 0.3f;
        // 0.3 beyond a 0.2 dead zone becomes 1, and -0.2 on the edge of the zone becomes 0.
        Helper.DeadZoneCheck(ref axis, 0.2f);
        Assert.Equal(1, axis);
        axis = -0.2f;
        Helper.DeadZoneCheck(ref axis, 0.2f);
        Assert.Equal(0, axis);
        Assert.Equal("\u0014\u01c6", Helper.EncryptDecrypt("ab"));
        // Applying EncryptDecrypt twice returns the input, so the same function both encodes and
        // decodes.
        Assert.Equal("{\"falls\":3}", Helper.EncryptDecrypt(Helper.EncryptDecrypt("{\"falls\":3}")));
    }

    [Fact]
    public void SaveKeepsNpcNamesUniqueAndColumnsClampTheRow()
    {
        var save = new SaveFile();
        save.AddNPC(new SerializableNPC("Old Man", true));
        save.AddNPC(new SerializableNPC("Guide", true));
        // AddNPC keeps one entry per name: adding Old Man again sets the first entry's
        // firstMeeting to false instead of adding a third entry.
        save.AddNPC(new SerializableNPC("Old Man", false));
        Assert.Equal(2, save.npcList.Count);
        Assert.False(save.npcList[0].firstMeeting);

        var column = new MenuOptionColumn { columnOptions = new List<MenuSelectable> { null, null } };
        int row = 5;
        // GetSelectable clamps row 5 to the last index, 1, of a two-option column, and returns
        // null for an empty column.
        column.GetSelectable(ref row);
        Assert.Equal(1, row);
        column.columnOptions.Clear();
        Assert.Null(column.GetSelectable(ref row));
    }
}

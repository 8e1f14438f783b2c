/*
 * Drives the main menu scene through Game and checks what the menu shows and does. It covers which
 * option is lit after each input, and how options reach the audio mixers, screen and camera. It
 * also checks how stored settings and progress are read back when Engine.Start loads scene 0
 * again. Each test builds a Game in a using block, so its state is disposed before the next test
 * runs. Lit reads an option's sprite name, so an option counts as selected only while that sprite
 * ends in "_lit".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns the option name when its sprite ends in "_lit" and null otherwise, so Assert.Equal
    /// and Assert.Null can both check a single option.
    /// </summary>
    static string Lit(string option)
    {
        return Game.Sprite(option).EndsWith("_lit") ? option : null;
    }

    [Fact]
    public void MainMenuWithoutSaveHidesContinueAndMovesOverTheGrid()
    {
        using (var game = new Game())
        {
            // With no save file, the continue option and the falls and play time labels are
            // expected to be absent from the scene, not just hidden.
            Assert.Null(Game.Find("Continue"));
            Assert.Null(Game.Find("Falls"));
            Assert.Null(Game.Find("Play time"));
            Assert.Equal("New Game", Lit("New Game"));

            // Each direction is followed by an empty step, so the next direction is a fresh press
            // rather than a held stick. Up from New Game wraps to Quit, and two Rights return to
            // New Game, so the grid wraps both ways.
            game.Play("Up", "");
            Assert.Equal("Quit", Lit("Quit"));
            Assert.Null(Lit("New Game"));
            game.Play("Down", "");
            Assert.Equal("New Game", Lit("New Game"));
            game.Play("Right", "");
            Assert.Equal("Music", Lit("Music"));
            game.Play("Right", "");
            Assert.Equal("New Game", Lit("New Game"));
            game.Play("Left", "");
            Assert.Equal("Music", Lit("Music"));

            // A held stick moves once at once, then again every 0.5 s.
            game.Play("25 Down");
            // The held Down moves once from Music to Music volume. One more step of the same hold
            // crosses the repeat delay and moves on to Effects.
            Assert.Equal("Music volume", Lit("Music volume"));
            game.Play("1 Down");
            Assert.Equal("Effects", Lit("Effects"));
        }
    }

    [Fact]
    public void NewGameStartsTheIntroAndQuitEndsTheProgram()
    {
        using (var game = new Game())
        {
            // A stale save is written first, so the test can see New Game delete it on the way
            // into scene 1.
            File.WriteAllText(game.SavePath, "old");
            game.Play("", "Jump");
            Assert.Equal(1, Engine.scene);
            Assert.False(File.Exists(game.SavePath));
        }
        using (var game = new Game())
        {
            // The column has two rows, so Down from New Game reaches Quit just as Up did above.
            game.Play("Down", "", "Jump");
            Assert.True(Engine.quit);
        }
    }

    [Fact]
    public void ContinueOpensTheGameWhenASaveExists()
    {
        // Starting in scene 2 and calling SaveGame there produces the save file that the menu
        // looks for after Engine.Start(0).
        using (var game = new Game(2))
        {
            game.Play("10");
            Settings.instance.SaveGame();
            Engine.Start(0);
            // With a save present, the cursor starts on Continue instead of New Game.
            Assert.Equal("Continue", Lit("Continue"));
            game.Play("", "Jump");
            Assert.Equal(2, Engine.scene);
        }
    }

    [Fact]
    public void OptionsReachMixersScreenAndCameraAndAreReadBackAtTheNextStart()
    {
        using (var game = new Game())
        {
            var settings = Settings.instance;
            game.Play("Right", "", "Jump", "");
            // Jump on Music turns music off, which is expected to appear as a mixer volume of -80.
            Assert.True(settings.bgmMixer.GetFloat("volume", out float music) && music == -80);
            // Three Downs reach the effects slider and Jump enters it. Each Left takes 0.1 off, so
            // 1 becomes 0.8, which the mixer is expected to hold as -16.
            game.Play("Down", "", "Down", "", "Down", "", "Jump", "Left", "", "Left", "", "Jump", "");
            Assert.Equal(0.8f, (float)settings.GetProperty(SettingsProperty.sfxVolume), 3);
            Assert.True(settings.sfxMixer.GetFloat("volume", out float effects));
            Assert.Equal(-16, effects, 3);
            // The next two rows switch fullscreen and the camera's stretch fill off. By now the
            // options are expected to have been written to settings.txt.
            game.Play("Down", "", "Jump", "", "Down", "", "Jump", "");
            Assert.False(Screen.fullScreen);
            Assert.False(Engine.sceneObjects.Single(o => o.name == "Main Camera").GetComponent<UnityEngine.U2D.PixelPerfectCamera>().stretchFill);
            Assert.True(File.Exists(game.folder + "/settings.txt"));

            // Fullscreen is forced back on before the restart, so the check below proves that the
            // stored setting turned it off again.
            Screen.fullScreen = true;
            Engine.Start(0);
            Assert.False(Screen.fullScreen);
            Assert.False((bool)Settings.instance.GetProperty(SettingsProperty.bgmEnabled));
            Assert.Equal("box_off", Game.Sprite("Music box"));
            Assert.True(Settings.instance.sfxMixer.GetFloat("volume", out effects));
            Assert.Equal(-16, effects, 3);

            // Loading the settings where no option writes them again keeps the stored dead zones.
            var stored = new SettingsFile { bgmV = 1, sfxV = 1, cdz = new SerializableVector2(new Vector2(0.5f, 0.4f)) };
            // The file is encoded with Helper.EncryptDecrypt, the same way the game writes it.
            File.WriteAllText(game.folder + "/settings.txt", Helper.EncryptDecrypt(JsonUtility.ToJson(stored)));
            Engine.Start(1);
            Engine.Start(0);
            Assert.Equal(new Vector2(0.5f, 0.4f), Settings.instance.v_controllerDeadZones);
        }
    }

    [Fact]
    public void SliderStopsAtItsEndsWithoutASound()
    {
        using (var game = new Game())
        {
            game.Play("Right", "", "Down", "", "Jump", "");
            Engine.log.Clear();
            // Music volume starts at 1, so Right at the top end must leave it there and play no
            // menu move sound.
            game.Play("Right", "");
            Assert.Equal(1f, (float)Settings.instance.GetProperty(SettingsProperty.bgmVolume));
            Assert.False(game.Heard("menu move"));
            // Ten Lefts bring the volume to 0 in steps of 0.1, and the eleventh already meets the
            // floor.
            for (int i = 0; i < 11; i++)
                game.Play("Left", "");
            Assert.Equal(0f, (float)Settings.instance.GetProperty(SettingsProperty.bgmVolume));
            Engine.log.Clear();
            game.Play("Left", "");
            Assert.Equal(0f, (float)Settings.instance.GetProperty(SettingsProperty.bgmVolume));
            Assert.False(game.Heard("menu move"));
            Assert.Equal(new Vector3(1, 0), Game.Find("Music volume knob").transform.localPosition);
        }
    }

    [Fact]
    public void MenuShowsSavedFallsAndPlayTime()
    {
        using (var game = new Game())
        {
            // 3725.9 s is 1 h, 2 min and 5.9 s; the label drops the fraction, giving 01:02:05.
            var save = new SaveFile { falls = 3, gameTime = 3725.9f };
            File.WriteAllText(game.SavePath, Helper.EncryptDecrypt(JsonUtility.ToJson(save)));
            Engine.Start(0);
            // One step lets the menu fill in its labels after the scene starts.
            game.Play("");
            Assert.Equal("Falls: 3", Game.Find("Falls").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("Time: 01:02:05", Game.Find("Play time").GetComponent<TMPro.TextMeshProUGUI>().text);
        }
    }
}

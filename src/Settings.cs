/*
 * Keeps one scene-wide instance that holds audio, display and control settings plus the current
 * SaveFile, and fires events that other objects listen to for scene start, pause, menu movement
 * and quit. Both files live under Application.dataPath as JSON passed through
 * Helper.EncryptDecrypt. Settings are read in Awake but applied only when LoadSettings is called,
 * and the save is read in Start. Every settings setter rewrites the whole settings file, while the
 * save file is written only by SaveGame.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.U2D;

public class Settings : MonoBehaviour
{
    public static Settings instance;
    SettingsFile settingsFile;
    SaveFile saveFile;

    public bool b_gameScene;

    bool b_bgmEnabled = true;
    float f_bgmVolume = 1;
    bool b_sfxEnabled = true;
    float f_sfxVolume = 1;
    bool b_fullscreen = true;
    bool b_stretch = true;
    public Vector2 v_controllerDeadZones = new Vector2(0.2f, 0.2f);

    public AnimationCurve c_bgmVolumeCurve;
    public AnimationCurve c_sfxVolumeCurve;
    public AudioMixer bgmMixer;
    public AudioMixer sfxMixer;

    public bool gamePaused;

    public UnityEvent sceneStartEvent;
    public UnityEvent pauseEvent;
    public UnityEvent unpauseEvent;
    public UnityEvent menuMovementEvent;

    public UnityEvent quitEvent;


    private void Awake()
    {
        // A second copy destroys its own object but does not return, so it still runs the rest of
        // this method.
        if (instance != null)
            Destroy(gameObject);
        else
        instance = this;

        // Each event is created if missing, so Invoke calls elsewhere need no null checks.
        if (sceneStartEvent == null)
            sceneStartEvent = new UnityEvent();
        if (pauseEvent == null)
            pauseEvent = new UnityEvent();
        if (unpauseEvent == null)
            unpauseEvent = new UnityEvent();
        if (menuMovementEvent == null)
            menuMovementEvent = new UnityEvent();
        if (quitEvent == null)
            quitEvent = new UnityEvent();

        string filePath = Application.dataPath + Constants.FILE_SETTINGS;
        if (File.Exists(filePath))
        {
            string fileContent = Helper.GetFileContents(filePath);
            // The settings are only stored here; nothing is applied until LoadSettings runs.
            SettingsFile settings = JsonUtility.FromJson<SettingsFile>(Helper.EncryptDecrypt(fileContent));
            settingsFile = settings;
        }

    }
    void Start()
    {
        sceneStartEvent.Invoke();

        gamePaused = false;
        string filePath = Application.dataPath + Constants.FILE_SAVE;
        // With no save file, a game scene starts a fresh SaveFile at the player's position; any
        // other scene leaves saveFile unset, and the save getters and setters below read it.
        if (Helper.FileExists(filePath))
            LoadGame(filePath);
        else if (b_gameScene)
        {
            saveFile = new SaveFile();
            var player = FindObjectOfType<Player>();
            saveFile.playerPosition = new SerializableVector2(player.transform.position);
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
            PauseUnPause();

        if (b_gameScene)
            saveFile.gameTime += Time.deltaTime;
    }

    public void PauseUnPause()
    {
        // Only flips the flag and fires the matching event; the time scale is changed separately
        // through SetTimeScale.
        gamePaused = !gamePaused;
        if (gamePaused)
            pauseEvent.Invoke();
        else
            unpauseEvent.Invoke();
    }

    public void SetTimeScale(float timescale)
    {
        Time.timeScale = timescale;
    }

    public void LoadGame(string savePath)
    {
        if (!File.Exists(savePath))
            return;
        string file = Helper.GetFileContents(savePath);
        file = Helper.EncryptDecrypt(file);
        saveFile = JsonUtility.FromJson<SaveFile>(file);

        if (b_gameScene)
        {
            var player = FindObjectOfType<Player>();
            player.OnLoadGame(saveFile);

            // NPCs are matched by GameObject name; saved entries with no object of that name in
            // the scene are skipped.
            foreach (var npc in saveFile.npcList)
            {
                var foundNpc = GameObject.Find(npc.npcName);
                if (foundNpc != null)
                {
                    foundNpc.GetComponent<NPCController>().LoadNPC(npc);
                }
            }
        }

    }

    void OnApplicationQuit()
    {
        quitEvent.Invoke();
    }
    public void LoadScene(int sceneNum)
    {
        SceneManager.LoadScene(sceneNum);
    }

    public void LoadSettings()
    {
        if (settingsFile == null)
            return;
        // The dead zones come first, so every save below already writes them.
        v_controllerDeadZones = settingsFile.cdz.toVector2();
        // Every call below saves, so the file is rewritten several times while loading, and
        // settings not yet applied are written with their current field values in between.
        BGMEnabled(settingsFile.bgmE);
        SFXEnabled(settingsFile.sfxE);
        ChangeBGMVolume(settingsFile.bgmV);
        ChangeSFXVolume(settingsFile.sfxV);
        ChangeFullscreen(settingsFile.fscn);
        ChangeStretch(settingsFile.stch);
        // ChangeStretch only stores the flag, so the setting is applied to the main camera's
        // PixelPerfectCamera here; that camera must have the component.
        Camera.main.gameObject.GetComponent<PixelPerfectCamera>().stretchFill = settingsFile.stch;
    }

    //NEW GAME
    public void NewGame()
    {
        string filePath = Application.dataPath + Constants.FILE_SAVE;
        // Only the save file is removed; the settings file stays, and saveFile in memory is
        // unchanged.
        Helper.DeleteFile(filePath);
    }

    #region save stuff

    public void SaveGame()
    {
        string filePath = Application.dataPath + Constants.FILE_SAVE;
        //Convert SaveFile into JSON
        string json = JsonUtility.ToJson(saveFile);
        // This is the same XOR transform that LoadGame applies after reading.
        json = Helper.EncryptDecrypt(json);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        File.WriteAllText(filePath, json);
    }

    public void SaveAndQuit()
    {
        SaveGame();
        QuitGame();
    }

    public void SaveSettings()
    {
        SettingsFile settingsFile = new SettingsFile();
        //read into settingsfile
        settingsFile.bgmE = b_bgmEnabled;
        settingsFile.sfxE = b_sfxEnabled;
        settingsFile.bgmV = f_bgmVolume;
        settingsFile.sfxV = f_sfxVolume;
        settingsFile.fscn = b_fullscreen;
        settingsFile.stch = b_stretch;
        settingsFile.cdz = new SerializableVector2(v_controllerDeadZones);
        //jsonize the file and store it in config
        string filePath = Application.dataPath + Constants.FILE_SETTINGS;
        string json = JsonUtility.ToJson(settingsFile);
        json = Helper.EncryptDecrypt(json);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        File.WriteAllText(filePath, json);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    #endregion

    #region Controls Settings
    public void ChangeBGMVolume(float volume)
    {
        f_bgmVolume = volume;
        // The value is stored even when music is off, so enabling music later restores this level.
        // The curve maps the stored value to the mixer's volume parameter.
        if (b_bgmEnabled)
        {
            float newVolume = c_bgmVolumeCurve.Evaluate(f_bgmVolume);
            bgmMixer.SetFloat(Constants.PARAMETER_AUDIO_VOLUME, newVolume);
        }

            SaveSettings();
    }

    public void ChangeSFXVolume(float volume)
    {
        f_sfxVolume = volume;
        if (b_sfxEnabled)
        {
            float newVolume = c_sfxVolumeCurve.Evaluate(f_sfxVolume);
            sfxMixer.SetFloat(Constants.PARAMETER_AUDIO_VOLUME, newVolume);
        }
            SaveSettings();
    }

    //Toggle BGM
    public void BGMEnabled()
    {
        BGMEnabled(!b_bgmEnabled);
    }
    /// <summary>
    /// Turning music on reapplies the stored volume through ChangeBGMVolume, which also saves;
    /// turning it off writes -80 to the mixer parameter but keeps f_bgmVolume.
    /// </summary>
    public void BGMEnabled(bool value)
    {
        b_bgmEnabled = value;
        if (b_bgmEnabled)
            ChangeBGMVolume(f_bgmVolume);
        else
            bgmMixer.SetFloat(Constants.PARAMETER_AUDIO_VOLUME, -80);
        SaveSettings();
    }
    //Toggle SFX
    public void SFXEnabled()
    {
        SFXEnabled(!b_sfxEnabled);
    }
    public void SFXEnabled(bool value)
    {
        b_sfxEnabled = value;
        if (b_sfxEnabled)
            ChangeSFXVolume(f_sfxVolume);
        else
            sfxMixer.SetFloat(Constants.PARAMETER_AUDIO_VOLUME, -80);
        SaveSettings();
    }

    //Toggle Fullscreen
    public void ChangeFullscreen(bool value)
    {
        b_fullscreen = value;
        Screen.fullScreen = value;
        SaveSettings();
    }

    public void ChangeStretch(bool value)
    {
        b_stretch = value;
        SaveSettings();
    }
    #endregion
    #region  get methods

    public object GetProperty(SettingsProperty property)
    {
        // Enum values with no case give null, and the values come back boxed, so callers cast
        // them.
        object p = null;
        switch (property)
        {
            case SettingsProperty.bgmEnabled:
                p = b_bgmEnabled;
                break;  
            case SettingsProperty.bgmVolume:
                p = f_bgmVolume;
                break;  
            case SettingsProperty.sfxEnabled:
                p = b_sfxEnabled;
                break;  
            case SettingsProperty.sfxVolume:
                p = f_sfxVolume;
                break;  
            case SettingsProperty.fullscreen:
                p = b_fullscreen;
                break;  
            case SettingsProperty.stretch:
                p = b_stretch;
                break;  
        }

        return p;
    }

    public object GetProperty(SaveProperty property)
    {
        object p = null;
        switch (property)
        {
            case SaveProperty.falls:
                p = saveFile.falls;
                break;
            case SaveProperty.gameTime:
                p = saveFile.gameTime;
                break;
        }

        return p;
    }

    #endregion
    #region  set methods

    public void AddFall()
    {
        saveFile.falls += 1;
    }

    public void AddNPC(SerializableNPC npc)
    {
        saveFile.AddNPC(npc);
    }
    public void UpdatePlayerPosition(Vector2 pos, Vector2 vel, float dir)
    {
        saveFile.playerPosition = new SerializableVector2(pos);
        saveFile.playerVelocity = new SerializableVector2(vel);
        saveFile.playerDirection = dir;
    }

    public void UpdatePlayerState(PlayerState state)
    {
        // Transient states are saved as steady ones: charge is stored as idle, and the lifting and
        // picking animations as picking.
        switch (state)
        {
            case PlayerState.charge:
                state = PlayerState.idle;
                break;
            case PlayerState.liftingAnim:
            case PlayerState.pickingAnim:
                state = PlayerState.picking;
                break;  
        }

        saveFile.playerState = state;
    }
    #endregion
}

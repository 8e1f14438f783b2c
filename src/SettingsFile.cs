using System;
using UnityEngine;

/// <summary>
/// Short field names are kept as they are because they are the keys in the settings file.
/// </summary>
[System.Serializable]
public class SettingsFile
{

    public bool bgmE;        //Music enabled
    public float bgmV;       //Music volume

    public bool sfxE;        //SFX enabled
    public float sfxV;       //SFX volume

    public bool fscn;        //Fullscreen

    public bool stch;        //Stretch screen to fill?

    public SerializableVector2 cdz;      //Controller deadzone
}

/*
 * Enumerations for the player's state machine and for the settings and save fields, where both
 * field enums start with None.
 */
using UnityEngine;

[System.Serializable]
public enum PlayerState
{
    idle,
    walk,
    charge,
    jumping,
    picking,
    pickhit,
    pickcharge,
    stun,
    faceplant,
    liftingAnim,
    pickingAnim,
    equipped,
    unequipped
}

public enum SettingsProperty
{
    None,
    bgmEnabled,
    bgmVolume,
    sfxEnabled,
    sfxVolume,
    fullscreen,
    stretch
}

public enum SaveProperty
{
    None,
    falls,
    gameTime
}

/*
 * Compile-time constants shared across the game: physics layer numbers for each platform kind,
 * values named as encryption keys, save and settings file names that begin with a slash, and an
 * audio parameter name.
 */
using UnityEngine;

public static class Constants
{
    //Layer numbers
    public const int LAYER_PLATFORM_MUD = 12;

    public const int LAYER_PLATFORM_PINK = 13;

    public const int LAYER_PLATFORM_PINK_NONPICK = 14;

    public const int LAYER_PLATFORM_ICE = 15;

    public const int LAYER_PLATFORM_ICE_NONPICK = 16;

    public const int LAYER_PLATFORM_LAVA = 17;

    //Encryption keys
    public const int ENCRYPT_KEY_1 = 117;

    public const int ENCRYPT_KEY_2 = 420;

    public const string ENCRYPT_KEY_3 = "Why must you do this? Why do you want to cheat :(";

    //File names
    public const string FILE_SAVE = "/save.txt";

    public const string FILE_SETTINGS = "/settings.txt";

    //Audio parameters
    public const string PARAMETER_AUDIO_VOLUME = "volume";
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's game started in a folder of its own and played with the example's typed input.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string folder;

    public Game(int scene = 0, string folder = null)
    {
        // A fresh temporary folder per game, set as Application.dataPath, keeps each test's save
        // file apart from the others.
        this.folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
        Application.dataPath = this.folder;
        Scenes.Register();
        Engine.Start(scene);
    }

    public string SavePath { get { return folder + "/save.txt"; } }

    public void Play(params string[] lines)
    {
        foreach (var line in lines)
            Program.Step(line);
    }

    public bool Heard(string sound)
    {
        return Engine.log.Contains("sound " + sound);
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static string Sprite(string name)
    {
        return Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    public static T Field<T>(object target, string field)
    {
        return Scenes.Get<T>(target, field);
    }

    public static Player Player { get { return Find("Player").GetComponent<Player>(); } }
    public static PlayerState State { get { return Field<PlayerState>(Player, "myState"); } }
    public static Rigidbody2D Body { get { return Find("Player").GetComponent<Rigidbody2D>(); } }
    public static SaveFile Save { get { return Field<SaveFile>(Settings.instance, "saveFile"); } }

    public static SaveFile ReadSave(string path)
    {
        return JsonUtility.FromJson<SaveFile>(Helper.EncryptDecrypt(File.ReadAllText(path)));
    }

    public void Dispose()
    {
        // Deletes the folder with everything in it, even a folder the caller passed in.
        Directory.Delete(folder, true);
    }
}

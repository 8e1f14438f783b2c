using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The host: builds scene 0, then runs frames from typed input. Each line is a step: an optional
/// frame count (default 1), then the inputs held for those frames (Left, Right, Up, Down, Jump,
/// Cancel). The end of input quits the game. After each step it prints what a player would see and
/// hear change.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Application.dataPath = Directory.GetCurrentDirectory();
        Scenes.Register();
        Engine.Start(0);
        var view = new View();
        view.Print(Console.Out);
        while (!Engine.quit)
        {
            string line = Console.ReadLine();
            if (line == null)
            {
                Application.Quit();
                Engine.Frame();
            }
            else
                Step(line);
            view.Print(Console.Out);
        }
    }

    /// <summary>Holds the line's inputs for its frame count and runs those frames.</summary>
    public static void Step(string line)
    {
        var words = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        if (words.Count > 0 && int.TryParse(words[0], out frames))
            words.RemoveAt(0);
        else
            frames = 1;
        Func<string, bool> has = word => words.Any(w => string.Equals(w, word, StringComparison.OrdinalIgnoreCase));
        float horizontal = (has("Right") ? 1 : 0) - (has("Left") ? 1 : 0);
        float vertical = (has("Up") ? 1 : 0) - (has("Down") ? 1 : 0);
        var buttons = new[] { "Jump", "Cancel" }.Where(has);
        Input.Hold(horizontal, vertical, buttons);
        Engine.Run(frames);
    }
}

/// <summary>
/// What the player sees: sprites with their positions, texts with their scale, the camera and the
/// music's volume; Print writes what changed since the last call and the sounds and settings that
/// the engine reported.
/// </summary>
public class View
{
    Dictionary<string, string> shown = new Dictionary<string, string>();

    public void Print(TextWriter output)
    {
        if (Engine.log.Any(line => line.StartsWith("scene ")))
            shown.Clear();
        foreach (var group in Engine.log.GroupBy(line => line))
            output.WriteLine(group.Count() > 1 ? group.Key + " x" + group.Count() : group.Key);
        Engine.log.Clear();

        var now = new Dictionary<string, string>();
        foreach (var obj in Engine.sceneObjects.Where(o => o.activeInHierarchy))
        {
            var renderer = obj.GetComponent<SpriteRenderer>();
            var text = obj.GetComponent<TextMeshProUGUI>();
            var music = obj.GetComponent<AudioSource>();
            if (renderer != null && renderer.sprite != null)
                now[obj.name] = renderer.sprite.name + " at " + obj.transform.position;
            else if (text != null)
                now[obj.name] = "\"" + text.text + "\" scale " + obj.transform.localScale.x.ToString("0.##");
            else if (obj.GetComponent<Camera>() != null)
                now[obj.name] = "at " + obj.transform.position;
            else if (music != null && music.loop && music.isPlaying)
                now[obj.name] = "volume " + music.volume.ToString("0.##");
        }
        foreach (var entry in now.Where(e => !shown.TryGetValue(e.Key, out string before) || before != e.Value))
            output.WriteLine("  " + entry.Key + ": " + entry.Value);
        foreach (var name in shown.Keys.Where(k => !now.ContainsKey(k)))
            output.WriteLine("  " + name + ": gone");
        shown = now;
        if (Engine.quit)
            output.WriteLine("game over");
    }
}

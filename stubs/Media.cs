// Stand-in for the game engine's camera, screen, sprites, text, sound and curves (not the engine
// itself): members the game's scripts and the host call, reporting what a player sees and hears
// change to Engine.log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic: orthographicSize is half the view's height, aspect its width over its height.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 4.5f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.isActive); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float height = orthographicSize * 2, width = height * aspect;
            return new Vector3((position.x - centre.x) / width + 0.5f, (position.y - centre.y) / height + 0.5f, position.z - centre.z);
        }
    }

    public static class Screen
    {
        static bool full = true;

        public static bool fullScreen
        {
            get { return full; }
            set
            {
                full = value;
                Engine.Report("fullscreen " + (value ? "on" : "off"));
            }
        }
    }

    // Art is missing: a sprite is a blank placeholder with a name.
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Linear between keys; the end values hold outside them.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// A sound of `length` seconds (its clip's length); one that does not loop stops playing after it.
    /// </summary>
    public class AudioSource : Component
    {
        public float volume = 1;
        public bool loop;
        public float length = 0.1f;
        bool playing;
        double end;

        public bool isPlaying
        {
            get { return playing && (loop || Engine.unscaledTime < end - 1e-6); }
        }

        public void Play()
        {
            playing = true;
            end = Engine.unscaledTime + length;
            Engine.Report("sound " + name);
        }

        public void Stop()
        {
            if (isPlaying)
                Engine.Report("sound " + name + " stops");
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            Engine.Report(this.name + " mixer " + name + " " + value.ToString("0.##"));
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : Component
    {
        bool stretch;

        public bool stretchFill
        {
            get { return stretch; }
            set
            {
                stretch = value;
                Engine.Report("stretch " + (value ? "on" : "off"));
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

// Stand-in for the rest of UnityEngine that the game's scripts call: math types, Time, Debug,
// Application, PlayerPrefs (kept in a file, as on a phone), sprites and audio. It is not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    /// <summary>The stand-in keeps a rotation as its Euler angles.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return World.FrameTime; } }
    }

    public static class Debug
    {
        /// <summary>To standard error, so that the screen stays readable.</summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>A setting: the start points it at the tier files' folder.</summary>
        public static string streamingAssetsPath { get; set; }

        /// <summary>The phone would open the store: the stand-in prints the address.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[store] open " + url);
        }
    }

    /// <summary>Kept in the file at <see cref="FilePath"/> (a setting), one "key, tab, value" line each.</summary>
    public static class PlayerPrefs
    {
        private static string filePath;
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = new Dictionary<string, string>();
                foreach (string[] entry in File.Exists(value) ? File.ReadAllLines(value).Select(l => l.Split('\t')) : new string[0][])
                {
                    values[entry[0]] = entry[1];
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        private static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        private static void Save()
        {
            if (filePath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
                File.WriteAllLines(filePath, values.Select(p => p.Key + "\t" + p.Value));
            }
        }
    }

    /// <summary>Blank placeholder art.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>Blank placeholder sound.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing aloud; keeps what would be playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}

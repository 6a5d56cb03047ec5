// Stand-in for the Unity engine, which cannot run here: the values, services and built-in components
// that the scripts in src/ call. There is no sound device or renderer: a component records what it
// was told, and the host's part in example/ sets the platform and the keys held.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new Vector2(1, 1);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Degrees about z, then x, then y, as Unity turns them.</summary>
        public static Quaternion Euler(float x, float y, float z) {
            double h = Math.PI / 360;
            float sx = (float)Math.Sin(x * h), cx = (float)Math.Cos(x * h), sy = (float)Math.Sin(y * h),
                cy = (float)Math.Cos(y * h), sz = (float)Math.Sin(z * h), cz = (float)Math.Cos(z * h);
            return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }

        /// <summary>The degrees that Euler takes to give this rotation, each from 0 up to 360.</summary>
        public Vector3 eulerAngles {
            get {
                double d = 180 / Math.PI;
                float Deg(double radians) => (float)((radians * d + 360) % 360);
                return new Vector3(Deg(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                    Deg(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                    Deg(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
            }
        }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Random {
        static readonly System.Random generator = new System.Random();

        /// <summary>From min up to max, max excluded.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);

        /// <summary>From min to max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (generator.Next(0x1000001) / (float)0x1000000);
    }

    public static class Debug {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Values kept in a file, one "key value" line each, so a later start reads them.</summary>
    public static class PlayerPrefs {
        /// <summary>Stand-in only: where the file is.</summary>
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MazeGame", "PlayerPrefs.txt");

        static Dictionary<string, string> Load() => File.Exists(path)
            ? File.ReadLines(path).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        static void Save(string key, IFormattable value) {
            Dictionary<string, string> values = Load();
            values[key] = value.ToString(null, CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static int GetInt(string key, int defaultValue) =>
            Load().TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue) =>
            Load().TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Save(key, value);
        public static void SetFloat(string key, float value) => Save(key, value);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application {
        /// <summary>Set by the host, as the build target would be.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public enum KeyCode { Escape = 27 }

    public static class Input {
        /// <summary>Stand-in only: the keys the host holds down in this frame.</summary>
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour {
        /// <summary>Stand-in only: the last trigger set.</summary>
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public float volume = 1, pitch = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color = new Color(0, 0, 0, 1);
    }

    public class Slider : Behaviour {
        float current;
        public event Action<float> onValueChanged;

        /// <summary>Kept within 0 and 1; a change calls the value-changed listeners.</summary>
        public float value {
            get => current;
            set {
                value = Math.Clamp(value, 0, 1);
                if (value == current) return;
                current = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}

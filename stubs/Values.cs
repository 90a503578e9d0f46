// Stand-in for Unity: value types, transforms, small components and the engine's services (log, prefs, resources).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct Quaternion
    {
        public float eulerZ;
        /// <summary>
        /// Keeps only the z angle; Unity builds a full rotation from all three.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerZ = z };
        public override string ToString() => eulerZ.ToString(CultureInfo.InvariantCulture);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color green => new Color(0, 1, 0);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);

        public static Color HSVToRGB(float h, float s, float v)
        {
            float sector = (h - (float)Math.Floor(h)) * 6f;
            int i = (int)sector % 6;
            float f = sector - (int)sector, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public static void RGBToHSV(Color c, out float h, out float s, out float v)
        {
            float max = Math.Max(c.r, Math.Max(c.g, c.b)), delta = max - Math.Min(c.r, Math.Min(c.g, c.b));
            v = max;
            s = max > 0 ? delta / max : 0;
            if (delta == 0) h = 0;
            else if (max == c.r) h = ((c.g - c.b) / delta + 6) % 6 / 6;
            else if (max == c.g) h = ((c.b - c.r) / delta + 2) / 6;
            else h = ((c.r - c.g) / delta + 4) / 6;
        }
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Abs(float value) => Math.Abs(value);
        public static float Round(float value) => (float)Math.Round(value);
        public static int RoundToInt(float value) => (int)Math.Round(value);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>
        /// Throws when maxExclusive is below minInclusive, where Unity's Range returns a value
        /// without throwing.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class ColorUtility
    {
        static int Byte(float channel) => Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);

        public static string ToHtmlStringRGB(Color c) => $"{Byte(c.r):X2}{Byte(c.g):X2}{Byte(c.b):X2}";

        public static bool TryParseHtmlString(string text, out Color color)
        {
            color = default;
            // Accepts only #RRGGBB and #RRGGBBAA; Unity also takes #RGB, #RGBA and colour names
            // such as red.
            if (text == null || !Regex.IsMatch(text, "^#([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})$")) return false;
            float Channel(int i) => i * 2 + 1 < text.Length ? int.Parse(text.Substring(i * 2 + 1, 2), NumberStyles.HexNumber) / 255f : 1f;
            color = new Color(Channel(0), Channel(1), Channel(2), Channel(3));
            return true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored and no position is adjusted, where Unity keeps the world
        /// position when it is true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Detach();
            parent = newParent;
            if (newParent == null) EngineLoop.roots.Add(gameObject);
            else newParent.children.Add(this);
            EngineLoop.Refresh(gameObject, was);
        }

        internal void Detach()
        {
            if (parent == null) EngineLoop.roots.Remove(gameObject);
            else parent.children.Remove(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, pivot = new Vector2(0.5f, 0.5f);
        public Quaternion rotation;
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public static class RectTransformUtility
    {
        /// <summary>A screen-space overlay: a root's centre is half its size, a child's is its parent's plus its anchored position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam, pivot, anchors, scale and rotation, which Unity's conversion uses.
            Vector2 centre = new Vector2(rect.sizeDelta.x / 2, rect.sizeDelta.y / 2);
            if (rect.parent != null)
            {
                ScreenPointToLocalPointInRectangle((RectTransform)rect.parent, default, cam, out Vector2 parentOffset);
                centre = rect.anchoredPosition - parentOffset;
            }
            localPoint = screenPoint - centre;
            return true;
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class Camera : Behaviour { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Loads only TextAsset, from a .txt file in a Resources folder beside the binary; any
            // other type gives null, where Unity loads assets of any type.
            return typeof(T) == typeof(TextAsset) && File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Only appends to Player.log, with line breaks flattened and no stack trace, where Unity
        /// also writes to the console.
        /// </summary>
        static void Write(string level, object message) =>
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"),
                $"[{level}] {message?.ToString().Replace("\r", "").Replace('\n', ' ')}\n");

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> prefs;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Prefs => prefs ??= System.IO.File.Exists(File)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs));
    }
}

// Stand-in for UnityEngine's runtime services: Time, Input (fed by the host), PlayerPrefs (kept in a text file), Resources (registered by the host), Debug (console), Application, QualitySettings, Screen, and the inspector/component attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            // No cap is applied, unlike Unity, which limits deltaTime by Time.maximumDeltaTime; a
            // long host step passes straight through, so 2 s at timeScale 1 gives deltaTime 2.
            deltaTime = unscaledDelta * timeScale;
            unscaledTime += unscaledDelta;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed == mouseHeld) return;
            mouseHeld = pressed;
            if (pressed) mouseDown = true;
            else mouseUp = true;
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked; buttons 1 and 2 always read false in this stub, unlike
            // Unity, which reports the right and middle mouse buttons.
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            mouseDown = false;
            mouseUp = false;
        }
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static string folder;
        private static Dictionary<string, object> values;

        public static string Folder
        {
            get
            {
                if (folder == null)
                {
                    string env = Environment.GetEnvironmentVariable("SECURITY_PREFS_DIR");
                    folder = string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".security") : env;
                }
                return folder;
            }
            set
            {
                folder = value;
                values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Load();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, FileName), text.ToString());
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set writes the whole file at once, unlike Unity, which keeps changes in memory
            // until Save or application quit.
            Save();
        }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            string path = Path.Combine(Folder, FileName);
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else values[key] = value;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    result.Append(s[i]);
                    continue;
                }
                char next = s[++i];
                result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
            }
            return result.ToString();
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var pair in assets)
                if (pair.Key.StartsWith(path) && pair.Value is T asset)
                    found.Add(asset);
            return found.ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        // The host runs the game as a built player, never as the editor.
        public static bool isEditor => false;
        public static NetworkReachability internetReachability
        {
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set by the host here, unlike Unity, where Screen.width and
        /// Screen.height are read-only; Camera projection reads them.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        public static Resolution currentResolution
        {
            // The refresh rate is fixed at 60 in this stub, unlike Unity, which reports the
            // display's rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8f)
        {
        }

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        /// <summary>
        /// Only the one-type constructor exists here, so m_Type1 and m_Type2 stay null; Unity also
        /// offers constructors taking two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class BeforeRenderOrderAttribute : Attribute
    {
        public BeforeRenderOrderAttribute(int order)
        {
            this.order = order;
        }

        public int order { get; private set; }
    }
}

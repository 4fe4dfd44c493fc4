// Stand-in for Unity's static services: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, Random, SystemInfo, TouchScreenKeyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get { return Engine.FrameSeconds; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<string> buttonsUp = new HashSet<string>();
        internal static float scroll;

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0, scroll); } }
        /// <summary>
        /// Always 0 here, unlike Unity, which counts the touches on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (axisName == "Mouse ScrollWheel") return scroll;
            // Unity throws an ArgumentException for an axis that is not set up, and it smooths
            // Horizontal, which also reads A and D. Here any other name gives 0, and Horizontal
            // jumps straight between -1, 0 and 1 on the arrow keys alone.
            return 0f;
        }

        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            scroll = 0f;
        }

        internal static void Clear()
        {
            EndFrame();
            keys.Clear();
            buttons.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 96f;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        public static Resolution currentResolution
        {
            // The refresh rate is fixed at 60, unlike Unity, which reports the display's own rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        /// <summary>
        /// The fullscreen argument is ignored and the size changes at once, whereas Unity applies
        /// it when the frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values, unlike Unity, which reads them from the device.
        /// </summary>
        public static int graphicsMemorySize { get { return 1024; } }
        public static int graphicsShaderLevel { get { return 30; } }
    }

    public class YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Application
    {
        internal static AsyncOperation pendingOperation;

        public static string dataPath { get; internal set; }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get; internal set; }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.sceneNames.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadLevel(Engine.sceneNames[index]);
        }

        public static void LoadLevel(string name)
        {
            if (!Engine.sceneNames.Contains(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingLoad = name;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            LoadLevel(name);
            if (Engine.pendingLoad == name) Engine.pendingOps.Add(op);
            return op;
        }

        public static void Quit()
        {
            if (Engine.quitRequested) return;
            Engine.quitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }
    }

    // Preferences kept in one file, "type<TAB>key<TAB>value" a line, rewritten on each change.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_File;

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        private static void Set(string key, object value)
        {
            s_Values[key] = value;
            // Every change rewrites the whole file here, unlike Unity, which keeps changes in
            // memory until PlayerPrefs.Save or quit.
            if (s_File == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in s_Values)
            {
                string type = pair.Value is int ? "i" : (pair.Value is float ? "f" : "s");
                string text = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, sb.ToString());
        }

        internal static void Load(string file)
        {
            s_Values.Clear();
            s_File = file;
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                if (parts[0] == "i") s_Values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") s_Values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else s_Values[key] = text;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation comes back already done, unlike Unity, which
            // unloads over later frames.
            return new AsyncOperation { isDone = true };
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning print only while Engine.LogEnabled holds, unlike Unity, which always
        /// logs them.
        /// </summary>
        public static void Log(object message) { if (Engine.LogEnabled) Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { if (Engine.LogEnabled) Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void Break() { }
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random(Engine.RandomSeed);

        public static float value { get { return (float)rng.NextDouble(); } }

        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return min >= max ? min : rng.Next(min, max);
        }
    }

    public class TouchScreenKeyboard
    {
        public string text;
        public bool done;
        public bool wasCanceled;
        public static bool visible { get { return false; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            // No keyboard appears, and nothing sets done or changes text, unlike Unity on touch
            // devices.
            return new TouchScreenKeyboard { text = text };
        }
    }
}

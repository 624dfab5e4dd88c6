// Stand-in for Unity's services (Debug, Time, Input, Screen, Application, PlayerPrefs, Resources, WWW): simulated time and input, prefs in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        static bool utf8;

        internal static void Utf8()
        {
            if (utf8) return;
            utf8 = true;
            try { Console.OutputEncoding = new UTF8Encoding(false); } catch (Exception) { }
        }

        static void Write(string prefix, object message)
        {
            Utf8();
            Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        /// <summary>
        /// Unlike Unity, which always logs the stack trace, this adds it only when UNITY_STACKTRACE
        /// is "1".
        /// </summary>
        public static void LogException(Exception exception)
        {
            string trace = Environment.GetEnvironmentVariable("UNITY_STACKTRACE") == "1" ? "\n" + exception.StackTrace : "";
            Write("[exception] ", exception.GetType().Name + ": " + exception.Message + trace);
        }
    }

    // 60 frames a game second, simulated; FixedUpdate and physics every fixedDeltaTime of scaled time.
    public static class Time
    {
        internal static double timeD, unscaledD, fixedD;
        internal static float frameDelta = 1f / 60;
        internal static bool inFixed;
        internal static int frames;
        static float scale = 1;

        public static float time { get { return (float)(inFixed ? fixedD : timeD); } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        /// <summary>
        /// Fixed at 1/60, and realtimeSinceStartup returns the simulated clock, unlike Unity, where
        /// both follow the real wall-clock time.
        /// </summary>
        public static float unscaledDeltaTime { get { return 1f / 60; } }
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, down;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Only button 0 is ever reported, unlike Unity, where 1 and 2 report the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void EndFrame()
        {
            down = false;
            keys.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280, unlike Unity, which reports the actual window or display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        // From environment variable UNITY_PLATFORM (a RuntimePlatform name), default LinuxPlayer.
        public static RuntimePlatform platform
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // From the current UI culture: zh-Hans/zh-CN simplified, zh-Hant/TW/HK/MO traditional, else the language's English name.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name.StartsWith("zh"))
                {
                    bool trad = c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO");
                    return trad ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                try
                {
                    string lang = new CultureInfo(c.TwoLetterISOLanguageName).EnglishName;
                    return Enum.TryParse(lang, out SystemLanguage l) ? l : SystemLanguage.Unknown;
                }
                catch (Exception)
                {
                    return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() { EngineLoop.QuitRequested = true; }
    }

    // Saved as JSON to the file named by UNITY_PREFS (default ~/.unity_prefs): loaded at first use, written by Save() and at exit.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity_prefs") : p;
            }
        }

        static Store S
        {
            get
            {
                if (store != null) return store;
                try
                {
                    if (File.Exists(FilePath)) store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: " + e.Message);
                }
                store = store ?? new Store();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                return store;
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            S.ints.Remove(key);
            S.strings.Remove(key);
        }

        public static void Save()
        {
            if (store == null) return;
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
                Directory.CreateDirectory(dir);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: " + e.Message);
            }
        }
    }

    // Files under the output's Resources/: .txt (or .json with no asset type asked) -> TextAsset; .json -> the asked ScriptableObject type.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(key, out Object o)) return o;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".json"))
            {
                o = (Object)JsonConvert.DeserializeObject(File.ReadAllText(file + ".json"), systemTypeInstance);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".txt", ".json" })
                {
                    if (!File.Exists(file + ext)) continue;
                    o = new TextAsset(File.ReadAllText(file + ext));
                    break;
                }
            }
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            cache[key] = o;
            return o;
        }
    }

    // A real HTTP GET in the background; a coroutine yielding it waits until it is done.
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> task;

        public WWW(string url)
        {
            task = http.GetByteArrayAsync(url);
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "canceled" : null; } }
        internal byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !isDone; } }
    }
}

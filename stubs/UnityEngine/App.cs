// Stand-in for Unity's application-level API: Application, PlayerPrefs, Resources, Debug, Input, Screen, LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Here it can be set and is Android by default, while in Unity it is read-only and reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static string version = "1.0";
        public static string lastOpenedURL;
        public static int loadedLevel;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        static Application() { Host.OnReset += () => { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; platform = RuntimePlatform.Android; lastOpenedURL = null; }; }

        /// <summary>
        /// Here the path comes from UNITY_PERSISTENT_DATA_PATH or a fixed folder under the home
        /// directory, and that folder is created on each read, while Unity derives the path from
        /// the company and product names.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity3d", "Game");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// This only records and logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }

        public static AsyncOperation LoadLevelAsync(int index) => LevelLoader.Begin(index);
        internal static void Loaded(int index)
        {
            loadedLevel = index;
            Debug.Log("LoadLevel " + index);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal int level; internal int frames;
    }

    // Drives pending level loads from the frame loop: progress 0, 0.3, 0.6, 0.9 on successive frames, then done (1) when activation is allowed.
    internal class LevelLoader : MonoBehaviour
    {
        static LevelLoader driver;
        readonly List<AsyncOperation> ops = new List<AsyncOperation>();

        internal static AsyncOperation Begin(int level)
        {
            if (driver == null) driver = new GameObject("[LevelLoader]").AddComponent<LevelLoader>();
            var op = new AsyncOperation { level = level };
            driver.ops.Add(op);
            return op;
        }

        void Update()
        {
            foreach (var op in ops.ToArray())
            {
                op.frames++;
                if (op.progress < 0.9f) op.progress = Mathf.Min(0.9f, op.frames * 0.3f);
                else if (op.allowSceneActivation)
                {
                    op.progress = 1f; op.isDone = true; ops.Remove(op);
                    // No scene is loaded here and only loadedLevel changes, unlike Unity.
                    Application.Loaded(op.level);
                }
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static PlayerPrefs() { Host.OnReset += Load; Load(); }

        static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else prefs[key] = v;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in prefs)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every set writes the file at once, while Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object v) { prefs[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static Resources() { Host.OnReset += assets.Clear; }

        // Host hook: makes an asset loadable under a path (cleared on Host.Reset).
        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out var a)) return a;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir) || file == "") return null;
            // Any file whose name matches becomes a TextAsset here, while Unity returns the asset
            // as its imported type.
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == file)
                    return assets[path] = new TextAsset(File.ReadAllText(f)) { name = file };
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) { var a = Load(path); return a != null && type.IsInstanceOfType(a) ? a : null; }
    }

    public static class Debug
    {
        static void Write(string s) { Console.WriteLine(s); Host.Logs.Add(s); }
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Write(Str(message));
        /// <summary>
        /// Warnings and errors print like plain logs here, while Unity marks their severity.
        /// </summary>
        public static void LogWarning(object message) => Write(Str(message));
        public static void LogError(object message) => Write(Str(message));
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Input() { Host.OnReset += axes.Clear; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis that is not
        /// defined.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed and can be set here, while Unity's reflect the real screen and are
        /// read-only.
        /// </summary>
        public static int width = 1080, height = 1920;
        static Screen() { Host.OnReset += () => { width = 1080; height = 1920; }; }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "pBullet"; names[9] = "eBullet"; names[10] = "Player"; names[11] = "Enemy";
        }
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }
}

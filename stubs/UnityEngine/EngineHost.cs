// Stands in for the engine's start-up settings: the host (stubs/Player or a test) sets the run folder, platform,
// version, scene names and the scene builder here, and creates scene objects through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder of the run: Application paths and PlayerPrefs live below it. Default: $UNITY_RUN_DIR or ./run.</summary>
        public static string RunFolder
        {
            get { if (s_RunFolder == null) RunFolder = Environment.GetEnvironmentVariable("UNITY_RUN_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "run"); return s_RunFolder; }
            set { s_RunFolder = Path.GetFullPath(value); Directory.CreateDirectory(s_RunFolder); PlayerPrefs.Reload(); }
        }
        static string s_RunFolder;
        /// <summary>Folder searched by Resources.Load for files (path + any extension); default RunFolder/Resources.</summary>
        public static string ResourcesFolder { get => s_ResFolder ?? Path.Combine(RunFolder, "Resources"); set => s_ResFolder = value; }
        static string s_ResFolder;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static string Version = "1.0.0";
        public static string ProductName = "Game";
        public static string CompanyName = "Company";
        public static string Identifier = "com.company.game";
        public static SystemLanguage Language = SystemLanguage.Japanese;
        public static string DeviceId = "00000000-stand-in-device";
        /// <summary>The device's model name (SystemInfo.deviceModel).</summary>
        public static string DeviceModel = "stand-in";
        /// <summary>Scene names by build index (SceneManager.LoadScene(int) and Scene.buildIndex use it).</summary>
        public static readonly List<string> SceneNames = new List<string>();
        /// <summary>Java class stand-ins by class name (AndroidJavaClass/AndroidJavaObject hand their calls to them); a device's
        /// native side (an SDK stand-in) registers its classes here.</summary>
        public static readonly Dictionary<string, JavaClass> JavaClasses = new Dictionary<string, JavaClass>();
        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Called with the scene's name when a scene loads, before sceneLoaded is raised: create the scene's root objects here.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Called when Resources.Load/AssetBundle.LoadAsset makes a blank prefab: (path, prefab root) → add the components it should carry.</summary>
        public static Action<string, GameObject> PrefabBuilder;
        /// <summary>Called when a load makes a blank data asset (a ScriptableObject with no file): (path, asset) → fill what it holds.</summary>
        public static Action<string, Object> AssetBuilder;
        /// <summary>How many parts a blank list or array field holds ("Class.field" → count) where the code does not tell
        /// (it reads the list by constant indices otherwise: as many as those).</summary>
        public static readonly Dictionary<string, int> BlankCounts = new Dictionary<string, int>();
        /// <summary>Fields that a prefab's author left empty where the code checks for it ("Class.field", by the class of the
        /// object that holds the field): no blank is made for them.</summary>
        public static readonly HashSet<string> EmptyFields = new HashSet<string>();
        /// <summary>Called with each component made to fill a blank field: add what such a component always carries with it.</summary>
        public static Action<Component> BlankBuilder;

        /// <summary>Creates a scene root object with the given components; null component/GameObject fields get blank children;
        /// Awake/OnEnable run once all are filled (as when a scene loads).</summary>
        public static GameObject CreateSceneObject(string name, params Type[] components) => CreateSceneObject(name, null, components);
        /// <summary>The same, below a parent (placed there before its fields are filled, so that they find their owner above).</summary>
        public static GameObject CreateSceneObject(string name, Transform parent, params Type[] components)
        {
            return EngineLoop.Suspend(() =>
            {
                var go = new GameObject(name);
                if (parent != null) go.transform.SetParent(parent, false);
                foreach (var t in components) go.AddComponent(t);
                Cloner.FillBlankFields(go, 0);
                return go;
            }, g => g);
        }
        /// <summary>Fills each null [SerializeField]/public field of a component or GameObject type in go's tree with a fresh blank child.</summary>
        /// <summary>The blank animator's controller takes each state it plays on to the given exit state (as a prefab's
        /// controller does: e.g. every state → "end"), on the next frame.</summary>
        public static void SetBlankStateExit(Animator animator, string exitState) => animator.m_BlankExit = exitState;
        public static void FillBlankFields(GameObject go) => EngineLoop.Suspend(() => { Cloner.FillBlankFields(go, 0); return go; }, g => g);

        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] of the given assemblies with the given load type (null: all).</summary>
        public static void RunInitializeOnLoadMethods(IEnumerable<Assembly> assemblies, RuntimeInitializeLoadType? loadType = null)
        {
            foreach (var a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (at == null || (loadType.HasValue && at.loadType != loadType.Value) || m.GetParameters().Length != 0) continue;
                        try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    }
            }
        }

        /// <summary>Loads a scene at once (without waiting for the next frame): destroys the old scene's objects, builds the new one, raises sceneLoaded.</summary>
        public static void LoadSceneNow(string name) { SceneManagement.SceneManager.LoadScene(name); SceneManagement.SceneManager.ProcessPending(); }
    }

    public class PlayerPrefs
    {
        static Dictionary<string, object> s_Data;
        static string FilePath => Path.Combine(EngineHost.RunFolder, "PlayerPrefs.txt");
        static readonly object s_Lock = new object();
        internal static void Reload() { lock (s_Lock) s_Data = null; }
        static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                var d = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t'); if (p.Length != 3) continue;
                        string key = Unescape(p[1]), val = Unescape(p[2]);
                        if (p[0] == "i" && int.TryParse(val, out var i)) d[key] = i;
                        else if (p[0] == "f" && float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)) d[key] = f;
                        else if (p[0] == "s") d[key] = val;
                    }
                return s_Data = d;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        static void Set(string key, object v) { lock (s_Lock) { Data[key] = v; Save(); } }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Data.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (s_Lock) { Data.Clear(); Save(); } }
        public static void Save()
        {
            lock (s_Lock)
            {
                var lines = new List<string>();
                foreach (var kv in Data)
                {
                    string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    lines.Add(t + "\t" + Escape(kv.Key) + "\t" + Escape(v));
                }
                File.WriteAllLines(FilePath, lines);
            }
        }
    }
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }
}

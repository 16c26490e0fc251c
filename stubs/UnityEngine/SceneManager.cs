// Stands in for the engine's scene management: a scene load (at the start of the next frame) destroys the old scene's
// objects (except DontDestroyOnLoad), lets the host build the new scene's root objects (EngineHost.SceneBuilder),
// then raises sceneLoaded / activeSceneChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps scenes as integer handles with names, starting with one loaded, unnamed scene whose
    /// handle is 1. Load calls are only queued, and ProcessPending runs them in order. A Single
    /// load empties the loaded list and moves the surviving root objects onto the new handle. The
    /// host builder then fills the scene before sceneLoaded is raised.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
        /// <summary>
        /// The path is always the name inside a fixed folder, whereas Unity returns the scene
        /// asset's real path.
        /// </summary>
        public string path => "Assets/Scenes/" + name + ".unity";
        public int buildIndex => EngineHost.SceneNames.IndexOf(name);
        public bool isLoaded => SceneManager.IsLoaded(m_Handle);
        public bool isDirty => false;
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => m_Handle != 0;
        public GameObject[] GetRootGameObjects() { int h = m_Handle; return Array.FindAll(EngineLoop.RootObjects(), g => g.m_Scene.m_Handle == h); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public class SceneManager
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { 1, "" } };
        static readonly List<int> s_Loaded = new List<int> { 1 };
        static int s_Active = 1, s_Next = 2;
        class Pending { public string name; public LoadSceneMode mode; public bool done; }
        static readonly List<Pending> s_Pending = new List<Pending>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int h) => s_Names.TryGetValue(h, out var n) ? n : "";
        internal static bool IsLoaded(int h) => s_Loaded.Contains(h);
        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => EngineHost.SceneNames.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene(); s_Active = scene.m_Handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);
        public static Scene GetSceneByName(string name) { foreach (var h in s_Loaded) if (s_Names[h] == name) return new Scene(h); return default(Scene); }
        public static Scene GetSceneByBuildIndex(int buildIndex) => buildIndex >= 0 && buildIndex < EngineHost.SceneNames.Count ? GetSceneByName(EngineHost.SceneNames[buildIndex]) : default(Scene);
        public static Scene CreateScene(string sceneName)
        {
            int h = s_Next++; s_Names[h] = sceneName; s_Loaded.Add(h); return new Scene(h);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go != null && go.transform.parent == null) SetScene(go, scene); }
        static void SetScene(GameObject go, Scene s) { go.m_Scene = s; foreach (Transform c in go.transform) SetScene(c.gameObject, s); }
        public static void MergeScenes(Scene source, Scene destination)
        {
            foreach (var g in source.GetRootGameObjects()) SetScene(g, destination);
            s_Loaded.Remove(source.m_Handle);
        }

        static string NameFor(int index)
        {
            if (index < 0 || index >= EngineHost.SceneNames.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return null; }
            return EngineHost.SceneNames[index];
        }
        static string Strip(string n) { if (n == null) return null; int s = n.LastIndexOf('/'); if (s >= 0) n = n.Substring(s + 1); if (n.EndsWith(".unity")) n = n.Substring(0, n.Length - 6); return n; }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Any name is queued and passed to the host builder; Unity logs an error and loads nothing
        /// for a scene missing from the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Strip(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameFor(sceneBuildIndex); if (n != null) Queue(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = Queue(Strip(sceneName), mode);
            return new AsyncOperation(() => p.done, () => 0.9f * (p.done ? 1 : 0));
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { var n = NameFor(sceneBuildIndex); return n == null ? null : LoadSceneAsync(n, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(Strip(sceneName)));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        /// <summary>
        /// The unload happens at once, so the returned operation is already done, and even the last
        /// loaded scene can be unloaded; Unity unloads over later frames and refuses to unload the
        /// last scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            Unload(scene);
            return new AsyncOperation(() => true);
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { var s = GetSceneByName(Strip(sceneName)); if (!s.isLoaded) return false; Unload(s); return true; }
        [Obsolete] public static bool UnloadScene(int index) { var s = GetSceneByBuildIndex(index); if (!s.isLoaded) return false; Unload(s); return true; }
        static void Unload(Scene s)
        {
            int h = s.m_Handle;
            EngineLoop.DestroySceneObjects(g => g.m_Scene.m_Handle != h);
            s_Loaded.Remove(h);
            if (s_Active == h && s_Loaded.Count > 0) s_Active = s_Loaded[0];
            sceneUnloaded?.Invoke(s);
        }

        static Pending Queue(string name, LoadSceneMode mode)
        {
            var p = new Pending { name = name, mode = mode };
            s_Pending.Add(p);
            return p;
        }

        /// <summary>Carries out the scene loads asked for since the last frame (EngineLoop.RunFrame calls this first).</summary>
        public static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0]; s_Pending.RemoveAt(0);
                var old = GetActiveScene();
                int h = s_Next++;
                s_Names[h] = p.name;
                if (p.mode == LoadSceneMode.Single)
                {
                    EngineLoop.DestroySceneObjects(g => g.m_DontDestroyOnLoad);
                    // The initial unnamed scene with handle 1 gets no sceneUnloaded event, while
                    // Unity raises it for each scene a Single load replaces.
                    foreach (var lh in s_Loaded.ToArray()) { s_Loaded.Remove(lh); if (s_Names[lh] != "" || lh != 1) sceneUnloaded?.Invoke(new Scene(lh)); }
                    foreach (var g in EngineLoop.RootObjects()) SetScene(g, new Scene(h));
                }
                s_Loaded.Add(h);
                int prevActive = s_Active;
                s_Active = h;
                try { EngineHost.SceneBuilder?.Invoke(p.name); } catch (Exception e) { Debug.LogException(e); }
                if (p.mode != LoadSceneMode.Single) s_Active = prevActive;
                Time.MarkLevelLoad();
                p.done = true;
                var scene = new Scene(h);
                Raise(() => sceneLoaded?.Invoke(scene, p.mode));
                if (p.mode == LoadSceneMode.Single) Raise(() => activeSceneChanged?.Invoke(old, scene));
            }
        }
        static void Raise(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }
}

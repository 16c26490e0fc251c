// Stands in for the engine's player loop: the host (stubs/Player or a test) calls EngineLoop.RunFrame(dt) once per frame.
// Order per frame: pending scene load, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate,
// end-of-frame coroutines, deferred Destroy, finished async operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly List<Action> s_MainThreadQueue = new List<Action>();
        internal static GameObject s_Constructing;
        internal static int Suspended;        // while > 0, new objects wait for Awake/OnEnable
        internal static int CreatingAssets;   // while > 0, new GameObjects are assets (prefabs), not scene objects
        static bool s_InFrame, s_EndOfFrame;
        static int s_MainThread = -1;
        /// <summary>True on the thread that runs frames (before the first frame: on every thread).</summary>
        public static bool OnMainThread => s_MainThread < 0 || s_MainThread == System.Threading.Thread.CurrentThread.ManagedThreadId;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Number of frames run so far.</summary>
        public static int FrameCount => Time.frameCount;

        /// <summary>Runs one frame of the game, advancing time by dt seconds (unscaled).</summary>
        public static void RunFrame(float dt)
        {
            s_MainThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            s_InFrame = true;
            try
            {
                Time.BeginFrame(dt);
                RunMainThreadQueue();
                SceneManager.ProcessPending();
                CallStarts();
                // FixedUpdate runs exactly once per frame whatever dt is, whereas Unity calls it
                // zero or more times a frame so its calls keep pace with Time.fixedDeltaTime.
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Started && Runnable(b)) Messages.Call(b, "FixedUpdate");
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Started && Runnable(b)) Messages.Call(b, "Update");
                RunInvokes();
                RunCoroutines(false);
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Started && Runnable(b)) Messages.Call(b, "LateUpdate");
                s_EndOfFrame = true;
                // These resume straight after LateUpdate with nothing rendered, whereas Unity
                // resumes WaitForEndOfFrame coroutines after the frame's cameras and GUI have
                // rendered.
                RunCoroutines(true);
                s_EndOfFrame = false;
                RunDestroys();
                PollOperations();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally { s_InFrame = false; Time.EndFrame(); }
        }

        /// <summary>Runs frames of dt seconds until the condition holds or maxFrames ran; true if the condition held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, float dt = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; RunFrame(dt); }
            return condition();
        }

        /// <summary>Queues an action to run on the main thread at the start of the next frame (used by HTTP callbacks).</summary>
        public static void PostToMainThread(Action a) { lock (s_MainThreadQueue) s_MainThreadQueue.Add(a); }
        static void RunMainThreadQueue()
        {
            Action[] list; lock (s_MainThreadQueue) { list = s_MainThreadQueue.ToArray(); s_MainThreadQueue.Clear(); }
            foreach (var a in list) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
        }

        /// <summary>Calls OnApplicationQuit on every behaviour (the host calls this before it exits).</summary>
        public static void Quit()
        {
            // Behaviours get OnApplicationQuit only through this call; Application.Quit just sets
            // QuitRequested and raises quitting, while Unity sends OnApplicationQuit itself as the
            // player shuts down.
            foreach (var b in s_Behaviours.ToArray()) if (!b.m_Destroyed) Messages.Call(b, "OnApplicationQuit");
        }
        /// <summary>Sends OnApplicationPause(paused) / OnApplicationFocus(!paused) to every behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in s_Behaviours.ToArray()) if (!b.m_Destroyed) { Messages.Send(b, "OnApplicationFocus", !paused); Messages.Send(b, "OnApplicationPause", paused); }
        }

        /// <summary>Destroys every scene object and clears timers and coroutines (for tests).</summary>
        public static void Reset()
        {
            // In passes: what a teardown's own OnDestroy makes (a singleton asked for anew) goes too, or it would stay alive out
            // of these lists with its static still on it.
            for (int pass = 0; pass < 8 && RootObjects().Length > 0; pass++)
                foreach (var go in RootObjects()) DestroyNow(go);
            s_GameObjects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Operations.Clear();
            Suspended = 0; CreatingAssets = 0;
        }

        /// <summary>The root objects of the scene, in order.</summary>
        public static GameObject[] RootObjects() => s_GameObjects.FindAll(g => !g.m_Destroyed && g.transform.parent == null).ToArray();
        internal static IEnumerable<GameObject> AllGameObjects() { foreach (var g in s_GameObjects.ToArray()) if (!g.m_Destroyed) yield return g; }

        static bool Runnable(MonoBehaviour b) => !b.m_Destroyed && b.m_Enabled && b.m_GameObject != null && b.m_GameObject.m_NotifiedActive;

        static bool s_InStarts;
        static void CallStarts()
        {
            s_InStarts = true;
            try
            {
                for (int pass = 0; pass < 8; pass++)
                {
                    bool any = false;
                    foreach (var b in s_Behaviours.ToArray())
                        if (!b.m_Started && Runnable(b)) { CallStart(b); any = true; }
                    if (!any) break;
                }
            }
            finally { s_InStarts = false; }
        }
        static void CallStart(MonoBehaviour b)
        {
            b.m_Started = true;
            var m = Messages.Find(b.GetType(), "Start", 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, null);
                if (r is IEnumerator e && b.m_GameObject.activeInHierarchy) StartCoroutine(b, e, "Start");
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, b); }
        }
        /// <summary>The objects of a loaded scene or prefab all start in the frame they came in: when a Start hides an object
        /// (a screen hiding itself until it is shown), the Starts still due below it run first.</summary>
        internal static void StartBeforeHiding(GameObject go)
        {
            if (!s_InStarts || !go.activeInHierarchy) return;
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Started && Runnable(b) && b.m_GameObject.transform.IsChildOf(go.transform)) CallStart(b);
        }

        // ---- registration / activation ----
        internal static void Register(GameObject go) { s_GameObjects.Add(go); }
        internal static void RegisterBehaviour(MonoBehaviour b) { if (!b.m_Registered) { b.m_Registered = true; s_Behaviours.Add(b); } }
        internal static int RootIndex(GameObject go) { int i = 0; foreach (var g in s_GameObjects) { if (g == go) return i; if (g.transform.parent == null && !g.m_Destroyed) i++; } return -1; }
        internal static void SetRootIndex(GameObject go, int index)
        {
            s_GameObjects.Remove(go);
            int i = 0, pos = 0;
            for (; pos < s_GameObjects.Count; pos++) { if (s_GameObjects[pos].transform.parent == null) { if (i == index) break; i++; } }
            s_GameObjects.Insert(pos, go);
        }
        internal static void MakeSceneObject(GameObject go)
        {
            if (!go.m_IsAsset) return;
            go.m_IsAsset = false; go.m_Scene = SceneManager.GetActiveScene(); Register(go);
            foreach (Transform c in go.transform) MakeSceneObject(c.gameObject);
        }

        /// <summary>Delivers Awake/OnEnable/OnDisable to the subtree of go wherever its activeInHierarchy changed.</summary>
        internal static void Propagate(GameObject go)
        {
            if (Suspended > 0 || go == null || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.m_NotifiedActive)
            {
                go.m_NotifiedActive = now;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (now) { if (go.activeInHierarchy) c.Activate(); } else c.Deactivate();
                }
                if (go.activeInHierarchy != now) return; // a callback changed it; that change propagated itself
            }
            foreach (var ch in go.transform.m_Children.ToArray()) Propagate(ch.m_GameObject);
        }

        /// <summary>Runs body with Awake/OnEnable held back, then delivers them to root's subtree.</summary>
        internal static T Suspend<T>(Func<T> body, Func<T, GameObject> root)
        {
            Suspended++;
            T r;
            try { r = body(); }
            finally { Suspended--; }
            if (Suspended == 0) { var g = root(r); if (g != null) Propagate(g); }
            return r;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || type == typeof(Object))
                foreach (var g in AllGameObjects()) if (includeInactive || g.activeInHierarchy) if (type.IsInstanceOfType(g)) yield return g;
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
                foreach (var g in AllGameObjects())
                {
                    if (!includeInactive && !g.activeInHierarchy) continue;
                    foreach (var c in g.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour bh) || bh.enabled)) yield return c;
                }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Object) != type && !typeof(Component).IsAssignableFrom(type) && !typeof(GameObject).IsAssignableFrom(type))
                foreach (var o in Resources.LoadedAssets()) if (type.IsInstanceOfType(o) && !o.m_Destroyed) yield return o;
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (!s_InFrame && t <= 0f && !(obj is GameObject) && !(obj is Component)) { DestroyNow(obj); return; }
            s_Destroys.Add((obj, Time.time + t));
        }
        static void RunDestroys()
        {
            var due = s_Destroys.FindAll(d => d.time <= Time.time);
            s_Destroys.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go) { DestroyGameObject(go, true); return; }
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is Component c)
            {
                c.m_Destroyed = true;
                c.OnDestroyInternal();
                c.m_GameObject?.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }
        static void DestroyGameObject(GameObject go, bool top)
        {
            if (go.m_Destroyed) return;
            foreach (var ch in go.transform.m_Children.ToArray()) DestroyGameObject(ch.m_GameObject, false);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (go.m_NotifiedActive) c.Deactivate();
                c.OnDestroyInternal();
                c.m_Destroyed = true;
            }
            go.m_NotifiedActive = false;
            if (top) { go.transform.m_Parent?.m_Children.Remove(go.transform); }
            go.m_Destroyed = true;
            s_GameObjects.Remove(go);
        }
        internal static void DestroySceneObjects(Predicate<GameObject> keep)
        {
            foreach (var g in RootObjects()) if (!keep(g)) DestroyGameObject(g, true);
            s_Destroys.RemoveAll(d => d.obj.m_Destroyed);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            co.Step();
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour owner, object key)
        {
            if (key == null) return;
            foreach (var c in s_Coroutines)
            {
                if (c.m_Owner != owner || c.m_Done) continue;
                if (ReferenceEquals(c, key) || ReferenceEquals(c.m_Root, key) || (key is string s && c.m_MethodName == s)) c.m_Done = true;
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner) { foreach (var c in s_Coroutines) if (c.m_Owner == owner) c.m_Done = true; }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner == null || c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
        }
        internal static bool InEndOfFrame => s_EndOfFrame;
        internal static bool InFrame => s_InFrame;

        // ---- invoke ----
        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; public bool dead; }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Invokes) if (e.owner == owner && (method == null || e.method == method)) e.dead = true;
            s_Invokes.RemoveAll(e => e.dead);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method) => s_Invokes.Exists(e => !e.dead && e.owner == owner && (method == null || e.method == method));
        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.dead) continue;
                if (e.owner == null || e.owner.m_Destroyed) { e.dead = true; continue; }
                if (e.time > Time.time) continue;
                if (e.repeat > 0f) e.time += e.repeat; else e.dead = true;
                if (e.repeat > 0f && !e.owner.isActiveAndEnabled) continue;
                if (!Messages.Call(e.owner, e.method)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.dead);
        }

        // ---- async operations ----
        internal static void Track(AsyncOperation op) { s_Operations.Add(op); }
        static void PollOperations()
        {
            foreach (var op in s_Operations.ToArray())
                if (op.isDone) { s_Operations.Remove(op); op.FireCompleted(); }
        }
    }

    /// <summary>Finds and calls the engine's message methods (Awake, Update, ...) by name, public or not, on a behaviour's type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
                    if (m != null) break;
                }
                s_Cache[key] = m;
                return m;
            }
        }
        /// <summary>Calls a parameterless message; false if the type has none. Exceptions are logged, as the engine does.</summary>
        internal static bool Call(Object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject != null && mb.gameObject.activeInHierarchy) EngineLoop.StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
            return true;
        }
        internal static bool Send(Object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                try
                {
                    var r = m.Invoke(target, new[] { arg });
                    if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) EngineLoop.StartCoroutine(mb, e, name);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
                return true;
            }
            return Call(target, name);
        }
    }
}

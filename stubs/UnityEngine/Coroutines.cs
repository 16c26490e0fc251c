// Stands in for the engine's coroutine types and Time: Coroutine (runs nested IEnumerators), YieldInstruction,
// WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate, WaitWhile, WaitUntil, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_WaitFrame;
        float m_WaitUntil;
        bool m_Running;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner; m_Root = routine; m_MethodName = methodName; m_Stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Running) return false;
            var w = m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case null: return Time.frameCount > m_WaitFrame;
                case WaitForSeconds _: return Time.time >= m_WaitUntil;
                case Coroutine c: return c.m_Done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > m_WaitFrame;
            }
        }

        internal void Step()
        {
            m_Running = true;
            try
            {
                while (m_Stack.Count > 0 && !m_Done)
                {
                    var top = m_Stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e, m_Owner); m_Done = true; return; }
                    if (m_Done) return;
                    if (!moved) { m_Stack.Pop(); continue; }
                    var y = top.Current;
                    if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; }
                    else if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                    if (y is AsyncOperation op && op.isDone) { continue; }
                    if (y is Coroutine co && co.m_Done) { continue; }
                    if (y is Coroutine awaited) awaited.m_Waiters.Add(this);
                    m_Wait = y;
                    m_WaitFrame = Time.frameCount;
                    if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
                    return;
                }
                m_Done = true;
            }
            finally { m_Running = false; if (m_Done) ResumeWaiters(); }
        }

        // As the engine does, a coroutine waiting on this one goes on at once, in the same frame, when this one ends.
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        void ResumeWaiters()
        {
            var waiters = m_Waiters.ToArray();
            m_Waiters.Clear();
            foreach (var w in waiters)
                if (!w.m_Done && ReferenceEquals(w.m_Wait, this) && w.m_Owner != null && !w.m_Owner.m_Destroyed) w.Step();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// In this stub, Ready has no case for this type, so a coroutine yielding it resumes on the
    /// next frame, as after a null yield. Unity resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; m_Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_Until;
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone;
        internal Func<float> m_Progress;
        bool m_Fired;
        Action<AsyncOperation> m_Completed;
        public AsyncOperation() { }
        internal AsyncOperation(Func<bool> isDone, Func<float> progress = null) { m_IsDone = isDone; m_Progress = progress; EngineLoop.Track(this); }
        public bool isDone => m_IsDone == null || m_IsDone();
        public float progress => isDone ? 1f : (m_Progress?.Invoke() ?? 0f);
        public int priority { get; set; }
        /// <summary>
        /// This stub ignores the value: isDone depends only on the given delegate. In Unity,
        /// setting it to false holds a scene load back from finishing.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_Fired) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        internal void FireCompleted()
        {
            if (m_Fired) return; m_Fired = true;
            try { m_Completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Time
    {
        static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_LevelLoadTime, s_Smooth = 1f / 30f;
        static int s_Frame;
        public static float time => s_Time;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
        public static float deltaTime => s_Delta;
        public static float unscaledTime => s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float smoothDeltaTime => s_Smooth;
        /// <summary>
        /// In this stub this is the frame's Time.time. Unity gives the time of the latest fixed
        /// step here.
        /// </summary>
        public static float fixedTime => s_Time;
        public static float fixedUnscaledTime => s_Unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_Frame;
        public static int renderedFrameCount => s_Frame;
        /// <summary>
        /// In this stub this is the sum of the frame deltas passed to BeginFrame. It stays fixed
        /// within a frame, while Unity's value follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        /// <summary>
        /// In this stub the value is stored but unused: BeginFrame never reads it. Unity uses it to
        /// advance time by fixed steps.
        /// </summary>
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep => false;

        internal static void BeginFrame(float dt)
        {
            if (dt < 0f) dt = 0f;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            float scaled = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Delta = scaled;
            s_Time += scaled;
            s_Smooth = s_Smooth * 0.8f + scaled * 0.2f;
        }
        internal static void EndFrame() { s_Frame++; }
        internal static void MarkLevelLoad() { s_LevelLoadTime = s_Time; }
    }
}

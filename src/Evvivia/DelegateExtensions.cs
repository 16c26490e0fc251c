using System;
using UnityEngine.Events;

namespace Evvivia
{
    /// <summary>
    /// Handler calls of the framework. Call skips a null handler. TrySafeInvoke also keeps an
    /// exception thrown by the game's handler inside it (logged), so the framework's own state
    /// is left consistent; TrySafeWrap gives a handler that always does so, even for null.
    /// </summary>
    internal static class DelegateExtensions
    {
        static readonly string Tag = "Evvivia/Handler";

        public static void Call(this Action action)
        {
            if (action != null) action();
        }

        public static void Call<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null) action(arg1, arg2);
        }

        public static void Call<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null) action(arg1, arg2, arg3);
        }

        public static void Call<T1, T2>(this UnityEvent<T1, T2> unityEvent, T1 arg1, T2 arg2)
        {
            if (unityEvent != null) unityEvent.Invoke(arg1, arg2);
        }

        public static void TrySafeInvoke<T1>(this Action<T1> action, T1 arg1)
        {
            if (action == null) return;
            try { action(arg1); }
            catch (Exception e) { LogException(e); }
        }

        public static void TrySafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action == null) return;
            try { action(arg1, arg2); }
            catch (Exception e) { LogException(e); }
        }

        public static void TrySafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action == null) return;
            try { action(arg1, arg2, arg3); }
            catch (Exception e) { LogException(e); }
        }

        public static Action<T1> TrySafeWrap<T1>(this Action<T1> action)
        {
            return arg1 => action.TrySafeInvoke(arg1);
        }

        public static Action<T1, T2> TrySafeWrap<T1, T2>(this Action<T1, T2> action)
        {
            return (arg1, arg2) => action.TrySafeInvoke(arg1, arg2);
        }

        static void LogException(Exception e)
        {
            EvviviaManager.Logger.LogError(Tag, "Exception in handler: " + e);
        }
    }
}

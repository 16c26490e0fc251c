using System;
using System.Collections.Generic;

namespace CAB
{
    /// <summary>
    /// Bridge results wait here until the main loop runs them with CallAll, in the order they
    /// came; the native side may answer from another thread.
    /// </summary>
    public static class CallbackPool
    {
        private static readonly object lockObject = new object();
        private static readonly Queue<Action> pool = new Queue<Action>();

        public static void AddToPool(Action callback)
        {
            if (callback == null)
            {
                return;
            }
            lock (lockObject)
            {
                pool.Enqueue(callback);
            }
        }

        public static void AddToPool<T>(Action<T> callback, T value)
        {
            if (callback == null)
            {
                return;
            }
            AddToPool(() => callback(value));
        }

        /// <summary>
        /// Runs what is queued now; callbacks queued while these run wait for the next call.
        /// </summary>
        public static void CallAll()
        {
            Action[] callbacks;
            lock (lockObject)
            {
                callbacks = pool.ToArray();
                pool.Clear();
            }
            foreach (var callback in callbacks)
            {
                callback();
            }
        }
    }
}

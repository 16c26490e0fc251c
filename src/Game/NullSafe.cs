using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Null checks for the battle code. A destroyed engine object counts as null.
    /// </summary>
    public static class NullSafe
    {
        public static bool IsNull(this object target)
        {
            var unityObject = target as UnityEngine.Object;
            if (!ReferenceEquals(unityObject, null))
            {
                return unityObject == null;
            }
            return target == null;
        }

        /// <summary>
        /// Runs the action only when the target is there.
        /// </summary>
        public static void IfNotNull(this object target, Action action)
        {
            if (!target.IsNull() && action != null)
            {
                action();
            }
        }

        /// <summary>
        /// True, with a warning naming the caller and the argument position, when any of the
        /// targets is null.
        /// </summary>
        public static bool HasNullWithWarning(string caller, params object[] targets)
        {
            if (targets == null)
            {
                Debug.LogWarning(caller + "targets == null");
                return true;
            }
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i].IsNull())
                {
                    Debug.LogWarning(caller + "argument " + i + " is null");
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Null-tolerant wrappers around Unity's component lookups, for both GameObject and Component
 * receivers. The GameObject overloads check the object, and also the type for the Type-taking
 * forms. If the check passes they forward to the matching Unity call; otherwise they return null
 * or an empty array, or leave the caller's list untouched. The Component overloads get their
 * GameObject through GetGameObjectSafe and then call the GameObject overload, so a null or
 * destroyed component takes the same fallback path. Extension methods can be called on a null
 * receiver, so these calls can be chained without checks at the call site.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
    public static class GameObjectGetComponentExtension
    {
        /// <summary>
        /// Shared guard for the Type-taking overloads. The go comparison uses Unity's overloaded
        /// equality, so a destroyed GameObject also fails it, and a null type is rejected before it
        /// reaches Unity.
        /// </summary>
        private static bool _IsValidArguments(GameObject go, System.Type type)
        {
            return go != null && type != null;
        }

        /// <summary>
        /// Links the Component overloads to the GameObject ones. A null or destroyed component
        /// yields a null GameObject, which every GameObject overload below treats as the fallback
        /// case instead of throwing.
        /// </summary>
        private static GameObject GetGameObjectSafe(this Component component)
        {
            return (component != null) ? component.gameObject : null;
        }

        //==================================================================================================
        // GameObject

        public static Component GetComponentSafe(this GameObject go, string componentName)
        {
            // Only the GameObject is checked here; componentName is passed to Unity as given.
            return (go != null) ? go.GetComponent(componentName) : null;
        }
        public static Component GetComponentSafe(this GameObject go, System.Type type)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponent(type) : null;
        }
        /// <summary>
        /// Delegates to the Type overload. When that returns null, the cast to T also gives null,
        /// so the fallback path raises no cast exception.
        /// </summary>
        public static T GetComponentSafe<T>(this GameObject go) where T : Component
        {
            return (T)GetComponentSafe(go, typeof(T));
        }

        public static Component GetComponentInChildrenSafe(this GameObject go, System.Type type)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponentInChildren(type) : null;
        }
        public static T GetComponentInChildrenSafe<T>(this GameObject go) where T : Component
        {
            return (T)GetComponentInChildrenSafe(go, typeof(T));
        }

        public static Component GetComponentInParentSafe(this GameObject go, System.Type type)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponentInParent(type) : null;
        }
        public static T GetComponentInParentSafe<T>(this GameObject go) where T : Component
        {
            return (T)GetComponentInParentSafe(go, typeof(T));
        }

        /// <summary>
        /// Falls back to a new zero-length array rather than null, so callers can iterate the
        /// result without a null check.
        /// </summary>
        public static Component[] GetComponentsSafe(this GameObject go, System.Type type)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponents(type) : new Component[0];
        }
        /// <summary>
        /// typeof(T) can't be null, so only the GameObject is tested here and in the other generic
        /// overloads.
        /// </summary>
        public static T[] GetComponentsSafe<T>(this GameObject go) where T : Component
        {
            return (go != null) ? go.GetComponents<T>() : new T[0];
        }

        /// <summary>
        /// When the guard fails, the results list is left exactly as the caller passed it. It is
        /// neither cleared nor filled, so entries from an earlier use remain.
        /// </summary>
        public static void GetComponentsSafe(this GameObject go, System.Type type, List<Component> results)
        {
            if (_IsValidArguments(go, type))
            {
                go.GetComponents(type, results);
            }
        }
        public static void GetComponentsSafe<T>(this GameObject go, List<T> results) where T : Component
        {
            if (go != null)
            {
                go.GetComponents<T>(results);
            }
        }

        /// <summary>
        /// includeInactive is forwarded unchanged; with the default false, Unity leaves out
        /// components on inactive objects in the hierarchy.
        /// </summary>
        public static Component[] GetComponentsInChildrenSafe(this GameObject go, System.Type type, bool includeInactive = false)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponentsInChildren(type, includeInactive) : new Component[0];
        }
        public static T[] GetComponentsInChildrenSafe<T>(this GameObject go, bool includeInactive = false) where T : Component
        {
            return (go != null) ? go.GetComponentsInChildren<T>(includeInactive) : new T[0];
        }
        public static void GetComponentsInChildrenSafe<T>(this GameObject go, bool includeInactive, List<T> results) where T : Component
        {
            if (go != null)
            {
                go.GetComponentsInChildren<T>(includeInactive, results);
            }
        }

        /// <summary>
        /// Same contract as the children variant: an empty array when go or type is missing,
        /// otherwise Unity's parent-chain search with includeInactive passed through.
        /// </summary>
        public static Component[] GetComponentsInParentSafe(this GameObject go, System.Type type, bool includeInactive = false)
        {
            return (_IsValidArguments(go, type)) ? go.GetComponentsInParent(type, includeInactive) : new Component[0];
        }
        public static T[] GetComponentsInParentSafe<T>(this GameObject go, bool includeInactive = false) where T : Component
        {
            return (go != null) ? go.GetComponentsInParent<T>(includeInactive) : new T[0];
        }
        /// <summary>
        /// As with the other list overloads, a null or destroyed GameObject makes this a no-op on
        /// results.
        /// </summary>
        public static void GetComponentsInParentSafe<T>(this GameObject go, bool includeInactive, List<T> results) where T : Component
        {
            if (go != null)
            {
                go.GetComponentsInParent<T>(includeInactive, results);
            }
        }

        //==================================================================================================
        // Component

        public static Component GetComponentSafe(this Component component, string componentName)
        {
            // A null component becomes a null GameObject, and the GameObject overload then returns
            // null. For example, calling this on a destroyed component gives null instead of an
            // exception.
            return component.GetGameObjectSafe().GetComponentSafe(componentName);
        }

        public static Component GetComponentSafe(this Component component, System.Type type)
        {
            return component.GetGameObjectSafe().GetComponentSafe(type);
        }
        public static T GetComponentSafe<T>(this Component component) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentSafe<T>();
        }

        public static Component GetComponentInChildrenSafe(this Component component, System.Type type)
        {
            return component.GetGameObjectSafe().GetComponentInChildrenSafe(type);
        }
        public static T GetComponentInChildrenSafe<T>(this Component component) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentInChildrenSafe<T>();
        }

        public static Component GetComponentInParentSafe(this Component component, System.Type type)
        {
            return component.GetGameObjectSafe().GetComponentInParentSafe(type);
        }
        public static T GetComponentInParentSafe<T>(this Component component) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentInParentSafe<T>();
        }

        /// <summary>
        /// The array overloads on Component inherit the empty-array fallback, so a null component
        /// produces a zero-length array.
        /// </summary>
        public static Component[] GetComponentsSafe(this Component component, System.Type type)
        {
            return component.GetGameObjectSafe().GetComponentsSafe(type);
        }
        public static T[] GetComponentsSafe<T>(this Component component) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentsSafe<T>();
        }

        /// <summary>
        /// The list overloads on Component likewise leave results unchanged when the component or
        /// the type is missing.
        /// </summary>
        public static void GetComponentsSafe(this Component component, System.Type type, List<Component> results)
        {
            component.GetGameObjectSafe().GetComponentsSafe(type, results);
        }
        public static void GetComponentsSafe<T>(this Component component, List<T> results) where T : Component
        {
            component.GetGameObjectSafe().GetComponentsSafe<T>(results);
        }

        public static Component[] GetComponentsInChildrenSafe(this Component component, System.Type type, bool includeInactive = false)
        {
            return component.GetGameObjectSafe().GetComponentsInChildrenSafe(type, includeInactive);
        }
        public static T[] GetComponentsInChildrenSafe<T>(this Component component, bool includeInactive = false) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentsInChildrenSafe<T>(includeInactive);
        }
        public static void GetComponentsInChildrenSafe<T>(this Component component, bool includeInactive, List<T> results) where T : Component
        {
            component.GetGameObjectSafe().GetComponentsInChildrenSafe<T>(includeInactive, results);
        }

        public static Component[] GetComponentsInParentSafe(this Component component, System.Type type, bool includeInactive = false)
        {
            return component.GetGameObjectSafe().GetComponentsInParentSafe(type, includeInactive);
        }
        public static T[] GetComponentsInParentSafe<T>(this Component component, bool includeInactive = false) where T : Component
        {
            return component.GetGameObjectSafe().GetComponentsInParentSafe<T>(includeInactive);
        }
        /// <summary>
        /// Like every Component variant, this adds no checks of its own and relies wholly on
        /// GetGameObjectSafe plus the GameObject overload.
        /// </summary>
        public static void GetComponentsInParentSafe<T>(this Component component, bool includeInactive, List<T> results) where T : Component
        {
            component.GetGameObjectSafe().GetComponentsInParentSafe<T>(includeInactive, results);
        }
    }
}

/*
 * Keeps one persistent scene object whose CallbackPoller component runs CallbackPool.CallAll every
 * frame; Create reuses a cached or same-named object before making a new one.
 */
using UnityEngine;

namespace CAB
{
    public class CallbackPoller : MonoBehaviour
    {
        private static readonly string goName = "CabPoller";
        private static GameObject instance;
        public static void Create()
        {
            if (instance != null) return;
            var go = GameObject.Find(goName);
            if (go != null)
            {
                instance = go;
                return;
            }

            instance = new GameObject(goName, typeof(CallbackPoller));
            // Kept across scene loads so the per-frame polling continues after a scene change.
            GameObject.DontDestroyOnLoad(instance);
        }

        void Update()
        {
            CallbackPool.CallAll();
        }
    }
}

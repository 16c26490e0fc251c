/*
 * Calls the same seventeen Safe lookup helpers from three receivers, one pass per frame: the
 * component itself, its gameObjectSafe and its transformSafe. Each pass queries by the generic
 * Transform type, by the MonoBehaviourExtend System.Type and by this component's full type name.
 * Calls are made with and without a caller-supplied result list, and their results are discarded.
 * A final "visit" log shows that the pass got through every call.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Sandbox {

    public class SafeGetComponentTest : MonoBehaviourExtend
    {
        /// <summary>
        /// Each yield puts the next pass on a later frame. An exception in one pass ends the
        /// coroutine, so the later passes and their "visit" logs never run.
        /// </summary>
        protected virtual IEnumerator Start()
        {
            _TestMonoBehaviourExtend();
            yield return 0;
            _TestGameObject();
            yield return 0;
            _TestComponent();
            yield return 0;
        }

        private void _TestMonoBehaviourExtend()
        {
			// Used by the non-generic overloads, so those lookups go through System.Type, not
			// generics.
			System.Type type = typeof(MonoBehaviourExtend);
			// Feeds the string overload; here it is "Sandbox.SafeGetComponentTest", the
			// namespace-qualified name of this component.
			string typeName = this.GetType().FullName;
            // These lists are handed to the overloads that fill a caller-supplied list, and each
            // one is reused by every such call in the pass.
            List<Component> componentList = new List<Component>();
			List<Transform> transformList = new List<Transform>();

			this.GetComponentInChildrenSafe<Transform>();
			GetComponentInChildrenSafe(type);
			this.GetComponentInParentSafe<Transform>();
			GetComponentInParentSafe(type);
			this.GetComponentSafe<Transform>();
			GetComponentSafe(type);
			GetComponentSafe(typeName);
			GetComponentsInChildrenSafe(type, true);
			this.GetComponentsInChildrenSafe<Transform>(true);
			// Same query as the line above, but the results go into transformList, which exercises
			// the list-filling variant.
			this.GetComponentsInChildrenSafe<Transform>(true, transformList);
			GetComponentsInParentSafe(type, true);
			this.GetComponentsInParentSafe<Transform>(true);
			this.GetComponentsInParentSafe<Transform>(true, transformList);
			this.GetComponentsSafe<Transform>();
			this.GetComponentsSafe<Transform>(transformList);
			GetComponentsSafe(type);
			GetComponentsSafe(type, componentList);
			Debug.Log("visit");
        }

        /// <summary>
        /// Repeats the first pass's calls with gameObjectSafe as the receiver.
        /// </summary>
        private void _TestGameObject()
        {
			System.Type type = typeof(MonoBehaviourExtend);
			string typeName = this.GetType().FullName;
            List<Component> componentList = new List<Component>();
			List<Transform> transformList = new List<Transform>();

            gameObjectSafe.GetComponentInChildrenSafe<Transform>();
            gameObjectSafe.GetComponentInChildrenSafe(type);
            gameObjectSafe.GetComponentInParentSafe<Transform>();
            gameObjectSafe.GetComponentInParentSafe(type);
            gameObjectSafe.GetComponentSafe<Transform>();
            gameObjectSafe.GetComponentSafe(type);
            gameObjectSafe.GetComponentSafe(typeName);
            gameObjectSafe.GetComponentsInChildrenSafe(type, true);
            gameObjectSafe.GetComponentsInChildrenSafe<Transform>(true);
            gameObjectSafe.GetComponentsInChildrenSafe<Transform>(true, transformList);
            gameObjectSafe.GetComponentsInParentSafe(type, true);
            gameObjectSafe.GetComponentsInParentSafe<Transform>(true);
            gameObjectSafe.GetComponentsInParentSafe<Transform>(true, transformList);
            gameObjectSafe.GetComponentsSafe<Transform>();
            gameObjectSafe.GetComponentsSafe<Transform>(transformList);
            gameObjectSafe.GetComponentsSafe(type);
            gameObjectSafe.GetComponentsSafe(type, componentList);
			Debug.Log("visit");
        }

        /// <summary>
        /// Repeats the same calls on transformSafe, so lookups are also made from a Component
        /// receiver.
        /// </summary>
        private void _TestComponent()
        {
			System.Type type = typeof(MonoBehaviourExtend);
			string typeName = this.GetType().FullName;
            List<Component> componentList = new List<Component>();
			List<Transform> transformList = new List<Transform>();

            transformSafe.GetComponentInChildrenSafe<Transform>();
            transformSafe.GetComponentInChildrenSafe(type);
            transformSafe.GetComponentInParentSafe<Transform>();
            transformSafe.GetComponentInParentSafe(type);
            transformSafe.GetComponentSafe<Transform>();
            transformSafe.GetComponentSafe(type);
            transformSafe.GetComponentSafe(typeName);
            transformSafe.GetComponentsInChildrenSafe(type, true);
            transformSafe.GetComponentsInChildrenSafe<Transform>(true);
            transformSafe.GetComponentsInChildrenSafe<Transform>(true, transformList);
            transformSafe.GetComponentsInParentSafe(type, true);
            transformSafe.GetComponentsInParentSafe<Transform>(true);
            transformSafe.GetComponentsInParentSafe<Transform>(true, transformList);
            transformSafe.GetComponentsSafe<Transform>();
            transformSafe.GetComponentsSafe<Transform>(transformList);
            transformSafe.GetComponentsSafe(type);
            transformSafe.GetComponentsSafe(type, componentList);
            Debug.Log("visit");
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// MonoBehaviour with the helpers the game's components share: placing objects under a parent
	/// while keeping their local placement, setting the layer of a whole object tree, adding a
	/// component only when it is missing, and showing, hiding and destroying objects that may
	/// already be gone (null is passed over instead of throwing).
	/// </summary>
	public class MonoBehaviourExtend : MonoBehaviour
	{
		//================================================================
		// null-safe access

		/// <summary>
		/// gameObject, or null once this component is destroyed.
		/// </summary>
		public GameObject gameObjectSafe
		{
			get { return this != null ? gameObject : null; }
		}

		/// <summary>
		/// transform, or null once this component is destroyed.
		/// </summary>
		public Transform transformSafe
		{
			get { return this != null ? transform : null; }
		}

		public Vector3 localPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return transform.localEulerAngles; }
			set { transform.localEulerAngles = value; }
		}

		/// <summary>
		/// The local position's x.
		/// </summary>
		public float x
		{
			get { return transform.localPosition.x; }
			set { SetLocalPositionX(value); }
		}

		/// <summary>
		/// The local position's y.
		/// </summary>
		public float y
		{
			get { return transform.localPosition.y; }
			set { SetLocalPositionY(value); }
		}

		/// <summary>
		/// The local position's z.
		/// </summary>
		public float z
		{
			get { return transform.localPosition.z; }
			set
			{
				var p = transform.localPosition;
				p.z = value;
				transform.localPosition = p;
			}
		}

		public void SetLocalPosition(Vector3 position)
		{
			transform.localPosition = position;
		}

		public void SetLocalPositionX(float x)
		{
			var p = transform.localPosition;
			p.x = x;
			transform.localPosition = p;
		}

		public void SetLocalPositionY(float y)
		{
			var p = transform.localPosition;
			p.y = y;
			transform.localPosition = p;
		}

		public void SetLocalEulerAnglesY(float y)
		{
			var e = transform.localEulerAngles;
			e.y = y;
			transform.localEulerAngles = e;
		}

		//================================================================
		// hierarchy

		/// <summary>
		/// Puts this object under parent and keeps its local position, rotation and scale as they
		/// were, so a prefab lands where it was laid out. A null parent moves it to the root.
		/// </summary>
		public void MoveParentWithLocalTransform(GameObject parent)
		{
			AddChildWithLocalTransform(gameObject, parent);
		}

		/// <summary>
		/// Puts child under this object, keeping child's local position, rotation and scale.
		/// </summary>
		public void AddChildWithLocalTransform(GameObject child)
		{
			AddChildWithLocalTransform(child, gameObject);
		}

		/// <summary>
		/// Puts child under parent (the root for a null parent), keeping child's local position,
		/// rotation and scale.
		/// </summary>
		public void AddChildWithLocalTransform(GameObject child, GameObject parent)
		{
			if (child == null)
			{
				return;
			}
			var t = child.transform;
			var pos = t.localPosition;
			var rot = t.localRotation;
			var scale = t.localScale;
			t.SetParent(parent != null ? parent.transform : null, false);
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
		}

		/// <summary>
		/// Puts child under this object at its origin: local position zero, no rotation, scale one,
		/// and this object's layer.
		/// </summary>
		public void AddChild(GameObject child)
		{
			if (child == null)
			{
				return;
			}
			var t = child.transform;
			t.SetParent(transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			SetLayer(child, gameObject.layer);
		}

		/// <summary>
		/// The nearest T on this object or above it.
		/// </summary>
		public T FindInParents<T>() where T : Component
		{
			return FindInParents<T>(gameObject);
		}

		/// <summary>
		/// The nearest T on go or above it, or null.
		/// </summary>
		public static T FindInParents<T>(GameObject go) where T : Component
		{
			for (var t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				var c = t.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the layer of this object and all its children.
		/// </summary>
		public void SetLayer(int layer)
		{
			SetLayer(gameObject, layer);
		}

		/// <summary>
		/// Sets the layer of go and all its children.
		/// </summary>
		public void SetLayer(GameObject go, int layer)
		{
			if (go == null)
			{
				return;
			}
			go.layer = layer;
			var t = go.transform;
			for (int i = 0; i < t.childCount; i++)
			{
				SetLayer(t.GetChild(i).gameObject, layer);
			}
		}

		//================================================================
		// components

		public T AddComponent<T>() where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		/// <summary>
		/// The T on this object, added first when there is none.
		/// </summary>
		public T WeakAddComponent<T>() where T : Component
		{
			return WeakAddComponent<T>(gameObject);
		}

		/// <summary>
		/// The T on go, added first when there is none.
		/// </summary>
		public static T WeakAddComponent<T>(GameObject go) where T : Component
		{
			if (go == null)
			{
				return null;
			}
			var c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		public static T WeakAddComponent<T>(Component component) where T : Component
		{
			return component != null ? WeakAddComponent<T>(component.gameObject) : null;
		}

		public T GetComponentSafe<T>() where T : Component { return gameObject.GetComponentSafe<T>(); }
		public T GetComponentInChildrenSafe<T>() where T : Component { return gameObject.GetComponentInChildrenSafe<T>(); }
		public T GetComponentInParentSafe<T>() where T : Component { return gameObject.GetComponentInParentSafe<T>(); }
		public T[] GetComponentsSafe<T>() where T : Component { return gameObject.GetComponentsSafe<T>(); }
		public void GetComponentsSafe<T>(List<T> results) where T : Component { gameObject.GetComponentsSafe<T>(results); }
		public T[] GetComponentsInChildrenSafe<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildrenSafe<T>(includeInactive); }
		public void GetComponentsInChildrenSafe<T>(bool includeInactive, List<T> results) where T : Component { gameObject.GetComponentsInChildrenSafe<T>(includeInactive, results); }
		public T[] GetComponentsInParentSafe<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInParentSafe<T>(includeInactive); }
		public void GetComponentsInParentSafe<T>(bool includeInactive, List<T> results) where T : Component { gameObject.GetComponentsInParentSafe<T>(includeInactive, results); }
		public Component GetComponentSafe(System.Type type) { return gameObject.GetComponentSafe(type); }
		public Component GetComponentSafe(string typeName) { return gameObject.GetComponentSafe(typeName); }
		public Component GetComponentInChildrenSafe(System.Type type) { return gameObject.GetComponentInChildrenSafe(type); }
		public Component GetComponentInParentSafe(System.Type type) { return gameObject.GetComponentInParentSafe(type); }
		public Component[] GetComponentsSafe(System.Type type) { return gameObject.GetComponentsSafe(type); }
		public void GetComponentsSafe(System.Type type, List<Component> results) { gameObject.GetComponentsSafe(type, results); }
		public Component[] GetComponentsInChildrenSafe(System.Type type, bool includeInactive) { return gameObject.GetComponentsInChildrenSafe(type, includeInactive); }
		public Component[] GetComponentsInParentSafe(System.Type type, bool includeInactive) { return gameObject.GetComponentsInParentSafe(type, includeInactive); }

		//================================================================
		// show, hide, destroy (null is passed over)

		public static void SetActiveGameObject(GameObject go, bool active)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}

		public static void SetActiveGameObjectByComponent(Component component, bool active)
		{
			if (component != null)
			{
				component.gameObject.SetActive(active);
			}
		}

		public static bool IsActiveSelfAndExist(GameObject go)
		{
			return go != null && go.activeSelf;
		}

		/// <summary>
		/// Destroys the object (a component alone, not its game object) and clears the reference.
		/// </summary>
		public static void DestroyAndReleaseReference<T>(ref T obj) where T : Object
		{
			if (obj != null)
			{
				Destroy(obj);
			}
			obj = null;
		}

		public static void DestroyImmediateAndReleaseReference<T>(ref T obj) where T : Object
		{
			if (obj != null)
			{
				DestroyImmediate(obj);
			}
			obj = null;
		}

		/// <summary>
		/// Destroys the game object the component is on.
		/// </summary>
		public static void DestroyGameObjectByComponent(Component component)
		{
			if (component != null)
			{
				Destroy(component.gameObject);
			}
		}

		/// <summary>
		/// Destroys the game object the component is on and clears the reference.
		/// </summary>
		public static void DestroyGameObjectByComponent<T>(ref T component) where T : Component
		{
			DestroyGameObjectByComponent(component);
			component = null;
		}
	}
}

using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// MonoBehaviourExtend's component helpers as extension methods, for objects of any type.
	/// </summary>
	public static class MonoBehaviourExtendExtension
	{
		public static T WeakAddComponent<T>(this GameObject go) where T : Component
		{
			return MonoBehaviourExtend.WeakAddComponent<T>(go);
		}

		public static T WeakAddComponent<T>(this Component component) where T : Component
		{
			return MonoBehaviourExtend.WeakAddComponent<T>(component);
		}

		public static void DestroyGameObjectByComponent(this Component component)
		{
			MonoBehaviourExtend.DestroyGameObjectByComponent(component);
		}
	}
}

using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// MonoBehaviour with the helpers the game's components share: moving under a parent while
	/// keeping the local placement, and setting the layer of a whole object tree.
	/// </summary>
	public class MonoBehaviourExtend : MonoBehaviour
	{
		/// <summary>
		/// Puts this object under parent and keeps its local position, rotation and scale as they
		/// were, so a prefab lands where it was laid out. A null parent moves it to the root.
		/// </summary>
		public void MoveParentWithLocalTransform(GameObject parent)
		{
			var t = transform;
			var pos = t.localPosition;
			var rot = t.localRotation;
			var scale = t.localScale;
			t.SetParent(parent != null ? parent.transform : null, false);
			t.localPosition = pos;
			t.localRotation = rot;
			t.localScale = scale;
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
	}
}

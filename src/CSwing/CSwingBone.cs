using UnityEngine;

namespace CSwing
{
	/// <summary>
	/// C-Swing bone: a transform of a character that takes part in the swing simulation. Sizes
	/// are set in millimetres (METER_SCALE turns them into metres) and follow the bone's scale.
	/// Initialize registers the bone with the CSwingManager under a group; UnRegister removes it.
	/// </summary>
	public abstract class CSwingBone : MonoBehaviour
	{
		public const float METER_SCALE = 0.001f;

		[System.NonSerialized]
		public CSwingCollisionType collisionType;

		[System.NonSerialized]
		public float radius;

		[System.NonSerialized]
		public Vector3 startPoint;

		[System.NonSerialized]
		public Vector3 endPoint;

		/// <summary>
		/// The bone's world scale (x), set by UpdateScale.
		/// </summary>
		[System.NonSerialized]
		public float scale = 1.0f;

		protected CSwingManager manager;

		public abstract void Initialize(int groupID);

		public abstract void UpdateCollider();

		protected void UpdateScale()
		{
			scale = transform.lossyScale.x;
		}

		public void UnRegister()
		{
			if (manager != null)
			{
				manager.UnRegisterBone(this);
			}
		}
	}
}

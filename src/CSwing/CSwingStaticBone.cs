using UnityEngine;

namespace CSwing
{
	/// <summary>
	/// C-Swing static collision bone.
	/// </summary>
	public class CSwingStaticBone : CSwingBone
    {

		/// <summary>
		/// Initialize casts this to CSwingCollisionType by its integer value, so reordering these
		/// members changes the mapped type.
		/// </summary>
		public enum StaticCollisionType {
			SPHERE,
			CAPSULE,
			LINE,
		}

		/// <summary>
		/// These values are used directly as Vector3 component indices.
		/// </summary>
		public enum AxisType
		{
			X_AXIS = 0,
			Y_AXIS = 1,
			Z_AXIS = 2,
		}

		public StaticCollisionType type;

		/// <summary>
		/// X-Offset int.
		/// </summary>
		public int offsetX;

		/// <summary>
		/// Y-Offset int.
		/// </summary>
		public int offsetY;

		/// <summary>
		/// Z-Offset int.
		/// </summary>
		public int offsetZ;

		/// <summary>
		/// Offset.
		/// </summary>
		[System.NonSerialized]
		public Vector3 offset;

		/// <summary>
		/// Radius int.
		/// </summary>
		public int radiusInt;

		/// <summary>
		/// Height. Capsule only.
		/// </summary>
		public int height;

		/// <summary>
		/// axis.
		/// </summary>
		public AxisType axis;

		public float collisionHeight {
			get {
				return height * METER_SCALE;
			}
		}

		/// <summary>
		/// Initialize the specified groupID.
		/// </summary>
		/// <param name="groupID">Group ID.</param>
		public override void Initialize(int groupID)
		{
			// Instance creates a manager if none exists. Collider values are computed before the
			// bone is handed to the manager.
			manager = CSwingManager.Instance;
			collisionType = (CSwingCollisionType)type;
			UpdateCollider ();
			UnRegister ();
			manager.RegisterStaticBone (this, groupID);
		}

		/// <summary>
		/// Initializes as whole static.
		/// </summary>
		public void InitializeAsWholeStatic() {
			manager = CSwingManager.Instance;
			collisionType = (CSwingCollisionType)type;
			UpdateCollider();
			UnRegister();
			manager.RegisterWholeStaticBone(this);
		}

		/// <summary>
		/// Updates the collider.
		/// </summary>
		public override void UpdateCollider()
		{
			UpdateScale();
			// Integer sizes are converted by METER_SCALE, then multiplied by the bone's scale.
			radius = radiusInt * METER_SCALE * scale;

			switch (type) {
			case StaticCollisionType.SPHERE:
				offset = new Vector3 (offsetX, offsetY, offsetZ) * (METER_SCALE * scale);
				break;
			case StaticCollisionType.CAPSULE:
				offset = new Vector3 (offsetX, offsetY, offsetZ) * (METER_SCALE * scale);
				// Ends are pulled in by the radius so the rounded caps reach half the height. For
				// example, a scaled height of 0.2 with radius 0.05 gives ends at ±0.05 and caps
				// reaching ±0.1 along the axis.
				float heightOffset = collisionHeight * 0.5f * scale - radius;
				Vector3 axisOffset = Vector3.zero;
				axisOffset[(int)axis] = heightOffset;
				startPoint = axisOffset * -1.0f;
				endPoint = axisOffset;
				break;
			// LINE uses world positions and requires a parent transform. offset is not updated for
			// this type.
			case StaticCollisionType.LINE:
				startPoint = transform.position;
				endPoint = transform.parent.position;
				break;
			}
		}
	}
}

/*
 * Keeps collider data for a bone that follows its transform instead of being simulated.
 * UpdateCollider places the capsule or sphere from the bone's world pose. UpdateStatic then sets
 * the work position to that collider's centre and refreshes the fast-hit collider.
 * InitializeStaticBone runs this once.
 */
using UnityEngine;

namespace CSwing {
public class CSwingWorkStaticBone : CSwingWorkBone {
	public CSwingStaticBone staticBone;
		public Transform parentTransform;

		public CSwingWorkStaticBone( CSwingStaticBone targetBone ) :base(targetBone)
		{
			staticBone = targetBone;
			// The parent is captured only once here, so a later reparent does not change the LINE
			// end point.
			parentTransform = targetBone.transform.parent;
		}
	public void InitializeStaticBone() {
			UpdateStatic();
	}

	public override void UpdateCollider()
	{
			if (bone == null)
			{
				return;
			}
			base.UpdateCollider();

		// Bone kinematic revise.
		rotation = transform.rotation;
		Vector3 startPos = transform.position;

			Vector3 cOffset = Vector3.zero;
			// The offset is applied along the bone's rotated axes, which gives the same result as
			// rotation * offset.
			if (collisionType == CSwingCollisionType.CAPSULE ||
				collisionType == CSwingCollisionType.AUTO)
			{
				cOffset += rotation * Vector3.right * staticBone.offset.x;
				cOffset += rotation * Vector3.up * staticBone.offset.y;
				cOffset += rotation * Vector3.forward * staticBone.offset.z;
			}

			switch (collisionType)
			{
			case CSwingCollisionType.LINE:

				capsuleCollider.startPosition = startPos;

				// A LINE runs from this bone to its parent. With no parent, it collapses to a
				// single point.
				if ( parentTransform != null)
				{
					capsuleCollider.endPosition = parentTransform.position;
				}
				else
				{
					capsuleCollider.endPosition = capsuleCollider.startPosition;
				}
				break;
			case CSwingCollisionType.CAPSULE:
				// The start and end points are local to the bone, so they are rotated into world
				// space and added to the offset origin.
				capsuleCollider.startPosition = startPos + cOffset + rotation * bone.startPoint;
				capsuleCollider.endPosition = startPos + cOffset + rotation * bone.endPoint;
				break;

			case CSwingCollisionType.SPHERE:
				sphereCollider.position = startPos + cOffset;
				break;
			}
	}


	public void UpdateStatic(){
			UpdateCollider ();

			switch (collisionType)
			{
			case CSwingCollisionType.CAPSULE:
			case CSwingCollisionType.LINE:
				// The position is the collider's midpoint. For example, a start of (0,0,0) and an
				// end of (0,2,0) give (0,1,0).
				position = Vector3.Lerp(capsuleCollider.startPosition, capsuleCollider.endPosition, 0.5f);
				break;

			case CSwingCollisionType.SPHERE:
				position = sphereCollider.position;
				break;
			}

			UpdateFastHitCollider();
		}
}
}

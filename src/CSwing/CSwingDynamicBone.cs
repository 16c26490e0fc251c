using System.Collections.Generic;
using UnityEngine;

namespace CSwing
{
	/// <summary>
	/// C-Swing dynamic bone: swings toward its rest direction with a spring (stiffnessForce),
	/// damped by dragForce and pulled down by mass. Bones are solved by ascending order; limits
	/// (in the manager's 0-90 scale) bound how far it swings in, out and to the side. chainList
	/// links it to neighbouring bones so they collide as one cloth.
	/// </summary>
	public class CSwingDynamicBone : CSwingBone
	{
		public int order;

		public float stiffnessForce = 0.01f;

		public float dragForce = 0.4f;

		public float mass = 1.0f;

		public bool useLimit;

		public int limitIn;

		public int limitOut;

		public int limitSide;

		public CSwingCollisionType type = CSwingCollisionType.LINE;

		/// <summary>
		/// Radius in millimetres.
		/// </summary>
		public int radiusInt;

		public List<CSwingChain> chainList = new List<CSwingChain>();

		private bool _hasInitializedValue;
		private Vector3 _childStartLocalPosition;
		private Quaternion _startLocalRotation;

		public override void Initialize(int groupID)
		{
			manager = CSwingManager.Instance;
			UpdateCollider();
			UnRegister();
			Register(groupID);
		}

		protected virtual void Register(int groupID)
		{
			manager.RegisterDynamicBone(this, groupID);
		}

		public override void UpdateCollider()
		{
			UpdateScale();
			collisionType = type;
			radius = radiusInt * METER_SCALE * scale;
		}

		/// <summary>
		/// The rest pose, taken the first time it is asked for, so a bone set up again later (e.g.
		/// mid-animation) keeps swinging around the same rest direction.
		/// </summary>
		public void GetInitializedValue(Transform child, out Vector3 childStartLocalPosition, out Vector3 boneAxis, out Quaternion startLocalRotation)
		{
			if (!_hasInitializedValue)
			{
				_childStartLocalPosition = child.localPosition;
				_startLocalRotation = transform.localRotation;
				_hasInitializedValue = true;
			}
			childStartLocalPosition = _childStartLocalPosition;
			boneAxis = _childStartLocalPosition.normalized;
			startLocalRotation = _startLocalRotation;
		}
	}
}

/*
 * Exposes Pose3D's protected setters; SetRightHanded mirrors Z on both sides to convert a
 * right-handed matrix before storing it.
 */
using UnityEngine;

public class MutablePose3D : Pose3D
{
	public MutablePose3D() : base() { }

	public void Set( Vector3 position, Quaternion orientation )
	{
		base.Set( position, orientation );
	}

	public void Set( Matrix4x4 matrix )
	{
		base.Set( matrix );
	}

	public void SetRightHanded( Matrix4x4 matrix )
	{
		Set( flipZ * matrix * flipZ );
	}
}

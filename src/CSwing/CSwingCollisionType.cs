namespace CSwing
{
	/// <summary>
	/// Shape a bone collides with. The first three have the numbers of
	/// CSwingStaticBone.StaticCollisionType, which is cast to this.
	/// </summary>
	public enum CSwingCollisionType
	{
		SPHERE,
		CAPSULE,
		LINE,
		AUTO,
	}
}

namespace CSwing
{
	/// <summary>
	/// C-Swing breast bone: a dynamic bone solved after all ordered groups, with no collision,
	/// chain, gravity or wind.
	/// </summary>
	public class CSwingBreastBone : CSwingDynamicBone
	{
		protected override void Register(int groupID)
		{
			manager.RegisterBreastBone(this, groupID);
		}
	}
}

/*
 * Pairs one friend's data with its list index; SetModules creates these and real cells read them
 * when refilled.
 */
using Network;
using TalsaRa;

namespace Home.Friend
{
	public class FriendListVirtualCellBase : ListVirtualCellBase
	{
		#region プロパティ

		public IFriendInfo friendInfo;

		#endregion

		public FriendListVirtualCellBase(int i, IFriendInfo followInfo)
		{
			this.Index = i;
			this.friendInfo = followInfo;
		}
	}
}

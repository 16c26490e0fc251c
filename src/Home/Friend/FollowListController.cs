/*
 * Supplies the follow tab's layout margins, pool size of six rows, detail-bar texts and empty-list
 * rule to the shared friend list controller, which does all building, scrolling and animation.
 */
namespace Home.Friend
{
	public class FollowListController : FriendListBaseController
	{
		#region プロパティ

		protected override int listTopMargin
		{
			get
			{
				return 210;
			}
		}

		protected override int listBottomMargin
		{
			get
			{
				return 340;
			}
		}

	    protected override int cellCount
	    {
	        get { return 6; }
	    }

	    protected override string DetailBarTitleLocalize
	    {
	        get { return Localize.Get("friend.follow.detail.message"); }
	    }

	    protected override string DetailBarTitleValue
	    {
	        // Reads _friendList.Count, so UpdateFriendListInfo must have stored a list first; the
	        // limit comes from the last UpdateLimitCount call, 0 until then.
	        get { return Localize.Get("friend.follow.detail.value", _friendList.Count, _limitCount); }
	    }
		#endregion

		#region IFriendListController

		public override void CheckAndShowNoFriendsMessage()
		{
		    // A null list and an empty list both count as having no one to show.
		    ActiveNoFriendMessage(_friendList == null || _friendList.Count <= 0);
		}

		#endregion
	}
}

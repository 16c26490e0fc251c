/*
 * Supplies the follower tab's margins, pool size of six rows, detail-bar texts and empty-list rule
 * to the shared friend list controller; it differs from the follow tab only in its localization
 * keys.
 */
namespace Home.Friend
{
	public class FollowerListController : FriendListBaseController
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
            get { return Localize.Get("friend.follower.detail.message"); }
        }

        protected override string DetailBarTitleValue
        {
            // Needs a list stored through UpdateFriendListInfo before it is read, since it takes
            // _friendList.Count directly; the limit is whatever UpdateLimitCount last set.
            get { return Localize.Get("friend.follower.detail.value", _friendList.Count, _limitCount); }
        }
        #endregion

        #region IFriendListController

        public override void CheckAndShowNoFriendsMessage()
        {
            // Both a null list and a zero count switch the empty message on.
            ActiveNoFriendMessage(_friendList == null || _friendList.Count <= 0);
        }

		#endregion
	}
}

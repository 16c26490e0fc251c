/*
 * List controller for friend search results, with fixed margins and a single cell. Its detail
 * title shows the list count, and it never shows a "no friends" message.
 */
using Network;

namespace Home.Friend
{
    public class SearchResultListController : FriendListBaseController
    {
        protected override int listTopMargin => 180;
        protected override int listBottomMargin => 250;

        protected override int cellCount => 1;

        protected override string DetailBarTitleLocalize => Localize.Get("friend.id_search_result.detail.message");
        /// <summary>
        /// The list count is passed as the localization argument, so the title reflects how many
        /// results are shown.
        /// </summary>
        protected override string DetailBarTitleValue => Localize.Get("friend.id_search_result.detail.value", _friendList.Count);

        /// <summary>
        /// Left empty, so an empty search result never shows the no-friends message.
        /// </summary>
        public override void CheckAndShowNoFriendsMessage()
        {
        }
    }
}

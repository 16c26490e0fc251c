/*
 * Tab button that, when clicked, reports its configured list type to every handler registered on
 * it.
 */
using UnityEngine;

namespace Home.Friend
{
    public class FriendStatusBarController : DalnomexButtonBase
    {
        [SerializeField] private FriendTopContainer.FriendControllerType _friendListType;

        protected override bool isPressChangeColor
        {
            get { return false; }
        }

        public delegate void ClickEventHandler(FriendTopContainer.FriendControllerType friendListType);
        public ClickEventHandler _clickEventHandler;

        protected override void OnClickPreTask()
        {
            if(_clickEventHandler != null)
            {
                // Only the type set in the inspector is passed, so both tabs can share one
                // handler.
                _clickEventHandler(_friendListType);
            }
        }

        public void RegisterClickHanddler(ClickEventHandler handler)
        {
            // Adds to the multicast delegate, so registering the same handler twice calls it
            // twice.
            _clickEventHandler += handler;
        }
    }
}

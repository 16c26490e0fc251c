/*
 * Styles the follow and follower tabs as a pair and wires both tab buttons to one click handler.
 * The selected tab gets the active sprite, depth 3 over the other's 1, and anchor offsets of 0 at
 * the top and -41 at the bottom. The other tab gets -4 and -37, so it starts 4 lower and ends 4
 * higher: 8 shorter and drawn behind. The whole bar and the ID search button can also be moved to
 * given world positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Home.Friend
{
    public class FriendTabBar : ContentsBase
    {
        #region variables
        private const int DEPTH_ACTIVE = 3;
        private const int DEPTH_INACTIVE = 1;

        private const int TOP_MARGIN_ACTIVE = 0;
        private const int TOP_MARGIN_INACTIVE = -4;

        private const int BOTTOM_MARGIN_ACTIVE = -41;
        private const int BOTTOM_MARGIN_INACTIVE = -37;

        private const string ACTIVE_BUTTON_IMG   = "btn_sub_tab_active_outer";
        private const string INACTIVE_BUTTON_IMG = "btn_sub_tab_inactive_outer";

        [SerializeField]
        private UISprite           followButtonSprite;
        [SerializeField]
        private FriendStatusBarController followBarButton;

        [SerializeField]
        private UISprite followerButtonSprite;
        [SerializeField]
        private FriendStatusBarController followerBarbutton;

        [SerializeField]
        private UISprite IDSearchButtonSprite;
        #endregion

        #region Event

        public void RegistButtonsEvent(FriendStatusBarController.ClickEventHandler handler)
        {
            // Only the follow and follower tabs get the handler; the ID search sprite has no
            // controller here.
            List<FriendStatusBarController> buttonList = new List<FriendStatusBarController>() { followBarButton, followerBarbutton };
            foreach (FriendStatusBarController item in buttonList)
            {
                item.RegisterClickHanddler(handler);
            }
        }

        #endregion

        #region メソッド
        public void UpdateFriendControllerType(FriendTopContainer.FriendControllerType nextControllerType)
        {
            ToggleEnableButton(nextControllerType);
        }

        private void ToggleEnableButton(FriendTopContainer.FriendControllerType nextControllerTyp)
        {
            // Any type other than Follow selects the follower tab.
            if (nextControllerTyp == FriendTopContainer.FriendControllerType.Follow)
            {
                followButtonSprite.spriteName = ACTIVE_BUTTON_IMG;
                followButtonSprite.depth = DEPTH_ACTIVE;
                followButtonSprite.topAnchor.absolute = TOP_MARGIN_ACTIVE;
                followButtonSprite.bottomAnchor.absolute = BOTTOM_MARGIN_ACTIVE;

                followerButtonSprite.spriteName = INACTIVE_BUTTON_IMG;
                followerButtonSprite.depth = DEPTH_INACTIVE;
                followerButtonSprite.topAnchor.absolute = TOP_MARGIN_INACTIVE;
                followerButtonSprite.bottomAnchor.absolute = BOTTOM_MARGIN_INACTIVE;
            }
            else
            {
                followButtonSprite.spriteName = INACTIVE_BUTTON_IMG;
                followButtonSprite.depth = DEPTH_INACTIVE;
                followButtonSprite.topAnchor.absolute = TOP_MARGIN_INACTIVE;
                followButtonSprite.bottomAnchor.absolute = BOTTOM_MARGIN_INACTIVE;

                followerButtonSprite.spriteName = ACTIVE_BUTTON_IMG;
                followerButtonSprite.depth = DEPTH_ACTIVE;
                followerButtonSprite.topAnchor.absolute = TOP_MARGIN_ACTIVE;
                followerButtonSprite.bottomAnchor.absolute = BOTTOM_MARGIN_ACTIVE;
            }
        }

        public void AdjustCenterButtonPosition(Vector2 pos)
        {
            UIWidget uiWidget = this.GetComponent<UIWidget>();
            // The Vector2 converts to a Vector3 with z of 0.
            uiWidget.transform.position = pos;
        }

        public void AdjustRightButtonPosition(Vector2 pos)
        {
            UIWidget uiWidget = this.IDSearchButtonSprite.GetComponent<UIWidget>();
            // As above, the z coordinate becomes 0.
            uiWidget.transform.position = pos;
        }
        #endregion
    }
}

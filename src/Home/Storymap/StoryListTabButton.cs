/*
 * A tab button that changes its sprite, draw depth and bottom anchor margin depending on whether
 * it is the current tab, and disables itself while current.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Storymap
{
    public class StoryListTabButton : DalnomexButtonBase
    {
        /// <summary>
        /// Active depth 3 draws the current tab above inactive tabs at depth 1.
        /// </summary>
        private const int DEPTH_ACTIVE = 3;
        private const int DEPTH_INACTIVE = 1;
        /// <summary>
        /// The active tab's bottom margin is 4 units lower than the inactive −60, making it
        /// slightly taller.
        /// </summary>
        private const float BOTTOM_MARGIN_ACTIVE = -64f;
        private const float TOP_MARGIN_ACTIVE = 0f;
        private const float BOTTOM_MARGIN_INACTIVE = -60f;
        private const float TOP_MARGIN_INACTIVE = 0f;


        public GameEnum.StoryType storyType;
        private UISprite _baseImg;

        /// <summary>
        /// SetActive relies on this lookup, so it must not be called before Awake.
        /// </summary>
        protected override void OnAwake()
        {
            _baseImg = GetComponent<UISprite>();
        }

        public void SetActive(bool isActive)
        {
            if(isActive)
            {
                _baseImg.spriteName = "btn_sub_tab_active_outer";
                _baseImg.depth = DEPTH_ACTIVE;
                _baseImg.bottomAnchor.Set(1.0f, BOTTOM_MARGIN_ACTIVE);
                _baseImg.topAnchor.Set(1.0f, TOP_MARGIN_ACTIVE);
                // The current tab's button is switched off with Disable; inactive tabs are
                // re-enabled below.
                Disable();
            }
            else
            {
                _baseImg.spriteName = "btn_sub_tab_inactive_outer";
                _baseImg.depth = DEPTH_INACTIVE;
                _baseImg.bottomAnchor.Set(1.0f, BOTTOM_MARGIN_INACTIVE);
                _baseImg.topAnchor.Set(1.0f, TOP_MARGIN_INACTIVE);
                Enabled();
            }

            // Re-applies the anchors changed above so the new margins take effect.
            _baseImg.ResetAndUpdateAnchors();
        }
    }
}

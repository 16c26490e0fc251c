/*
 * Drives the title banner of the home screen. It maps display states to localization keys, decides
 * on a state change which title to show, and shows or hides the banner with a fade. A caller asks
 * ReserveChangeTitle for the localized text of the new state and passes it to ChangeTitle; a null
 * result shows nothing. DisableTitle, which both paths use, kills any running fade and places the
 * banner at a y offset that depends on whether the current display has a header. DisableTitle
 * reads the scene manager found in Start, so Start must have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static DalnomexCommonAnimation;
using Network;

namespace Home
{
    public class DisplayTitleController : TalsaRa.MonoBehaviourExtend, IHomeCommonUIBase
    {
        [SerializeField]
        private UIWidget rootWidget;
        [SerializeField]
        private UISprite baseSprite;
        [SerializeField]
        private UILabel titleText;

        /// <summary>
        /// The running fade-in, killed by DisableTitle before the banner is repositioned.
        /// </summary>
        private Tween _tween;

        private static readonly float ENABLE_TITLE_HEIGHT = 0.0f;
        /// <summary>
        /// Banner y offset used when the current display has no header, or when the manager returns
        /// no display for the state.
        /// </summary>
        private static readonly float DISABLE_TITLE_HEIGHT = 61.0f;

        private HomeSceneManager _manager;

        /// <summary>
        /// States missing from the map have no title, and TUTORIAL maps to an empty key. Several
        /// states share a key, such as MISSION and MISSION_EVENT, or QUEST_TOP and EVENT_SETTING.
        /// </summary>
        public static readonly Dictionary<HomeSceneManager.DisplayState, string> DISPLAY_TITLE = new Dictionary<HomeSceneManager.DisplayState, string> {
            { HomeSceneManager.DisplayState.MY_PAGE, "ui.header_title.mypage" },
            { HomeSceneManager.DisplayState.ARENA, "ui.header_title.arena_top" },
            { HomeSceneManager.DisplayState.ARENA_REWARD, "ui.header_title.arena_reward" },
            { HomeSceneManager.DisplayState.ARENA_RIVAL, "ui.header_title.arena_rival" },
            { HomeSceneManager.DisplayState.CARD_TOP, "ui.header_title.card_top" },
            { HomeSceneManager.DisplayState.CARD_LIST, "ui.header_title.card_list" },
            { HomeSceneManager.DisplayState.CARD_ARCHIVE, "ui.header_title.card_archive" },
            { HomeSceneManager.DisplayState.CARD_SELL, "ui.header_title.card_sell" },
            { HomeSceneManager.DisplayState.CARD_DECK, "ui.header_title.card_deck" },
            { HomeSceneManager.DisplayState.CARD_ENHANCE, "ui.header_title.card_enhance" },
            { HomeSceneManager.DisplayState.CARD_LIMITBREAK, "ui.header_title.card_limitbreak" },
            { HomeSceneManager.DisplayState.EXCHANGE_TOP, "ui.header_title.exchange" },
            { HomeSceneManager.DisplayState.FAVORITE, "ui.header_title.favorite" },
            { HomeSceneManager.DisplayState.FRIEND_TOP, "ui.header_title.friend" },
            { HomeSceneManager.DisplayState.FRIEND_SEARCH_RESULT, "ui.header_title.friend_search_result" },
            { HomeSceneManager.DisplayState.ITEM_CATALOG, "ui.header_title.item_catalog" },
            { HomeSceneManager.DisplayState.GIFT_BOX, "ui.header_title.gift_box" },
            { HomeSceneManager.DisplayState.CHARACTER_LIST, "ui.header_title.character" },
            { HomeSceneManager.DisplayState.STORY_MAP, "ui.header_title.story_map" },
            { HomeSceneManager.DisplayState.PLAYBACK, "ui.header_title.playback" },
            { HomeSceneManager.DisplayState.PLAYBACK_MAIN, "ui.header_title.playback_main" },
            { HomeSceneManager.DisplayState.PLAYBACK_EVENT, "ui.header_title.playback_event" },
            { HomeSceneManager.DisplayState.GACHA, "ui.header_title.gacha" },
            { HomeSceneManager.DisplayState.GACHA_ARENA, "ui.header_title.gacha_arena" },
            { HomeSceneManager.DisplayState.MISSION, "ui.header_title.mission" },
            { HomeSceneManager.DisplayState.MISSION_EVENT, "ui.header_title.mission" },
            { HomeSceneManager.DisplayState.ABILITY_TOP, "ui.header_title.ability_top" },
            { HomeSceneManager.DisplayState.ABILITY_ARCHIVE, "ui.header_title.ability_list" },
            { HomeSceneManager.DisplayState.ABILITY_ENHANCE, "ui.header_title.ability_enhance" },
            { HomeSceneManager.DisplayState.ABILITY_SETUP, "ui.header_title.ability_setup" },
            { HomeSceneManager.DisplayState.CHARACTER_DETAIL, "ui.header_title.character_dressing" },
            { HomeSceneManager.DisplayState.INVITATION, "ui.header_title.invitation" },
            { HomeSceneManager.DisplayState.TUTORIAL, string.Empty },
            { HomeSceneManager.DisplayState.MIGRATION, "ui.header_title.migration" },
            { HomeSceneManager.DisplayState.TRAINING_TOP, "ui.header_title.training" },
            { HomeSceneManager.DisplayState.MY_PROFILE, "ui.header_title.my_profile" },
            { HomeSceneManager.DisplayState.OTHER_PROFILE, "ui.header_title.other_profile" },
            { HomeSceneManager.DisplayState.OPTION, "ui.header_title.option" },
            { HomeSceneManager.DisplayState.SHOP, "ui.header_title.shop" },
            { HomeSceneManager.DisplayState.QUEST_TOP, "ui.header_title.quest_area" },
            { HomeSceneManager.DisplayState.GACHA_BOX, "ui.header_title.gacha_box" },
            { HomeSceneManager.DisplayState.END_CONTENT_TOP, "ui.header_title.ec_top" }, 
            { HomeSceneManager.DisplayState.END_CONTENT_MAP, "ui.header_title.ec_map" },
            {HomeSceneManager.DisplayState.END_CONTENT_STORY_MAP, "ui.header_title.endcontent_story_map"},
            
            { HomeSceneManager.DisplayState.EVENT_SETTING, "ui.header_title.quest_area" },
            { HomeSceneManager.DisplayState.VR_KARAOKE_SELECT, "ui.header_title.vr_karaoke_select" }
            
            ,
            
            { HomeSceneManager.DisplayState.ABILITY_RESET, "ui.header_title.ability_reset" },
            
            { HomeSceneManager.DisplayState.SERIAL_CODE, "ui.header_title.serial_code" }
        };

        public int height
        {
            // Screen height plus the bottom anchor offset, truncated to int; a 1334 screen with an
            // offset of -120 gives 1214.
            get { return (int)(TalsaRa.ScreenManager.ScreenSize.y + baseSprite.bottomAnchor.absolute); }
        }

        public float alpha
        {
            get { return rootWidget.alpha; }
            set { rootWidget.alpha = value; }
        }

        void Start()
        {
            _manager = GetComponentInParent<HomeSceneManager>();
            // Needs _manager to be set first, because DisableTitle reads the current state from
            // it.
            DisableTitle();
        }

        public void ResetPosition()
        {
            rootWidget.transform.localPosition = Vector3.zero;
        }

        private float GetYPosition(HomeSceneManager.DisplayState state)
        {
            HomeDisplayBase display = _manager.GetDisplay(state);
            if (display != null && display.IsEnableHeader())
            {
                return ENABLE_TITLE_HEIGHT;
            }
            return DISABLE_TITLE_HEIGHT;
        }

        public string ReserveChangeTitle(HomeSceneManager.DisplayState from, HomeSceneManager.DisplayState to, HomeDisplayBase toDisp = null)
        {


            string fromTitle = null;
            string toTitle = null;

            DISPLAY_TITLE.TryGetValue(from, out fromTitle);
            DISPLAY_TITLE.TryGetValue(to, out toTitle);

            // Only a pair whose titles are both missing or both empty returns without touching the
            // banner. A missing from-title with an empty to-title compares null to empty, so it
            // falls through and hides the banner.
            if (fromTitle == toTitle && string.IsNullOrEmpty(fromTitle))
            {
                return null;
            }

            // An unmapped state, or one with an empty key such as TUTORIAL, hides the banner at
            // once. When both titles are the same non-empty key, the text is still returned and
            // the banner is shown again.
            if (string.IsNullOrEmpty(toTitle))
            {
                DisableTitle();
                return null;
            }
            return Localize.Get(toTitle);
        }

        public void ChangeTitle(string title, bool doTween = true)
        {
            // An empty title leaves the banner as it is.
            if (string.IsNullOrEmpty(title))
            {
                return;
            }

            // Resets the tween, position and visibility first, so the new text always starts from
            // the hidden layout.
            DisableTitle();
            titleText.text = title;
            // Alpha starts at 0 so that FadeIn has something to fade from. Without the tween,
            // alpha is set back to 1 below.
            rootWidget.alpha = 0.0f;
            rootWidget.gameObject.SetActive(true);

            if (doTween)
            {
                // The tween is kept in _tween so that a later DisableTitle can stop it.
                _tween = CommonTransition.FadeIn(rootWidget);
                _tween.Play();
            }
            else
            {
                // Without a tween, alpha is restored and only x is zeroed. The y set by DisableTitle is kept.
                rootWidget.alpha = 1.0f;
                rootWidget.transform.localPosition = new Vector3(0, rootWidget.transform.localPosition.y, rootWidget.transform.localPosition.z);
            }
        }

        public void DisableTitle()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            // The y offset follows the manager's current state at the time of the call, and x and
            // z go to zero.
            rootWidget.transform.localPosition = new Vector3(0, GetYPosition(_manager.currentState), 0);
            rootWidget.gameObject.SetActive(false);
            // Alpha is left at 1 for the next show; ChangeTitle lowers it to 0 again before
            // fading.
            rootWidget.alpha = 1.0f;
        }
    }
}

/*
 * Runs the home screen footer. It sorts display states into menu categories and, when the display
 * changes, moves the highlight from the old category's button to the new one. A state's category
 * is the first list in a fixed order that contains it, or NONE when no list does. The button map
 * is built in Start, so OnChangeDisplay and SetEnableCollider depend on Start having run. The
 * footer can also be shifted vertically, faded through alpha, and can show a notice on the
 * character button when a character has a new story.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static DalnomexCommonAnimation;

namespace Home
{
    public class FooterController : TalsaRa.MonoBehaviourExtend, IHomeCommonUIBase
    {
        public enum FooterMenuCategory
        {
            HOME = 0,
            QUEST = 1,
            CARD = 2,
            ARENA = 3,
            CHARACTER = 4,
            GACHA = 5,
            /// <summary>
            /// Category for states that belong to no list; it has no button in the map.
            /// </summary>
            NONE = 99,
        }

        [SerializeField]
        private UISprite menuBase;

        [SerializeField]
        private FooterMenuButton homeButton;

        [SerializeField]
        private FooterMenuButton questButton;

        [SerializeField]
        private FooterMenuButton cardButton;

        [SerializeField]
        private FooterMenuButton arenaButton;

        [SerializeField]
        private FooterMenuButton characterButton;

        [SerializeField]
        private FooterMenuButton gachaButton;

        [SerializeField]
        private UIWidget rootWidget;

        /// <summary>
        /// Built in Start from the six serialized buttons; NONE never has an entry.
        /// </summary>
        private Dictionary<FooterMenuCategory, FooterMenuButton> buttons;

        #region 表示状態に対応したフッターカテゴリーのマップ
        private readonly List<HomeSceneManager.DisplayState> HOME_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.MY_PAGE
        };

        private readonly List<HomeSceneManager.DisplayState> QUEST_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.QUEST_TOP,
            HomeSceneManager.DisplayState.QUEST_SELECT,
        };

        /// <summary>
        /// Card and ability screens both light the CARD button.
        /// </summary>
        private readonly List<HomeSceneManager.DisplayState> PIRTY_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.CARD_TOP,
            HomeSceneManager.DisplayState.CARD_LIST,
            HomeSceneManager.DisplayState.CARD_ARCHIVE,
            HomeSceneManager.DisplayState.CARD_DECK,
            HomeSceneManager.DisplayState.CARD_DETAIL,
            HomeSceneManager.DisplayState.CARD_ENHANCE,
            HomeSceneManager.DisplayState.CARD_LIMITBREAK,
            HomeSceneManager.DisplayState.ABILITY_TOP,
            HomeSceneManager.DisplayState.ABILITY_SETUP,
            HomeSceneManager.DisplayState.ABILITY_ENHANCE,
            HomeSceneManager.DisplayState.ABILITY_ARCHIVE,
        };

        private readonly List<HomeSceneManager.DisplayState> ARENA_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.ARENA,
            HomeSceneManager.DisplayState.ARENA_REWARD,
            HomeSceneManager.DisplayState.ARENA_RIVAL,
            HomeSceneManager.DisplayState.ARENA_CONFIRM,
            HomeSceneManager.DisplayState.GACHA_ARENA,
        };

        private readonly List<HomeSceneManager.DisplayState> CHARACTER_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.CHARACTER_LIST,
            HomeSceneManager.DisplayState.CHARACTER, //通常キャラクターフォルダと同じ
            HomeSceneManager.DisplayState.CHARACTER_DETAIL, //HOMEシーンじゃないとそもそも到達しない行き先．一応入れる．
        };

        private readonly List<HomeSceneManager.DisplayState> GACHA_CATEGORY = new List<HomeSceneManager.DisplayState>
        {
            HomeSceneManager.DisplayState.GACHA,
            HomeSceneManager.DisplayState.GACHA_RESULT,
        };
        #endregion

        public float alpha
        {
            get { return rootWidget.alpha; }
            set { rootWidget.alpha = value; }
        }

        public Transform footerTarget
        {
            get { return menuBase.transform; }
        }

        void Start()
        {
            // Each category that has a state list gets exactly one button here.
            this.buttons = new Dictionary<FooterMenuCategory, FooterMenuButton>
            {
                { FooterMenuCategory.HOME, homeButton },
                { FooterMenuCategory.QUEST, questButton },
                { FooterMenuCategory.CARD, cardButton },
                { FooterMenuCategory.ARENA, arenaButton },
                { FooterMenuCategory.CHARACTER, characterButton },
                { FooterMenuCategory.GACHA, gachaButton },
            };
        }

        public void MovePosition(float y)
        {
            Vector3 pos = rootWidget.transform.localPosition;
            // The offset is added to the current y, so repeated calls add up until ResetPosition.
            pos.y += y;
            rootWidget.transform.localPosition = pos;
        }

        public void ResetPosition()
        {
            rootWidget.transform.localPosition = Vector3.zero;
        }

        public void OnChangeDisplay(HomeSceneManager.DisplayState from, HomeSceneManager.DisplayState to)
        {
            // Position and alpha are restored on every change, even when the category stays the
            // same.
            ResetPosition();
            this.alpha = 1.0f;

            FooterMenuCategory fromCategory = GetFooterMenuCategory(from);
            FooterMenuCategory toCategory = GetFooterMenuCategory(to);
            // For example, CARD_LIST and ABILITY_TOP are both CARD, so no button changes and the
            // story notice is not refreshed. MY_PAGE to GACHA turns HOME off and GACHA on.
            if (fromCategory == toCategory)
            {
                return;
            }

            FooterMenuButton button = null;
            // NONE is skipped, so leaving a state with no category, such as SHOP, only activates
            // the new button.
            if (fromCategory != FooterMenuCategory.NONE
                && buttons.TryGetValue(fromCategory, out button))
            {
                // Stops the old button's pulse and hides its highlight.
                button.OnInactiveCategory();
            }

            if (toCategory != FooterMenuCategory.NONE
                && buttons.TryGetValue(toCategory, out button))
            {
                // Starts the looping highlight on the new button.
                button.OnActiveCategory();
            }

            // Runs only when the category changes.
            this.UpdateStoryButton();
        }

        /// <summary>
        /// フッターのキャラクターボタンのお知らせ表示を更新する
        /// </summary>
        public void UpdateStoryButton()
        {
            var userCharacters = DalnomexDataManager.GetUser().GetUserCharacters();
            var enableNoti = false;
            // Stops at the first character with a new story; an empty list leaves the notice off.
            for (int i = 0; i < userCharacters.Count; i++ )
            {
                if (userCharacters[i].hasNewStory)
                {
                    enableNoti = true;
                    break;
                }
            }

            this.characterButton.EnableNoti(enableNoti);
        }

        public void SetEnableCollider(bool enable)
        {
            // Applies to all six buttons in the map.
            foreach (FooterMenuButton button in buttons.Values)
            {
                button.enabledCollider = enable;
            }
        }

        /// <summary>
        /// Lists are checked in the order HOME, QUEST, CARD, ARENA, CHARACTER, GACHA. The first
        /// list that holds the state decides, so a state added to two lists takes the earlier one.
        /// </summary>
        private FooterMenuCategory GetFooterMenuCategory(HomeSceneManager.DisplayState state)
        {
            if (HOME_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.HOME;
            }

            if (QUEST_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.QUEST;
            }

            if (PIRTY_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.CARD;
            }

            if (ARENA_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.ARENA;
            }

            if (CHARACTER_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.CHARACTER;
            }

            if (GACHA_CATEGORY.Contains(state))
            {
                return FooterMenuCategory.GACHA;
            }

            return FooterMenuCategory.NONE;
        }

        public float GetFooterHeight()
        {
            // The menu base height, widened from int to float.
            return menuBase.height;
        }

        public Transform GetGachaButtonTransform()
        {
            return gachaButton.transform;
        }
    }
}

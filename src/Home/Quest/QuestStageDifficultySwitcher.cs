/*
 * Controls the normal, hard and hell difficulty tabs for a quest area. Setup decides from the
 * area's per-difficulty status whether the switcher appears, whether it shows two or three tabs,
 * and which tabs are locked. Each tab reports clicks to OnButtonClick, set in Awake. Locked tabs
 * open an explanatory window. Other tabs ask the external callback, which can refuse the change,
 * then move the active highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Dalnomex;
using Dalnomex.Api;
using Network;

namespace Home.Quest
{
    public class QuestStageDifficultySwitcher : MonoBehaviourExtend
    {
        public enum SwitcherStatus { ACTIVE, INACTIVE, LOCK }
        /// <summary>
        /// Returning false refuses the switch, and the tabs keep their current states.
        /// </summary>
        public delegate bool ChangeDifficultyAction(GameEnum.Difficulty difficulty);

        [SerializeField]
        private UIWidget root;

        [SerializeField]
        private List<QuestStageDifficultyModule> buttons;

        public ChangeDifficultyAction callback;

        /// <summary>
        /// Setting false turns every tab's collider off. Setting true turns it on only for tabs
        /// that are not ACTIVE, so the current difficulty cannot be picked again while locked tabs
        /// still open their unlock window.
        /// </summary>
        public bool enableCollider
        {
            set
            {
                foreach(QuestStageDifficultyModule element in buttons)
                {
                    if(value == false)
                    {
                        element.enabledCollider = false;
                    }
                    else
                    {
                        element.enabledCollider = element.GetStatus() != SwitcherStatus.ACTIVE;
                    }
                }
            }
        }

        /// <summary>
        /// Right-anchor widths for the three-tab and two-tab layouts.
        /// </summary>
        private const int TRIPLE_SWITCHER_WIDTH = 384;
        private const int DOUBLE_SWITCHER_WIDTH = 263;

        /// <summary>
        /// Every module sends its clicks to OnButtonClick.
        /// </summary>
        private void Awake()
        {
            foreach(QuestStageDifficultyModule module in buttons)
            {
                module.callback = OnButtonClick;
            }
        }

        /// <summary>
        /// Uses activeInHierarchy, so this is false when the root or any parent is inactive.
        /// </summary>
        public bool isActive
        {
            get
            {
                return root.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// 難易度を変更するか(ユーザーランクによる変更)
        /// </summary>
        /// <param name="userArea"></param>
        public void Setup(UserAreaDetailInfo userArea)
        {
            // The switcher is hidden when there is no area, normal cannot be challenged, or hard
            // has no NOTHING-free status. Setup treats buttons 0, 1 and 2 as normal, hard and
            // hell.
            if (userArea == null ||
                userArea.IsChallengeable(GameEnum.Difficulty.NORMAL) == false ||
                userArea.status[GameEnum.Difficulty.HARD] == GameEnum.StageDifficultyStatus.NOTHING)
            {
                root.gameObject.SetActive(false);
            }
            else
            {
                root.gameObject.SetActive(true);
                // Without a hell stage the third tab is hidden and the frame narrows to the
                // two-tab width.
                if (userArea.status[GameEnum.Difficulty.HELL] == GameEnum.StageDifficultyStatus.NOTHING)
                {
                    buttons[2].SetActive(false);
                    root.rightAnchor.absolute = DOUBLE_SWITCHER_WIDTH;
                }
                else
                {
                    buttons[2].SetActive(true);
                    // A CLOSE status shows as LOCK. Any other status is selectable and starts
                    // INACTIVE.
                    buttons[2].SetStatus((userArea.status[GameEnum.Difficulty.HELL] !=
                        GameEnum.StageDifficultyStatus.CLOSE) ?
                        SwitcherStatus.INACTIVE : SwitcherStatus.LOCK);
                    root.rightAnchor.absolute = TRIPLE_SWITCHER_WIDTH;
                }
                buttons[1].SetStatus((userArea.status[GameEnum.Difficulty.HARD] !=
                    GameEnum.StageDifficultyStatus.CLOSE) ?
                    SwitcherStatus.INACTIVE : SwitcherStatus.LOCK);
                // Normal is always the active tab after Setup.
                buttons[0].SetStatus(SwitcherStatus.ACTIVE);
            }
        }

        public void OnButtonClick(QuestStageDifficultyModule button)
        {
            // A locked tab never reaches the callback. It only explains how to unlock it.
            if (button.isLock)
            {
                ShowUnlockWindow(button.GetDifficulty());
                return;
            }

            if (this.callback != null)
            {
                // The external handler can refuse the switch. If no handler is set, the switch
                // always goes through.
                bool isOk = this.callback(button.GetDifficulty());
                if(isOk == false)
                {
                    return;
                }
            }

            // Locked tabs are skipped so they stay locked. The clicked difficulty becomes ACTIVE
            // and every other unlocked tab becomes INACTIVE.
            foreach (QuestStageDifficultyModule module in buttons)
            {
                if (module.isLock)
                    continue;
                if (module.GetDifficulty() == button.GetDifficulty())
                {
                    module.SetStatus(SwitcherStatus.ACTIVE);
                }
                else
                {
                    module.SetStatus(SwitcherStatus.INACTIVE);
                }
            }
        }

        /// <summary>
        /// Builds the unlock message from the previous and next difficulty names. Hard needs normal
        /// and hell needs hard, as the localized "expert" label.
        /// </summary>
        private void ShowUnlockWindow(GameEnum.Difficulty difficulty)
        {
            var prevDifficulty = string.Empty;
            var nextDifficulty = string.Empty;
            if (difficulty == GameEnum.Difficulty.HARD)
            {
                nextDifficulty = Localize.Get("home.quest_stage.switcher.expert");
                prevDifficulty = Localize.Get("home.quest_stage.switcher.normal");
            }
            else if (difficulty == GameEnum.Difficulty.HELL)
            {
                nextDifficulty = Localize.Get("home.quest_stage.switcher.extream");
                prevDifficulty = Localize.Get("home.quest_stage.switcher.expert");
            }
            else
            {
                // Normal has no unlock requirement, so no window opens.
                return;
            }

            QuestSelectDisplay select = FindInParents<QuestSelectDisplay>(gameObject);

            // The window is created under the parent QuestSelectDisplay, so the switcher must sit
            // inside one.
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(select.gameObject);
            window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S);

            window.SetTitle(Localize.Get("home.quest_difficulty.unlock_window.title", nextDifficulty));
            window.SetMessage(Localize.Get("home.quest_difficulty.unlock_window.message", prevDifficulty, nextDifficulty));
            window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => window.Close());

            window.Open();
        }
    }
}

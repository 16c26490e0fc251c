/*
 * Runs the stage step of quest selection for one area. SetupStart loads the area's stage lists for
 * each difficulty and sizes the list between the two lines. It builds the NORMAL list, then the
 * area header, and sets the footer last; SetupComplete then allows taps and may start the
 * tutorial. Switching difficulty fades the cells out and rebuilds the list from the matching
 * stored list. Tapping a stage runs a chain of checks before handing the choice to
 * questSelectDisplay. busy guards list rebuilds and isCanTap guards stage taps, and drop rewards
 * are fetched once per difficulty and cached.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageContent : QuestSelectContentBase
    {
        /// <summary>
        /// Number of real rows created on every rebuild, however many stages the virtual list
        /// holds.
        /// </summary>
        private const int CELL_COUNT = 10;

        /// <summary>
        /// Set by SetupStart or ChangeDifficulty. It is cleared when the fade-in at the end of
        /// SetStageList finishes, or when the key confirmation is cancelled. ChangeDifficulty
        /// refuses to run while it is set.
        /// </summary>
        public bool busy { get; private set; }

        [SerializeField]
        QuestSelectStageRealCell stagePrefab;
        [SerializeField]
        UISprite topLine;
        [SerializeField]
        UISprite bottomLine;

        [SerializeField]
        DalnomexButtonBase dropButton;
        [SerializeField]
        DalnomexButtonBase missionButton;
        [SerializeField]
        DalnomexButtonBase eventButton;
        [SerializeField]
        private DalnomexButtonBase rewardButton;
        [SerializeField]
        private QuestSelectStageFooter footerButtonController;

        [SerializeField]
        TextureAssetLoader areaBackground;
        [SerializeField]
        UILabel areaName;
        [SerializeField]
        private UISprite areaSubTitleBase;
        [SerializeField]
        UILabel areaSubTitle;

        // ここで指定したエリアと画像サイズから表示する画像範囲を決める
        private readonly Rect AREA_BG_RECT = new Rect(0f, 0.4f, 1f, 0.2f);

        [SerializeField]
        QuestStageDifficultySwitcher difficultySwitcher;

        protected List<ListVirtualCellBase> virtualStages;

        /// <summary>
        /// Delay before the cell animations: 0.6 seconds during setup. SetupComplete sets it to
        /// zero, so later difficulty switches animate at once.
        /// </summary>
        float cellAnimInterval = 0.6f;

        [SerializeField]
        protected UseQuartzWindow confirmWindow;

        /// <summary>
        /// Filled by SetupStageInfo. The HARD and HELL lists stay empty when that difficulty isn't
        /// open for the area.
        /// </summary>
        List<StageInfo> normalStages = new List<StageInfo>();
        List<StageInfo> hardStages = new List<StageInfo>();
        List<StageInfo> hellStages = new List<StageInfo>();

        GameEnum.Difficulty currentDifficulty;
        /// <summary>
        /// Drop lists cached per difficulty and recreated on each SetupStart, so the drop request
        /// is sent at most once per difficulty per visit.
        /// </summary>
        Dictionary<GameEnum.Difficulty, List<QuestStageDropInfo>> dropRewards;

        public override SelectState selectState { get { return SelectState.STAGE; } }

        /// <summary>
        /// False until SetupComplete, and false again once a battle or story is chosen, so a second
        /// tap can't start another selection.
        /// </summary>
        private bool isCanTap;

        private QuestStageDropWindow dropWindow;

        /// <summary>
        /// Buttons are wired here. The drop handler reads dropRewards, which only SetupStart
        /// creates.
        /// </summary>
        void Start()
        {
            dropButton.onClick = OnTapDrop;
            missionButton.onClick = OnTapMission;
            eventButton.onClick = OnTapEvent;
            rewardButton.onClick = OnTapReward;
        }

        public override IEnumerator SetupStart()
        {
            SetBusy(true);

            panel.enabled = true;
            panel.alpha = 0f;

            cellAnimInterval = 0.6f;

            currentDifficulty = GameEnum.Difficulty.NORMAL;
            dropRewards = new Dictionary<GameEnum.Difficulty, List<QuestStageDropInfo>>();

            // Must run before SetStageList, which reads normalStages.
            SetupStageInfo();

            // The bottom line's anchors are fixed here because the list area size below is read
            // from them.
            bottomLine.bottomAnchor.absolute = 210;
            bottomLine.topAnchor.absolute = 228;
            bottomLine.UpdateAnchors();

            difficultySwitcher.Setup(null);

            // For example, a topLine bottom anchor of -110 and a bottomLine top anchor of 228 give
            // sizes 120 and 228.
            var changer = new ListAreaSizeChanger(Mathf.Abs(topLine.bottomAnchor.absolute - 10), (float)(Mathf.Abs(bottomLine.topAnchor.absolute)));
            changer.ApplyTo(listArea);

            // The header is set up only after the list coroutine returns, and the footer only
            // after the background has loaded.
            yield return StartCoroutine(SetStageList(normalStages));

            yield return StartCoroutine(SetupAreaModule());
            footerButtonController.SetButtonPositions(questSelectDisplay.selectedData.areaId, questSelectDisplay.eventData);
        }

        private IEnumerator SetupAreaModule()
        {
            var areaId = questSelectDisplay.selectedData.areaId;
            var area = DalnomexDataManager.GetMaster().GetAreaInfo(areaId);
			// The uv rect can only be applied in the load callback, once the texture exists. The
			// success flag isn't checked.
			areaBackground.LoadAsset(area.background, success =>
            {
                areaBackground.texture.uvRect = AREA_BG_RECT;
            });

            areaName.text = area.name;

            areaSubTitle.text = area.subTitle;
            areaSubTitle.MakePixelPerfect();
            // For example, a subtitle printed 180.4 wide rounds to 180, which puts the base's
            // right anchor at 230.
            areaSubTitleBase.rightAnchor.absolute = Mathf.RoundToInt(areaSubTitle.printedSize.x) + 50; // 余白50
            areaSubTitle.ResetAndUpdateAnchors();

			// Setup waits here for the background, so SetupStart doesn't finish while the header
			// image is still loading.
			yield return new WaitUntil(() => { return !areaBackground.isLoading; });
        }

        public override void SetupComplete()
        {
            cellAnimInterval = 0;

            // The tutorial starts only for users who haven't cleared it.
            if (!DalnomexDataManager.GetUser().tutorial.isCleared)
            {
				PlayMainTutorial();
            }

            isCanTap = true;
        }

        /// <summary>
        /// Empties the stage lists; a later visit refills them through SetupStart. The tutorial
        /// controller is hidden under the same condition that opened it, and any open drop window
        /// is closed.
        /// </summary>
        public override void EndTaskStart()
        {
            normalStages.Clear();
            hardStages.Clear();
            hellStages.Clear();
            if (!DalnomexDataManager.GetUser().tutorial.isCleared)
            {
                TutorialController.HideController();
            }
            if(dropWindow != null) dropWindow.Close();
        }

        private void SetupStageInfo()
        {
            normalStages.Clear();
            hardStages.Clear();
            hellStages.Clear();

            // The selected area id is used both to find the user's progress in the area and to
            // load the master stage lists.
            var stageId = questSelectDisplay.selectedData.areaId;
            var user = DalnomexDataManager.GetUser();
            var area = user.GetUserArea(stageId);

            normalStages = DalnomexDataManager.GetMaster().GetStages(stageId, GameEnum.Difficulty.NORMAL);
            // HELL is checked only when HARD is challengeable. If HARD is locked, both HARD and
            // HELL stay empty, and switching to either one shows an empty list with the
            // notification.
            if (area.detail.IsChallengeable(GameEnum.Difficulty.HARD))
            {
                hardStages = DalnomexDataManager.GetMaster().GetStages(stageId, GameEnum.Difficulty.HARD);
                if (area.detail.IsChallengeable(GameEnum.Difficulty.HELL))
                {
                    hellStages = DalnomexDataManager.GetMaster().GetStages(stageId, GameEnum.Difficulty.HELL);
                }
            }
        }

        private IEnumerator SetStageList(List<StageInfo> stageinfos)
        {
            // The notification is hidden first and shown again at the end only if no stage made it
            // into the list.
            questSelectDisplay.GetNotiController().Hide();

            this.listArea.ListClear();

            for (int i = 0; i < CELL_COUNT; i++)
            {
                this.listArea.CellAdd(QuestSelectStageRealCell.Initialize(stagePrefab, SelectStage));
            }

            virtualStages = new List<ListVirtualCellBase>();

            var lastChallengeIndex = -1;
            int index = 0;
            // Walks the stages from last to first, so the list shows them in reverse order. A
            // stage that passes its conditions is always added, and the first such stage met on
            // this walk records its row as lastChallengeIndex. A stage that fails is still listed
            // unless its area hides locked stages.
            for (int i = stageinfos.Count - 1; i >= 0; --i)
            {
                if (DalnomexConditionUtility.CheckCondition(stageinfos[i].conditions))
                {
                    // For example, take five stages where stage 4 fails and stage 3 passes. With
                    // isHideLock, stage 4 is skipped, so stage 3 becomes row 0 and
                    // lastChallengeIndex is 0. Without it, stage 4 is row 0 and lastChallengeIndex
                    // is 1.
                    if(lastChallengeIndex < 0) lastChallengeIndex = virtualStages.Count;
                }
                else if(stageinfos[i].area.isHideLock)
                {
                    continue;
                }

                virtualStages.Add(
                    new QuestSelectStageVirtualCell(
                        index,
                        stageinfos[i], DalnomexDataManager.GetUser().GetUserStage(stageinfos[i].stageId),
                        currentDifficulty
                    )
                );
                // index counts only the rows actually added, so skipped stages leave no gaps.
                index++;
            }
            
            // The list panel stays hidden while the list is rebuilt and positioned, and is shown
            // just before the fade-in plays.
            listPanel.alpha = 0f;
            
            this.listArea.SetVirtualCellList(virtualStages);
            this.listArea.SortUpdate();
            this.listArea.SetInitialize();
            // The scroll position comes from CorrectRate for lastChallengeIndex, which stays -1
            // when no stage passed its conditions.
            this.listArea.SetDragObjectPosition(CorrectRate(lastChallengeIndex, virtualStages), false);

            // Waits one frame before the cell widgets are collected for the animation.
            yield return null;

            // Scrolling stays off during the fade-in. The end callback turns it back on, shows the
            // notification for an empty list and clears busy.
            listArea.ScrollEnable = false;
            var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetCellWidgets());
            if (cellAnimInterval > 0)
            {
                seq.PrependInterval(cellAnimInterval);
            }
            seq.AppendCallback(() =>
            {
                if (virtualStages.Count == 0)
                {
                    questSelectDisplay.GetNotiController().Show(selectState);
                }

                listArea.ScrollEnable = true;
                SetBusy(false);
            });
            listPanel.alpha = 1f;
            seq.Play();
        }

        /// <summary>
        /// Runs its checks in this order, and each failure returns: the tap gate, the user stage
        /// being challengeable, the area being challengeable, the story branch, stamina and keys.
        /// The expired-term window appears only for event areas that fail the time or day-of-week
        /// condition; other locked stages do nothing.
        /// </summary>
        public void SelectStage(QuestSelectStageVirtualCell cell)
        {
            if (!isCanTap)
            {
                return;
            }

            if (!cell.userStage.isChallengeable)
            {
                var targetArea = DalnomexDataManager.GetMaster().GetAreaInfo(cell.stage.areaId);
                if (targetArea.type == GameEnum.AreaType.EVENT)
                {
                    if (!DalnomexConditionUtility.CheckCondition(cell.stage.conditions.time)
                        || !DalnomexConditionUtility.CheckCondition(cell.stage.conditions.day_of_week))
                    {
                        ShowExpiredStageWindow();
                    }
                }

                return;
            }

            var area = cell.stage.area;
            if (!area.IsChallengeable())
            {
                if (area.type == GameEnum.AreaType.EVENT)
                {
                    if (!DalnomexConditionUtility.CheckCondition(area.conditions.time)
                        || !DalnomexConditionUtility.CheckCondition(area.conditions.day_of_week))
                    {
                        ShowExpiredStageWindow();
                    }
                }

                return;
            }

            if (cell.stage.mode.type == GameEnum.StageMode.STORY)
            {
                SelectStory(cell.stage, cell.difficulty);
                return;
            }

            // For example, a stage costing 10 while the user has 8 opens the stamina window and
            // stops there.
            var activation = cell.stage.consumptionStamina;
            if (activation > DalnomexDataManager.GetUser().lifeCount)
            {
                var window = QuestShortStaminaWindow.Create(this.gameObject, activation);
                window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
                window.Open();
                return;
            }

            // A missing key record counts as zero keys. For example, a keyQuantity of 2 while
            // holding 1 opens the confirmation: confirming starts the battle, and cancelling
            // clears busy. Without a confirmWindow, the battle starts whatever the key count.
            var key = DalnomexDataManager.GetUser().GetUserKeyItem(area.keyItemId);
            var haveQuantity = key != null ? key.quantity : 0;
            if (confirmWindow != null && cell.stage.mode.keyQuantity > haveQuantity)
            {
                confirmWindow.OpenWindow(this.gameObject, UseQuartzWindow.MessageType.USE_QUEST_KEY, haveQuantity, cell.stage.mode.keyQuantity, area.keyItemId, () => SelectBattle(cell.stage, cell.difficulty), () => SetBusy(false));
                return;
            }
            
            SelectBattle(cell.stage, cell.difficulty);
        }

        private void ShowExpiredStageWindow()
        {
            var popup = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);

            popup.SetTitle(Localize.Get("home.quest.term_expired.title"));
            popup.SetMessage(Localize.Get("home.quest.term_expired.message"));

            // Closing the expired-term popup also sends the display back to area selection.
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
            {
                popup.Close();
                questSelectDisplay.BackToArea();
            });

            popup.Open();
        }

        /// <summary>
        /// Both selection paths close the tap gate and play the same OK sound before handing off to
        /// the display.
        /// </summary>
        void SelectBattle(StageInfo stage, GameEnum.Difficulty difficulty)
        {
			isCanTap = false;

			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			questSelectDisplay.SelectStage(stage, difficulty);
        }

        void SelectStory(StageInfo stage, GameEnum.Difficulty difficulty)
        {
			isCanTap = false;
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			questSelectDisplay.SelectStageStory(stage, difficulty);
        }

        #region Sub Button

        public void OnTapMission()
        {
            questSelectDisplay.SelectMission();
        }

        /// <summary>
        /// Uses the cached list for the current difficulty when there is one, and otherwise fetches
        /// it first.
        /// </summary>
        public void OnTapDrop()
        {
            if (!dropRewards.ContainsKey(currentDifficulty))
            {
                StartCoroutine(GetQuestStageDrop());
            }
            else
            {
                ShowQuestStageDrop(dropRewards[currentDifficulty]);
            }
        }

        public void OnTapEvent()
        {
            questSelectDisplay.SelectEventTop();
        }

        public void OnTapReward()
        {
            questSelectDisplay.ShowRewardListPopup();
        }

        private IEnumerator GetQuestStageDrop()
        {
            // The difficulty is captured before the request, so the result is stored and shown
            // under the difficulty it was asked for, even if the current difficulty changes
            // meanwhile.
            var difficulty = currentDifficulty;
            var currentStages = normalStages;
            if (currentDifficulty == GameEnum.Difficulty.HARD)
            {
                currentStages = hardStages;
            }
            else if (currentDifficulty == GameEnum.Difficulty.HELL)
            {
                currentStages = hellStages;
            }
            var stgStageIds = new List<string>();

            foreach (var stg in currentStages)
            {
                // Only stages whose mode type equals the enum's default value are sent. Stages in
                // any other mode are left out of the request.
                if (stg.mode.type != default(GameEnum.StageMode))
                {
                    continue;
                }
                stgStageIds.Add(stg.stageId);
            }

            var conn = new QuestGetDropRewardConnection(stgStageIds, (result) =>
            {
                var rewards = new List<QuestStageDropInfo>();
                foreach (var reward in result.list)
                {
                    rewards.Add(new QuestStageDropInfo(reward));
                }
                // Keyed by the difficulty current when the request was made; a repeated response
                // replaces the earlier entry.
                dropRewards[difficulty] = rewards;
                return true;
            });
            yield return conn;
            ShowQuestStageDrop(dropRewards[difficulty]);
        }

        private void ShowQuestStageDrop(List<QuestStageDropInfo> dropList)
        {
            var area = DalnomexDataManager.GetMaster().GetAreaInfo(questSelectDisplay.selectedData.areaId);

            // The field keeps the latest window so that EndTaskStart can close it.
            dropWindow = QuestStageDropWindow.Create(this.gameObject, dropList);
            dropWindow.SetTitle(Localize.Get("home.quest.popup.drop.title", area.subTitle));
            dropWindow.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
            {
                questSelectDisplay.listArea.ScrollEnable = true;
                dropWindow.Close();
            });
            // Scrolling on the display's list is turned off while the window is open, and the
            // close button turns it back on.
            questSelectDisplay.listArea.ScrollEnable = false;
            dropWindow.Open();
        }

        #endregion

        private void SetBusy(bool busy)
        {
            this.busy = busy;
        }

        public Vector3 GetSubButtonPosition()
        {
            return missionButton.transform.localPosition;
        }

        /// <summary>
        /// Returns false and does nothing when busy or when the difficulty is already current;
        /// otherwise it starts the switch and returns true. currentDifficulty changes at once, so a
        /// drop tap during the fade uses the new difficulty.
        /// </summary>
        public bool ChangeDifficulty(GameEnum.Difficulty difficulty)
        {
            if (busy || difficulty == currentDifficulty)
            {
                return false;
            }

            SetBusy(true);
            listArea.ScrollEnable = false;

            currentDifficulty = difficulty;

            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeSlideOut(GetCellWidgets());
            if (cellAnimInterval > 0)
            {
                seq.PrependInterval(cellAnimInterval);
            }
            seq.AppendCallback(() =>
            {
                // Any difficulty other than HARD or HELL falls back to the NORMAL list.
                List<StageInfo> stages;
                if (difficulty == GameEnum.Difficulty.HARD)
                {
                    stages = hardStages;
                }
                else if (difficulty == GameEnum.Difficulty.HELL)
                {
                    stages = hellStages;
                }
                else
                {
                    stages = normalStages;
                }

                StartCoroutine(SetStageList(stages));
            });
            seq.Play();

            return true;
        }

        /// <summary>
        /// Waits one second, then highlights the first cell widget if there is one. The mask is
        /// moved to the cell's world position and lowered by one local unit, and the highlight is
        /// the prefab row size plus 25 wide and 20 high. A highlight without an arrow opens with
        /// the controller; after the speech, placed 280 below the cell, it is reopened with a large
        /// upward arrow.
        /// </summary>
        protected override IEnumerator PlayMainTutorialCoroutine()
        {
			yield return new WaitForSeconds(1f);

            List<UIWidget> cells = GetCellWidgets();

            if (null != cells && cells.Count > 0)
            {
                UIWidget cell = cells[0];
                Transform t = TutorialController.Highlight.MaskTransform;

                t.position = cell.transform.position;
                Vector3 l = t.localPosition;
                Vector3 pos = new Vector3(l.x, t.localPosition.y - 1f, t.localPosition.z);

                TutorialController.OpenController(delegate ()
                {
                    TutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.1"), (cell.transform.position.y - 280), delegate ()
                    {
                        TutorialController.OpenHighlight(stagePrefab.rootCell.width + 25, stagePrefab.rootCell.height + 20, pos, TutorialHighlight.ArrowType.LARGE, TutorialHighlight.ArrowDirection.UP);
                        TutorialController.SetActiveHighlightOutsideCollider(true);
					}, null);

                    TutorialController.OpenHighlight(stagePrefab.rootCell.width + 25, stagePrefab.rootCell.height + 20, pos, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
                });
            }

            yield break;
        }
    }
}

/*
 * Drives the end-content map screen, which switches between a map view and a single-stage view and
 * starts every mission action. On enable, a coroutine loads progress data if none is held, builds
 * the UI once, resolves which end content and stage to show, and waits for the UI before setting
 * it up. Actions that leave for another display store their results in fields first: the evolution
 * response, the cleared mission and the cleared stage. They hand over a map parameter from
 * CreateECMapParam. StartTasks reads those fields after the next enable to show new items, rewards
 * and the next stage's unlock. The _isBusy flag gates every click handler and is released at the
 * end of each flow.
 */
namespace Home.EndContent
{
	using TalsaRa;
	using TalsaRa.InvokeExtension;
	using GameEnum;
	using Dalnomex.Api;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class EndContentMapDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Built once through Create in Initialize; Setup is only called after that creation
        /// callback has fired.
        /// </summary>
        [SerializeField]
        private EndContentMapUI _ui;
        [SerializeField]
        private EndContentMapStage _stage;
        [SerializeField]
        private global::Home.Gacha.NewItemGet _newGetWindow;
        [SerializeField]
        private EndContentEvolutionConfirmWindow _evolutionConfirmWindow;
        /// <summary>
        /// Current end-content id. It is resolved again on every enable, from the parameter or from
        /// EndContentHelper.ResolveFirstTarget.
        /// </summary>
        private string _ecId;
        /// <summary>
        /// Stage open in the stage view, or null in the map view. CreateECMapParam passes it on so
        /// the same stage can be reopened, and _stage.Resetup reuses it after a reward is received.
        /// </summary>
        private string _ecStageId;
        private bool _isInitialized;
        /// <summary>
        /// True during enable and disable transitions, while confirm windows are open and while
        /// connections run. Every OnClick handler returns early while it is set.
        /// SetEnableInputAction also writes it, as the inverse of its argument.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Decides where the back button goes: MAP returns to the end-content top, STAGE returns to
        /// the map.
        /// </summary>
        private OPE_TYPE _currentOpeType;
        /// <summary>
        /// Set before leaving for an evolution, limit break or story display. StartTasks shows its
        /// reward window after the map is enabled again, and the window's OK button clears it.
        /// </summary>
        private Network.EndContentMissionInfo _clearMissionInfo;
        /// <summary>
        /// Set by the evolution and limit-break flows. On the next enable it forces the map view,
        /// and StartTasks uses its sequence to find the stage after it.
        /// </summary>
        private Network.EndContentStageInfo _allClearedStage;
        /// <summary>
        /// Filled by the evolution connection callback. StartTasks reads it for the new-item window
        /// and then sets it to null.
        /// </summary>
        private EcEvolutionResponseDto _evolutionResponseDto;

        /// <summary>
        /// True only when no flow is running and the map (not a stage) is shown.
        /// </summary>
        public bool isMapActive
        {
            get { return !_isBusy && _currentOpeType == OPE_TYPE.MAP; }
        }

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.END_CONTENT_MAP);
            SetActive(false);
        }

        private void Initialize(Action callback)
        {
            // A second call only fires the callback; _ui.Create runs once.
            if (_isInitialized)
            {
                callback.InvokeSafe();
                return;
            }
            _isInitialized = true;
            _ui.Create(() => callback.InvokeSafe());
        }

        /// <summary>
        /// Keeps _isBusy true for the whole enable; only StartTasks releases it. The challenging
        /// mission stored by OnClickMission before it leaves is cleared here.
        /// </summary>
        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            _isBusy = true;
            _currentOpeType = OPE_TYPE.MAP;
            DalnomexDataManager.GetEndContentData().challengingMission = null;
            if (!DalnomexDataManager.GetEndContentData().hasUserData)
            {
                // Progress is fetched only when no user data is held yet; the callback accepts any
                // result.
                yield return new Network.EndContentProgressConnection((d1, d2) => { return true; });
            }
            // If the UI was already built, Initialize calls back at once and the flag is already
            // true; otherwise it turns true when _ui.Create finishes.
            bool mapInitialize = false;
            Initialize(() => mapInitialize = true);
            EndContentMapParameter param = this.Parameter.parameter as EndContentMapParameter;
            _ecId = null;
            string _selectedStageId = string.Empty;
            if (param != null)
            {
                _ecId = param.ecId;
                _selectedStageId = param.selectedStageId;
            }
            // With no parameter, or an empty id in it, the first target from EndContentHelper is
            // used.
            if (string.IsNullOrEmpty(_ecId))
            {
                _ecId = EndContentHelper.ResolveFirstTarget().id;
            }
            // After an evolution or limit-break clear, the returned stage id is dropped so the map
            // view opens and the next stage's unlock can play on it.
            if (this._allClearedStage != null)
            {
                _selectedStageId = null;
            }

            // The voice is started before the wait, so it plays while the UI is still being
            // created.
            SoundManager.PlayAssetVoice(DalnomexResourceDefine.Voice.GetEndContentTop(DalnomexDataManager.GetMaster().GetEndContentInfo(_ecId).characterId));

            yield return new WaitUntil(() => mapInitialize);

            _ui.Setup(_ecId, this._allClearedStage);

            // A null or empty stage id shows the map; otherwise ChangeUIView opens the stage,
            // which re-checks its term condition.
            if (string.IsNullOrEmpty(_selectedStageId))
            {
                _stage.Disable();
                SetupBackButton();
            }
            else
            {
                ChangeUIView(DalnomexDataManager.GetMaster().GetEndContentStageInfo(_selectedStageId));
            }
        }

        protected override void OnHomeEnableComplete()
        {
            // Runs the result tasks only after the enable transition has finished.
            StartCoroutine(StartTasks());
        }

        /// <summary>
        /// Shows the results stored before leaving, in a fixed order: new characters and dresses,
        /// then the mission reward window, then the next stage's unlock animation. Each step waits
        /// for its window or animation to finish, and _isBusy is released only at the end. For
        /// example, with five stages and the cleared one at index 2, index 3 animates if its term
        /// condition holds. If the cleared stage is at index 4 (the last), nothing plays.
        /// </summary>
        private IEnumerator StartTasks()
        {
            if (this._evolutionResponseDto != null)
            {
                List<string> newCharas = new List<string>();
                List<Network.NewDressInfo> newDresses = new List<Network.NewDressInfo>();
                if (_evolutionResponseDto.new_characters != null)
                {
                    foreach (var e in _evolutionResponseDto.new_characters)
                    {
                        newCharas.Add(e.character_id);
                    }
                }
                if (this._evolutionResponseDto.new_dresses != null)
                {
                    foreach (var e in _evolutionResponseDto.new_dresses)
                    {
                        newDresses.Add(new Network.NewDressInfo(e.dress_id, e.card_story_id));
                    }
                }
                // The window opens only when something is new; the response is cleared either way.
                if (newCharas.Count > 0 || newDresses.Count > 0)
                {
                    bool waitNewGet = false;
                    _newGetWindow.OpenWindow(this.gameObject, newCharas, newDresses, () => waitNewGet = true);
                    yield return new WaitUntil(() => { return waitNewGet; });
                }
                _evolutionResponseDto = null;
            }
            // The window is shown only when RewardHelper.Divide yields at least one normal reward.
            if (_clearMissionInfo != null && Network.RewardHelper.Divide(_clearMissionInfo.rewards.normal).Count > 0)
            {
                bool waitMissionClear = false;
                EndContentMissionResultWindow w = EndContentMissionResultWindow.Create(this.gameObject, _clearMissionInfo);
                w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    waitMissionClear = true;
                    _clearMissionInfo = null;
                    w.Close();
                });
                w.Open();
                yield return new WaitUntil(() => { return waitMissionClear; });
            }
            if (this._allClearedStage != null)
            {
                var stages = DalnomexDataManager.GetMaster().GetEndContentStages(_ecId);
                // The stage is matched by sequence, not by id. A result of -1 (not found) or the
                // last index skips the animation.
                int stageIndex = stages.FindIndex(s => s.sequence == this._allClearedStage.sequence);
                if (stageIndex >= 0 && stages.Count - 1 != stageIndex)
                {
                    if (stages[stageIndex + 1].CheckTermCondition())
                    {
                        bool waitOpenStage = false;
                        StartCoroutine(_ui.PlayOpenLoadAnimation(stageIndex + 1, () => waitOpenStage = true));
                        yield return new WaitUntil(() => { return waitOpenStage; });
                    }
                }
                this._allClearedStage = null;
            }
            _isBusy = false;
        }

        /// <summary>
        /// Blocks clicks for as long as the display is leaving.
        /// </summary>
        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            _isBusy = true;
            yield break;
        }

        protected override void OnHomeDisableComplete()
        {
            _ui.ResetLight();
        }

        /// <summary>
        /// A stage whose term condition fails only gets a "coming soon" popup, and view state,
        /// _ecStageId and the back button stay unchanged. Otherwise the stage view opens and the
        /// back button is pointed at the map.
        /// </summary>
        public void ChangeUIView(Network.EndContentStageInfo ecStage)
        {
            if (!ecStage.CheckTermCondition())
            {
                DalnomexCommonWindowBase alertPopup = DalnomexCommonWindowBase.CreateCommonWindow(this.transform.parent.gameObject);
                alertPopup
                    .SetTitle(Localize.Get("ec.map.popup.comming_soon.title"))
                    .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                    .SetMessage(Localize.Get("ec.map.popup.comming_soon.message"))
                    .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                    {
                        alertPopup.Close();
                    })
                    .Open();
                return;
            }

            _ecStageId = ecStage.ecStageId;
            _currentOpeType = OPE_TYPE.STAGE;
            _stage.Setup(ecStage);
            _stage.Enable();
            SetupBackButton();
        }

        /// <summary>
        /// Clears the stage id, so a later CreateECMapParam reopens on the map.
        /// </summary>
        public void ChangeMapView()
        {
            _ecStageId = null;
            _stage.Disable();
            _currentOpeType = OPE_TYPE.MAP;
            SetupBackButton();
        }

        public void ChangeTopDisplay()
        {
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP, null);
        }

        /// <summary>
        /// Must run after _currentOpeType is set, because it picks the target from it.
        /// </summary>
        private void SetupBackButton()
        {
            if (this._currentOpeType == OPE_TYPE.MAP)
            {
                manager.ui.backButton.ClickOverrideAction = ChangeTopDisplay;
            }
            else
            {
                manager.ui.backButton.ClickOverrideAction = ChangeMapView;
            }
            manager.ui.backButton.SetActive(true);
        }

        /// <summary>
        /// Opens a window that offers to move to the display where the mission's progress is made.
        /// Cleared or progress-cleared missions are ignored. EVOLUTION, LIMITBREAK and STORY return
        /// here, since their own handlers deal with them. Any other category leaves the state as
        /// NONE, so nothing opens.
        /// </summary>
        public void OnClickMission(Network.EndContentMissionInfo missionInfo)
        {
            if (_isBusy || missionInfo == null)
            {
                return;
            }
            Network.EndContentProgressMissionInfo progressMission = DalnomexDataManager.GetEndContentData().GetMission(missionInfo.ecMissionId);
            if (progressMission != null && (progressMission.isCleared || progressMission.isProgressCleared))
            {
                return;
            }
            HomeSceneManager.DisplayState _nextState = HomeSceneManager.DisplayState.NONE;
            IDisplayChangeParameter _passParam = null;
            switch (missionInfo.category)
            {
                // Quest select opens in its stage state on the mission's target area.
                case EcMissionCategory.AREA_CLEAR:
                    global::Home.Quest.SelectQuestDto sqda = new global::Home.Quest.SelectQuestDto();
                    sqda.areaId = missionInfo.detail.targetId;
                    _passParam = new global::Home.Quest.QuestSelectParameter(global::Home.Quest.SelectState.STAGE, sqda);
                    _nextState = HomeSceneManager.DisplayState.QUEST_SELECT;
                    break;
                case EcMissionCategory.ARENA:
                    _nextState = HomeSceneManager.DisplayState.ARENA;
                    break;
                case EcMissionCategory.COLLECT_ITEM:
                    _nextState = HomeSceneManager.DisplayState.QUEST_TOP;
                    break;
                case EcMissionCategory.EVOLUTION:
                    return;
                case EcMissionCategory.INTIMACY:
                    _nextState = HomeSceneManager.DisplayState.TRAINING_TOP;
                    break;
                case EcMissionCategory.LIMITBREAK:
                    return;
                // The target is a stage id, so its area is looked up to open quest select on it.
                case EcMissionCategory.STAGE_CLEAR:
                    Network.StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(missionInfo.detail.targetId);
                    global::Home.Quest.SelectQuestDto sqds = new global::Home.Quest.SelectQuestDto();
                    sqds.areaId = stage.areaId;
                    _passParam = new global::Home.Quest.QuestSelectParameter(global::Home.Quest.SelectState.STAGE, sqds);
                    _nextState = HomeSceneManager.DisplayState.QUEST_SELECT;
                    break;
                case EcMissionCategory.STORY:
                    return;
                default:
                    break;
            }
            if (_nextState != HomeSceneManager.DisplayState.NONE)
            {
                // Held while the move window is open; both buttons release it.
                _isBusy = true;
                EndContentMissionMoveWindow w = EndContentMissionMoveWindow.Create(this.gameObject);
                w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                {
                    _isBusy = false;
                    w.Close();
                });
                // The label key is built from the lower-cased category; for example, ARENA gives
                // "ec.map.move.button.arena".
                w.AddWindowButton(DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, DalnomexWindowButton.ButtonColor.ORANGE, Localize.Get("ec.map.move.button." + missionInfo.category.ToString().ToLower()), () =>
                {
                    // The mission is stored as the challenge before the switch; the next enable of
                    // this map clears it.
                    DalnomexDataManager.GetEndContentData().challengingMission = missionInfo;
                    manager.SwitchDisplayBlack(_nextState, _passParam);
                    _isBusy = false;
                    w.Close();
                }, false);
                w.SetContent(missionInfo);
                w.Open();
            }
        }

        /// <summary>
        /// Accepts only complete EVOLUTION or LIMITBREAK missions that EndContentHelper can map to
        /// a user card. An evolution also needs a master evolution record, and a limit break passes
        /// null instead. _isBusy is set before the confirm window opens, and the window's buttons
        /// decide what happens next.
        /// </summary>
        public void OnClickEvolution(Network.EndContentMissionInfo missionInfo)
        {
            if (_isBusy || missionInfo == null || !missionInfo.isComplete || missionInfo.category != EcMissionCategory.EVOLUTION && missionInfo.category != EcMissionCategory.LIMITBREAK)
            {
                return;
            }
            Network.UserCardInfo card = EndContentHelper.GetEndContentCard(missionInfo);
            if (card == null)
            {
                return;
            }
            if (missionInfo.category == EcMissionCategory.EVOLUTION)
            {
                Network.CardEvolutionInfo evo = DalnomexDataManager.GetMaster().GetCardEvolution(missionInfo.detail.targetId);
                if (evo == null)
                {
                    return;
                }
                _isBusy = true;
                EvolutionConfirm(card, evo, () => StartCoroutine(_OnClickEvolution(card, missionInfo)));
            }
            else if (missionInfo.category == EcMissionCategory.LIMITBREAK)
            {
                _isBusy = true;
                EvolutionConfirm(card, null, () => StartCoroutine(_OnClickLimitBreak(card, missionInfo)));
            }
        }

        /// <summary>
        /// The confirm button is enabled only if the action can be paid for. For an evolution, the
        /// card must be able to evolve and the evolution's consumptions must pass. For a limit
        /// break (evo is null), the consumption for the card's current phase is checked, from the
        /// card's material master.
        /// </summary>
        private void EvolutionConfirm(Network.UserCardInfo userCard, Network.CardEvolutionInfo evo, Action callback)
        {
            bool enableAction = true;
            if (evo != null)
            {
                enableAction = evo.CanEvolution(userCard) && DalnomexConsumptionsUtility.CheckCondition(evo.consumptions);
            }
            else
            {
                enableAction = DalnomexConsumptionsUtility.CheckCondition(DalnomexDataManager.GetMaster().GetCardMaterial(userCard.masterCard.material).phaseConsumption[userCard.phase]);
            }
            SetEnableInputAction(false);
            _evolutionConfirmWindow.OpenWindow(this.gameObject, userCard, evo, enableAction, () =>
            {
                SetEnableInputAction(true);
                // SetEnableInputAction(true) just cleared _isBusy, so it is set again before the
                // coroutine starts.
                _isBusy = true;
                callback();
            }, () =>
            {
                SetEnableInputAction(true);
                _isBusy = false;
            });
        }

        /// <summary>
        /// On success, stores the response, the mission and its stage for StartTasks, then switches
        /// to the evolution display. That display is given a map parameter so it can lead back to
        /// the same end content and stage.
        /// </summary>
        private IEnumerator _OnClickEvolution(Network.UserCardInfo userCard, Network.EndContentMissionInfo missionInfo)
        {
            string userCardId = userCard.id;
            Network.EndContentEvolutionConnection conn = new Network.EndContentEvolutionConnection(userCardId, missionInfo.ecMissionId, dto =>
            {
                _evolutionResponseDto = dto;
                return true;
            });
            yield return conn;
            // If the connection fails, the coroutine stops and _isBusy is cleared.
            if (!conn.IsSuccess)
            {
                _isBusy = false;
                yield break;
            }
            _clearMissionInfo = missionInfo;
            _allClearedStage = DalnomexDataManager.GetMaster().GetEndContentStageInfo(missionInfo.ecStageId);

            // The card is read again by id after the connection, so the master card id handed on
            // comes from user data as it stands after the call.
            Network.UserCardInfo afterCard = DalnomexDataManager.GetUser().GetUserCard(userCardId);
            EndContentEvolutionParameter evoParam = new EndContentEvolutionParameter(CreateECMapParam(), afterCard.masterCard.cardId);
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_EVOLUTION, evoParam);
        }

        private IEnumerator _OnClickLimitBreak(Network.UserCardInfo userCard, Network.EndContentMissionInfo missionInfo)
        {
            string userCardId = userCard.id;
            // The second response object is passed to missionHelper.UpdateCheckedMission; the
            // first is unused.
            Network.EndContentLimitBreakConnection conn = new Network.EndContentLimitBreakConnection(userCardId, missionInfo.ecMissionId, (dto, dto2) =>
            {
                this.missionHelper.UpdateCheckedMission(dto2, false);
                return true;
            });
            yield return conn;
            if (!conn.IsSuccess)
            {
                _isBusy = false;
                yield break;
            }
            _clearMissionInfo = missionInfo;
            _allClearedStage = DalnomexDataManager.GetMaster().GetEndContentStageInfo(missionInfo.ecStageId);

            Network.UserCardInfo afterCard = DalnomexDataManager.GetUser().GetUserCard(userCardId);
            // The animation runs from the previous phase to the current one; a card now at phase 3
            // animates from 2 to 3.
            global::Home.Card.CardLimitBreakAnimationParameter lbParam = new global::Home.Card.CardLimitBreakAnimationParameter(afterCard, afterCard.phase - 1, afterCard.phase, CreateECMapParam());

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION, lbParam);
        }

        /// <summary>
        /// Claims the reward of a finished mission. EVOLUTION and LIMITBREAK are excluded because
        /// they are cleared through OnClickEvolution. A missing or already cleared progress entry,
        /// or progress below detail.value, does nothing. For example, with a value of 10, progress
        /// 9 is ignored and progress 10 proceeds.
        /// </summary>
        public void OnClickReceive(Network.EndContentMissionInfo missionInfo)
        {
            if (_isBusy || missionInfo == null || missionInfo.category == EcMissionCategory.EVOLUTION || missionInfo.category == EcMissionCategory.LIMITBREAK)
            {
                return;
            }
            Network.EndContentProgressMissionInfo progressMission = DalnomexDataManager.GetEndContentData().GetMission(missionInfo.ecMissionId);
            if (progressMission == null || progressMission.isCleared || progressMission.progress < missionInfo.detail.value)
            {
                return;
            }
            _isBusy = true;
            StartCoroutine(_OnClickReceive(missionInfo));
        }

        /// <summary>
        /// COLLECT_ITEM missions ask for confirmation first, and Cancel ends the flow with input
        /// re-enabled. Then the clear connection runs, and a failure just releases _isBusy. With
        /// rewards, a result window holds input until OK. Either way, the stage list is rebuilt
        /// from _ecStageId before _isBusy is released.
        /// </summary>
        private IEnumerator _OnClickReceive(Network.EndContentMissionInfo missionInfo)
        {
            if (missionInfo.category == EcMissionCategory.COLLECT_ITEM)
            {
                bool collectItemWait = false;
                bool confirm = false;
                EndContentMissionConfirmWindow confirmWindow = EndContentMissionConfirmWindow.Create(this.gameObject, missionInfo);
                confirmWindow.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                {
                    confirmWindow.Close();
                    confirm = collectItemWait = true;
                });
                confirmWindow.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                {
                    confirmWindow.Close();
                    collectItemWait = true;
                });

                confirmWindow.Open();

                yield return new WaitUntil(() => { return collectItemWait; });
                if (!confirm)
                {
                    _isBusy = false;
                    SetEnableInputAction(true);
                    yield break;
                }
            }

            Network.EndContentMissionClearConnection conn = new Network.EndContentMissionClearConnection(missionInfo.ecMissionId, dto => true);

            yield return conn;
            if (!conn.IsSuccess)
            {
                _isBusy = false;
                yield break;
            }
            if (missionInfo.rewards != null && Network.RewardHelper.Divide(missionInfo.rewards.normal).Count > 0)
            {
                SetEnableInputAction(false);
                EndContentMissionResultWindow w = EndContentMissionResultWindow.Create(this.gameObject, missionInfo);
                w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    w.Close();
                    SetEnableInputAction(true);
                    _stage.Resetup(_ecStageId);
                    _isBusy = false;
                });

                w.Open();
            }
            else
            {
                _stage.Resetup(_ecStageId);
                _isBusy = false;
            }
        }

        /// <summary>
        /// Accepts only STORY missions, and only while no other flow is running.
        /// </summary>
        public void OnClickStory(Network.EndContentMissionInfo missionInfo)
        {
            if (_isBusy || missionInfo == null || missionInfo.category != EcMissionCategory.STORY)
            {
                return;
            }
            _isBusy = true;
            StartCoroutine(_OnClickStory(missionInfo));
        }

        /// <summary>
        /// Starts the story on the server and opens the script view. The flow stops if the
        /// connection fails or returns no script text. When first-time rewards come back, the
        /// mission is stored so StartTasks shows its reward window after returning.
        /// </summary>
        private IEnumerator _OnClickStory(Network.EndContentMissionInfo missionInfo)
        {
            Network.EndContentStoryInfo story = DalnomexDataManager.GetMaster().GetEndContentStory(missionInfo.detail.targetId);
            StoryStartEcStoryResponseDto res = null;
            Network.StoryStartEndContentConnection conn = new Network.StoryStartEndContentConnection(story.ecStoryId, true, dto =>
            {
                res = dto;
                return true;
            });
            yield return conn;
            if (!conn.IsSuccess || res == null || string.IsNullOrEmpty(res.content))
            {
                _isBusy = false;
                yield break;
            }
            if (res.first_time_rewards != null && res.first_time_rewards.normal != null)
            {
                _clearMissionInfo = missionInfo;
            }
            ScriptDisplayParameter sdp = new ScriptDisplayParameter();
            sdp.Type = StoryType.OTHER;
            sdp.ScriptText = res.content;
            sdp.OnScriptEnd = OnECStoryEnd;
            sdp.rewards = res.first_time_rewards;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, sdp);
        }

        private EndContentMapParameter CreateECMapParam()
        {
            return new EndContentMapParameter(_ecId, _ecStageId);
        }

        /// <summary>
        /// The success flag is ignored; the map is always reopened with the same end content and
        /// stage.
        /// </summary>
        private void OnECStoryEnd(bool success)
        {
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_MAP, CreateECMapParam());
        }

        /// <summary>
        /// Ties the busy flag to input, and also turns scrolling of the stage list on or off.
        /// </summary>
        public override void SetEnableInputAction(bool enable)
        {
            _isBusy = !enable;
            _stage.listAreaScrollable = enable;
        }

        public enum OPE_TYPE
        {
            MAP,
            STAGE,
        }
    }
}

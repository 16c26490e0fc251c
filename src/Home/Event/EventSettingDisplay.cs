/*
 * Event version of the battle setup screen: it maps each SelectState to its content panel,
 * restores an earlier selection from the incoming parameter, and steps through area, stage, deck,
 * support and confirm choices. When the screen opens, UpdateEventStatus looks up the selected
 * event's summary, fetches its status from the server and then asks once per event whether this is
 * the first access, storing the answer in the shared hint dictionary that ShowEventHintWindow
 * reads and clears. Each select method returns early unless isSwitchable is true, which is set
 * when enabling completes. The big boss background follows isBigBossEvent on enable and on each
 * content change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Home.BattleSetting;
using Home.Card;
using Network;
using Dalnomex.Api;

namespace Home.Event
{
    public class EventSettingDisplay : BattleSettingDisplayBase
    {
        #region serialize variable
        /// <summary>
        /// Each of these panels is registered under its SelectState by SetDisplayConfig.
        /// </summary>
        [SerializeField]
        protected SelectEventContent eventSelect;
        [SerializeField] 
        protected EventStageContent eventStage;
        [SerializeField]
        protected EventDeckContent eventDeck;
        [SerializeField]
		protected EventWinnerDeckContent winnerDeck;
        [SerializeField]
        protected EventStageInfoContent stageInfo;
        [SerializeField]
        protected EventSupportContent eventSupport;
		[SerializeField]
		protected EventConfirmContent eventConfirm;
		/// <summary>
		/// Shown only for a big boss event; hidden on disable and before each status refresh.
		/// </summary>
		[SerializeField]
		private GameObject bigBossBg;
		#endregion serialize variable
		/// <summary>
		/// Shares the global hint state dictionary; writes back to DalnomexDataManager keep it stored.
		/// </summary>
		private Dictionary<string, bool> _FirstHintState = DalnomexDataManager.EventFirstHintState;
		
        protected override HomeSceneManager.DisplayState displayState { get { return HomeSceneManager.DisplayState.EVENT_SETTING; } }
        protected override GameEnum.BattleType battleType { get { return GameEnum.BattleType.EVENT; } }

        public EventSummaryInfo selectedEventInfo { get; private set; }
        public EventDataInfo eventStatus { get; private set; }

		/// <summary>
		/// False while no status is loaded, so it also reads false between a status reset and the
		/// server reply.
		/// </summary>
		public bool isBigBossEvent
		{
			get
			{
				if (eventStatus == null || eventStatus.eventType != GameEnum.EventType.BIG_BOSS) return false;
				return true;
			}
		}

		/// <summary>
		/// Null when the display was opened without a BattleSettingParameter, since `as` yields
		/// null for other types.
		/// </summary>
		public BattleSettingParameter parameter
		{
			get
			{
				return Parameter.parameter as BattleSettingParameter;
			}
		}

        #region override method
        /// <summary>
        /// The map built here is what SelectStageInfo and InitSupporterCell look panels up in.
        /// </summary>
        protected override void SetDisplayConfig()
        {
            _contents = new Dictionary<SelectState, BattleSettingContentBase>
            {
                { SelectState.AREA, eventSelect },
                { SelectState.STAGE, eventStage },
                { SelectState.DECK, eventDeck },
                { SelectState.WINNER_DECK, winnerDeck },
                { SelectState.STAGE_INFO, stageInfo },
                { SelectState.SUPPORT, eventSupport },
                { SelectState.CONFIRM, eventConfirm },
            };
        }

        protected override void BattleSettingOnStart()
        {
            // Nothing do
        }

        /// <summary>
        /// Starts from the area step with no event loaded; a parameter with select data overrides
        /// the target step and return type, and each selection field is copied only when the
        /// parameter carries a value, so empty ids and null decks keep their current values.
        /// </summary>
        protected override void GetDisplayParams()
        {
            base.GetDisplayParams();
            currentState = SelectState.AREA;
            selectedEventInfo = null;
            eventStatus = null;

            var param = this.parameter;
            if (param == null || param.selectData == null) return;

            currentState = param.targetState;
            returnType = param.returnType;
            // Returning to the area step only marks an area as chosen; the stored ids are not
            // restored.
            if (currentState == SelectState.AREA)
            {
                hasAreaSelected = true;
                return;
            }

            if (!string.IsNullOrEmpty(param.selectData.areaId))
            {
                selectedAreaId = param.selectData.areaId;
            }

            // Difficulty is taken only together with a stage id.
            if (!string.IsNullOrEmpty(param.selectData.stageId))
            {
                selectedStageId = param.selectData.stageId;
                selectedDifficulty = param.selectData.difficulty;
            }

            if (param.selectData.selectDeck != null)
            {
                selectedUserDeck = param.selectData.selectDeck;
            }

            if (param.winnerDeck != null)
            {
                selectedWinnerDeck = param.winnerDeck;
            }

            if (param.selectData.suppoter != null)
            {
                selectedSupporter = param.selectData.suppoter;
            }

            if (param.reservedSupporters != null)
            {
                this.supporters = param.reservedSupporters;
            }
        }

        /// <summary>
        /// The background is hidden while the status loads and shown again only if the fetched
        /// event is a big boss event.
        /// </summary>
        protected override IEnumerator BattleSettingEnableStart()
        {
			bigBossBg.gameObject.SetActive (false);
			yield return StartCoroutine(UpdateEventStatus());
			if (isBigBossEvent) bigBossBg.gameObject.SetActive (true);
        }

        protected override void BattleSettingEnableComplete()
        {
            this.isSwitchable = true;
        }

        protected override IEnumerator BattleSettingDisableStart()
        {
			yield break;
        }

        protected override void BattleSettingDisableComplete()
        {
			bigBossBg.gameObject.SetActive (false);
		}

		protected override void OnContentChange(SelectState target)
		{
			if (isBigBossEvent)
			{
				bigBossBg.gameObject.SetActive (true);
			}
			else
			{
				bigBossBg.gameObject.SetActive (false);
			}
		}
        #endregion override method

        /// <summary>
        /// Clears event data and totals first, so an early exit leaves nothing from the previous
        /// area; an id with no summary also clears selectedAreaId. The callback stores the response
        /// in the data manager, reads the event status back from it, and returns false on a null
        /// response.
        /// </summary>
        public IEnumerator UpdateEventStatus()
        {
            selectedEventInfo = null;
            eventStatus = null;
            totalRank = 0;
            totalScore = 0;

            if (string.IsNullOrEmpty(selectedAreaId))
            {
                yield break;
            }

            selectedEventInfo = DalnomexDataManager.GetEventSummary(selectedAreaId);
            if (selectedEventInfo == null)
            {
                selectedAreaId = null;
                yield break;
            }

            var connection = new EventGetConnection(selectedAreaId, (EventGetResponseDto dto) =>
            {
                if (dto == null) return false;
                DalnomexDataManager.Instance.UpdateEventStatus(dto);
                eventStatus = DalnomexDataManager.GetEventStatus(selectedAreaId);
                return true;
            });
            // Yielding on the connection waits for the request; the first access check runs only
            // after it succeeds.
            yield return connection;
            if (!connection.IsSuccess) yield break;
			yield return StartCoroutine (CheckFirstAccess ()); //ロード中に裏で呼び出してセーブする処理
		}

        #region select method
        /// <summary>
        /// ResetArea and SelectArea both clear the stage and fall back to NORMAL difficulty;
        /// ResetArea also clears the area id and goes to the area step.
        /// </summary>
        public void ResetArea()
        {
            if (!isSwitchable) return;
            selectedAreaId = null;
            selectedEventInfo = null;
            eventStatus = null;
            selectedStageId = null;
            selectedDifficulty = GameEnum.Difficulty.NORMAL;
            StartCoroutine(_ChangeContent(SelectState.AREA));
        }

        public override void SelectArea(string areaId)
        {
            if (!isSwitchable) return;
            selectedAreaId = areaId;
            selectedEventInfo = null;
            eventStatus = null;
            selectedStageId = null;
            selectedDifficulty = GameEnum.Difficulty.NORMAL;
            StartCoroutine(_ChangeContent(SelectState.STAGE));
        }

        public override void SelectStage(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL)
        {
            if (!isSwitchable) return;
            selectedStageId = stageId;
            selectedDifficulty = diffculty;
            StartCoroutine(_ChangeContent(SelectState.DECK));
        }

        public override void SelectStageInfo(string stageId, GameEnum.Difficulty diffculty = GameEnum.Difficulty.NORMAL, bool isBack = false)
        {
            if (!isSwitchable) return;
            selectedStageId = stageId;
            selectedDifficulty = diffculty;
            // A forward visit resets the info tab index; coming back with isBack true keeps the
            // tab that was open.
            if (!isBack)
            {
                var tabContent = this._contents[SelectState.STAGE_INFO] as EventStageInfoContent;
                tabContent.InitTabIndex();
            }
            StartCoroutine(_ChangeContent(SelectState.STAGE_INFO));
        }

        public override void SelectTotalRanking()
        {
            if (!isSwitchable) return;
            StartCoroutine(_ChangeContent(SelectState.RANKING));
        }

        public override void SelectReward()
        {
            if (!isSwitchable) return;
            StartCoroutine(_ChangeContent(SelectState.REWARD));
        }
        
        /// <summary>
        /// Opens the deck screen with a snapshot to return to; the snapshot's deck is cleared, so
        /// GetDisplayParams on return leaves selectedUserDeck unchanged rather than restoring the
        /// old value.
        /// </summary>
        public override void SelectDeckChange()
        {
            if (!isSwitchable) return;
            var param = CreateCurrentData(ReturnType.DECK);
            if (param != null && param.selectData != null)
            {
                param.selectData.selectDeck = null;
            }
            var deckParam = new CardDeckDisplay.DeckDisplayParameter(selectedUserDeck);
            deckParam.fromDisplay = HomeSceneManager.DisplayState.EVENT_SETTING;
            deckParam.returnParameter = param;
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_DECK, deckParam, null, false);
        }

        public override void SelectWinnerDeck(WinnerDeckParam winnerDeck)
        {
            if (!isSwitchable)
                return;
			
            selectedWinnerDeck = winnerDeck;
            StartCoroutine(_ChangeContent(SelectState.WINNER_DECK));
        }

        /// <summary>
        /// Picking a deck drops any supporter. Stages whose mode has no support go straight to
        /// confirm; a stage id with no master entry leads to the support step.
        /// </summary>
        public override void SelectDeck(GameEnum.DeckType deckType)
        {
            if (!isSwitchable) return;
            selectedUserDeck = deckType;
            selectedSupporter = null;
            var stage = DalnomexDataManager.GetMaster().GetStageInfo(selectedStageId);
            if (stage != null && stage.mode.isNoSupport)
            {
                StartCoroutine(_ChangeContent(SelectState.CONFIRM));
            }
            else
            {
                StartCoroutine(_ChangeContent(SelectState.SUPPORT));
            }
        }

        /// <summary>
        /// A null supporter is allowed and still moves to confirm.
        /// </summary>
        public override void SelectSupporter(SupporterInfo suppoterInfo = null)
        {
            if (!isSwitchable) return;
            selectedSupporter = suppoterInfo;
            StartCoroutine(_ChangeContent(SelectState.CONFIRM));
        }

        /// <summary>
        /// Does nothing until an event summary has been loaded.
        /// </summary>
        public void SelectEventTop()
        {
            if (!isSwitchable) return;
            if (this.selectedEventInfo == null) return;
            EventHelper.TrySwitchEventTop(homeManager, this.selectedEventInfo.eventId, null, manager.ui.backButton.clicked);
        }
        #endregion select method
		
		/// <summary>
		/// 初回起動時表示Checkの為の処理
		/// </summary>
		/// <returns></returns>
		public IEnumerator CheckFirstAccess()
		{
			// Asks the server only for events with no stored answer; a null response stores
			// nothing, so the question is asked again on the next check. The finish callback is
			// empty.
			if(!_FirstHintState.ContainsKey(eventStatus.eventId))
			{
				yield return manager.StartCoroutine(ExecuteFirstAccessAPI (eventStatus.eventId, (bool b) => {}, (EventCheckFirstAccessResponseDto dto) => {
					if (dto == null) return false;
					EventCheckFirstAccessInfo info = new EventCheckFirstAccessInfo(dto);
					_FirstHintState.Add(eventStatus.eventId, info.isFirstAccess);
					DalnomexDataManager.EventFirstHintState = _FirstHintState;
					return true;
				}));
			}
		}
		/// <summary>
		/// Runs the connection, passing each response to OnSuccess, then reports to Onfinished
		/// whether the request succeeded.
		/// </summary>
		private static IEnumerator ExecuteFirstAccessAPI(string event_id, Action<bool> Onfinished, Func<EventCheckFirstAccessResponseDto, bool> OnSuccess)
		{
			var connection = new EventCheckFirstAccessConnection (event_id, (EventCheckFirstAccessResponseDto dto) => {
				return OnSuccess(dto);
			} );
			yield return connection;
			Onfinished( connection.IsSuccess );
		}
		
		/// <summary>
		/// Shows nothing if the event's first access answer has not been stored yet. After showing,
		/// the flag is set false so the hint never shows twice.
		/// </summary>
		public void ShowEventHintWindow()
		{
			if(null != eventStatus && _FirstHintState.ContainsKey(eventStatus.eventId) && _FirstHintState[eventStatus.eventId] == true)
			{
				manager.popupTutorialController.Show(PopupTutorialType.EVENT, eventStatus.howToPlayIds, null, null);
				this._FirstHintState[eventStatus.eventId] = false;
				DalnomexDataManager.EventFirstHintState = _FirstHintState;
			}
		}

        /// <summary>
        /// Returns the cached supporter cell if there is one; otherwise the deck panel creates a
        /// cell, which is passed to SetSupporterCell and returned. Null if the deck panel is not a
        /// BattleSelectDeck.
        /// </summary>
        public override DeckMemberModule InitSupporterCell()
        {
            if (this.suppoterInfoCell != null)
            {
                return this.suppoterInfoCell;
            }

            var deckContent = this._contents[SelectState.DECK] as BattleSelectDeck;
            if (deckContent == null)
            {
                return null;
            }

            var cell = deckContent.CreateSuppoterCell();
            SetSupporterCell(cell);
            return cell;
        }

        /// <summary>
        /// Snapshots the current state, selections and winner deck into a parameter;
        /// GetDisplayParams reads the same fields back when the display is reopened with it.
        /// </summary>
        public override BattleSettingParameter CreateCurrentData(ReturnType type)
        {
            var data = new BattleSettingDto();
            data.areaId = selectedAreaId;
            data.stageId = selectedStageId;
            data.difficulty = selectedDifficulty;
            data.selectDeck = selectedUserDeck;
            data.suppoter = selectedSupporter;

            var param = new BattleSettingParameter(currentState, data, type);
            param.SetWinnerDeck(this.selectedWinnerDeck);

            return param;
        }
    }
}

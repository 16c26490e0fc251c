/*
 * Runs the event top screen of the home scene. OnStart connects the view's buttons to the
 * navigation handlers below and hides the display. Each time the display is enabled, the coroutine
 * reads the EventTopParameter, refetches event data when arriving by the back button, picks the
 * back-button target, checks first access, sets the BGM and finally starts the view.
 * OnHomeEnableComplete shows the how-to-play tutorial once per event through the shared first-hint
 * dictionary. Handlers that leave for child screens attach a new EventTopParameter holding the
 * event info and _fromState, so coming back restores the same back target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Home.Event {
	public class EventTopDisplay : HomeDisplayBase {
		[SerializeField]
		private QuestEventView _questEventView = null;

		[SerializeField]
		private AchievementRewardWindow _eventRewardPopup = null;

		/// <summary>
		/// Parameter for the event on screen; set when the display is enabled and replaced by
		/// DataUpdate, and read by every handler.
		/// </summary>
		private EventTopParameter _changeDisplayParam;
		/// <summary>
		/// Screen the back button returns to; copied into each return parameter so a child screen
		/// can hand it back.
		/// </summary>
		private HomeSceneManager.DisplayState _fromState;
		/// <summary>
		/// This is the shared dictionary object, so adding or clearing an entry here also changes
		/// what DalnomexDataManager holds before it is assigned back.
		/// </summary>
		private Dictionary<string, bool> _FirstHintState = DalnomexDataManager.EventFirstHintState;
		
		// Use this for initialization
		public override void OnStart() {
			RegisterScene(HomeSceneManager.DisplayState.EVENT_TOP);
			_questEventView.GoQuest = GoQuest;
			_questEventView.GoExchange = GoExchange;
			_questEventView.GoBoxGacha = GoBoxGacha;

			_questEventView.HowToPlay = HowToPlayOnClick;
			_questEventView.Hint = HintOnClick;

			_questEventView.Mission = MissionOnClick;

			_questEventView.OpenScoreRewardWindow = OpenScoreRewardWindow;

			_questEventView.GoRankingReward = GoBigBossRankingReward;

			SetActive(false);
		}
		
		protected override IEnumerator OnHomeEnableStartCoroutine() {
			// The cast yields null when no parameter or another type was passed, and the coroutine
			// then stops before any setup.
			_changeDisplayParam = Parameter.parameter as EventTopParameter;

			if (_changeDisplayParam == null) {
				Debug.Log("Event Call Parameter Is Null!!");
				yield break;
			}

			// On a back-button return the event data is refetched, and DataUpdate swaps
			// _changeDisplayParam, so every later line reads the new info.
			if (manager.changeDisplayFromBackButton) {
				yield return DataUpdate(_changeDisplayParam.info.eventId);
			}

			// A carried ReturnParam wins; otherwise the current state is used on a normal entry,
			// while a back-button entry without one keeps _fromState from the previous visit.
			if(_changeDisplayParam.ReturnParam != null){
				var returnParam = _changeDisplayParam.ReturnParam as EventTopParameter;
				_fromState = returnParam.fromState;
			}else if(!manager.changeDisplayFromBackButton){
				_fromState = manager.currentState;
			}

			// Coming from EVENT_SETTING, back reopens stage selection for this event's area with
			// return type EVENT_TOP; any state other than EVENT_SETTING or QUEST_TOP becomes
			// MY_PAGE.
			if(_fromState == HomeSceneManager.DisplayState.EVENT_SETTING){
				var selectData = new BattleSetting.BattleSettingDto(){
					areaId = _changeDisplayParam.info.areaId
				};
				var state = BattleSetting.SelectState.STAGE;
				var returnParam = new BattleSetting.BattleSettingParameter(
					state, selectData, BattleSetting.ReturnType.EVENT_TOP);
				_fromState = HomeSceneManager.DisplayState.EVENT_SETTING;
				manager.ui.backButton.ClickOverrideAction = () => {
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_SETTING,returnParam);
				};
			}else if(_fromState == HomeSceneManager.DisplayState.QUEST_TOP){
				_fromState = HomeSceneManager.DisplayState.QUEST_TOP;
				manager.ui.backButton.ClickOverrideAction = () => {
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP);
				};
			}else{
				_fromState = HomeSceneManager.DisplayState.MY_PAGE;
				manager.ui.backButton.ClickOverrideAction = () => {
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
				};
			}

			// This must finish before OnHomeEnableComplete, which reads _FirstHintState by event
			// id and skips the tutorial if the entry is missing.
			yield return CheckFirstAccess(_changeDisplayParam.info.eventId);

			// bgmType is set only when the event names a track, and playback starts only if a
			// different file is playing, so returning from a child screen keeps the track running.
			if (!string.IsNullOrEmpty(_changeDisplayParam.info.bgm)) {
				bgmType = HomeSceneManager.BGMType.EVENT_TOP;
				if (TalsaRa.SoundManager.GetPlayingBGMFile() != _changeDisplayParam.info.bgm) {
					manager.PlayBgm(_changeDisplayParam.info.bgm);
				}
			}

			// The view starts last so it sees the refreshed info and final state.
			yield return _questEventView.OnStart(this, _changeDisplayParam.info);
		}

		protected override void OnHomeEnableComplete() {
			manager.ui.help.Setup("event_top");
			manager.ui.help.SetLocalPositionY(72f);
			manager.ui.backButton.SetActive(true);

			// The tutorial needs an entry that is true and an event that is not finished; after
			// showing, the flag is set false and written back so later visits skip it.
			if (_FirstHintState.ContainsKey(_changeDisplayParam.info.eventId)
				&& _FirstHintState[_changeDisplayParam.info.eventId]
				&& !_changeDisplayParam.info.term.IsFinished)
			{
				manager.popupTutorialController.Show(PopupTutorialType.EVENT,
					_changeDisplayParam.info.howToPlayIds);
				_FirstHintState[_changeDisplayParam.info.eventId] = false;
				DalnomexDataManager.EventFirstHintState = _FirstHintState;
			}
			_questEventView.OnDisplayEnableComplete();
		}

		protected override void OnHomeDisableComplete() {
			_questEventView.Reset();
		}

		/// <summary>
		/// The first callback is ignored; a null dto returns false and keeps the old parameter,
		/// otherwise a new one is built from the status the data manager holds for this id.
		/// </summary>
		IEnumerator DataUpdate(string eventId){
			yield return manager.StartCoroutine(EventHelper.ExecuteTopAPI(eventId, (b) => {}, dto => {
				if(dto == null){
					return false;
				}
				_changeDisplayParam = new EventTopParameter(
					DalnomexDataManager.GetEventStatus(eventId));
				return true;
			}));
		}

		/// <summary>
		/// The server is asked only for ids not yet in the dictionary; a null dto adds no entry, so
		/// the tutorial is skipped and the next visit asks again.
		/// </summary>
		IEnumerator CheckFirstAccess(string eventId) {
			if(!_FirstHintState.ContainsKey(eventId)){
				yield return manager.StartCoroutine(EventHelper.ExecuteFirstAccessAPI(eventId, (b) => {}, dto => {
					if(dto == null) {
						return false;
					}
					var info = new Network.EventCheckFirstAccessInfo(dto);
					_FirstHintState.Add(eventId, info.isFirstAccess);
					DalnomexDataManager.EventFirstHintState = _FirstHintState;
					return true;
				}));
			}
		}

		/// <summary>
		/// Opens event stage selection for the event's area with no stage, NORMAL difficulty and no
		/// deck or supporter; the return trip relies on the EVENT_SETTING branch above.
		/// </summary>
		void GoQuest() {
			var selectData = new BattleSetting.BattleSettingDto() {
				areaId = _changeDisplayParam.info.areaId,
				stageId = string.Empty,
				difficulty = GameEnum.Difficulty.NORMAL,
				selectDeck = null,
				suppoter = null
			};
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_SETTING,
					new BattleSetting.BattleSettingParameter(
						BattleSetting.SelectState.STAGE, selectData,
						BattleSetting.ReturnType.EVENT_TOP));
		}

		public void GoExchange() {
			var eventId = _changeDisplayParam.info.eventId;
			var exchangeInfo = DalnomexDataManager.GetMaster().GetExchangeInfo(eventId);
			// Without master exchange info for the event, the generic exchange screen opens with
			// no parameter.
			if (exchangeInfo == null) {
				Debug.Log("ExchangeInfo is Null id=" + eventId);
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE);
				return;
			}

			var packInfo = new List<Network.ExchangeListInfo>(_changeDisplayParam.info.exchangeList);
			var param = new ExchangeParameter(
				exchangeInfo, packInfo,
				GameEnum.ExchangeType.EVENT, false);
			// True when any item has a daily or monthly stock of 0 or more; inside the predicate
			// param.hasLimitItem still holds the constructor's value.
			param.hasLimitItem = packInfo.Exists(i =>
				(i.dailyStock >= 0 || i.monthlyStock >= 0) && !param.hasLimitItem);

			var returnParam = new EventTopParameter(_changeDisplayParam.info, _fromState);
			param.ReturnParam = returnParam;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_ITEM, param);
		}

		public void GoBoxGacha() {
			var param = new Gacha.BoxGachaDisplayParameter(_changeDisplayParam.info.eventId, _changeDisplayParam.info.boxGachaGroupId);
			var returnParam = new EventTopParameter(_changeDisplayParam.info, _fromState);
			param.ReturnParam = returnParam;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GACHA_BOX, param);
		}

		public void HowToPlayOnClick() {
			manager.popupTutorialController.Show(PopupTutorialType.EVENT,
				_changeDisplayParam.info.howToPlayIds);
		}

		public void HintOnClick() {
			manager.popupTutorialController.Show(PopupTutorialType.EVENT_HINT,
				_changeDisplayParam.info.hintsAndTipsIds);
		}

		public void MissionOnClick() {
			var param = new Mission.MissionEventDisplayParameter();
			// The mission screen receives eventMissionId, not eventId.
			param.eventId = _changeDisplayParam.info.eventMissionId;
			var returnParam = new EventTopParameter(_changeDisplayParam.info, _fromState);
			param.ReturnParam = returnParam;
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MISSION_EVENT, param);
		}

		private void OpenScoreRewardWindow() {
			// Nothing opens when info is null or there are no score rewards; BIG_BOSS events use
			// their own list window.
			if (_changeDisplayParam.info == null || _changeDisplayParam.info.scoreRewards.Count < 1) {
				Debug.LogError("reward info null");
				return;
			}

			if (_changeDisplayParam.info.eventType == GameEnum.EventType.BIG_BOSS) {
				_eventRewardPopup.OpenBigBossListWindow(gameObject, _changeDisplayParam.info.score,
				_changeDisplayParam.info.scoreRewards);
			} else {
				_eventRewardPopup.OpenListWindow(gameObject, _changeDisplayParam.info.score,
				_changeDisplayParam.info.scoreRewards);
			}
		}

		private void GoBigBossRankingReward() {
		}
	}
}

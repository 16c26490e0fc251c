/*
 * Runs a step-by-step quest selection screen that moves through area, stage, deck, supporter and
 * confirm contents, each a QuestSelectContentBase kept in a dictionary keyed by SelectState. On
 * enable it reads an optional QuestSelectParameter so it can resume at a saved state and
 * selection. It fetches event status when an event is current, sets up only the current content,
 * and picks the back-button action from the return type. Forward selections write choices into
 * selectedData and run coroutines that fade out the outgoing content, set up the incoming one,
 * fade it in and then update currentState; back transitions do the reverse. The isSwitchable flag
 * blocks input while a transition runs, and leaving for another display packs the current state
 * into a QuestSelectParameter so the screen can be restored later.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TalsaRa;
using DG.Tweening;
using Dalnomex;
using System.Collections.Generic;
using Network;
using Dalnomex.Api;
using Home.BattleSetting;
using Home.Card;
using Home.CardDetail;

namespace Home.Quest
{
	public class QuestSelectDisplay : HomeDisplayBase
	{
		/// <summary>
		/// Length in seconds (0.15) of every content, list, menu and back-button fade, so the
		/// tweens joined into one sequence all finish together.
		/// </summary>
		private const float CONTENT_FADE_DURATION = .15f;

		/// <summary>
		/// Help key passed to manager.ui.help.Setup each time the support state becomes visible.
		/// </summary>
		private static readonly string QUEST_SUPPORTER_HELP = "quest_support";

		private DisplayChanger _changer;

		/// <summary>
		/// Shared scroll list used by every content; it is cleared on each transition and rebuilt
		/// by the incoming content's SetupStart.
		/// </summary>
		[SerializeField] protected ListDragArea listDragArea;
		[SerializeField] protected ListDragObject listDragObject;

		[SerializeField] private UIPanel panel;
		/// <summary>
		/// Anchor the supporter cell is moved to when the support content is shown: by local y
		/// during the forward transition, by world position when going back.
		/// </summary>
		[SerializeField] private Transform suppoterInfoTarget;

		/// <summary>
		/// Hidden at the start of every forward and back transition.
		/// </summary>
		[SerializeField] private QuestNothingNotiController nothingNotiController;

		[SerializeField] private QuestSkillDetailPopup _skillPopup;

		[SerializeField] protected ScrollListTab scrollTab;

		[SerializeField] private AchievementRewardWindow _eventRewardPopup;

		// QuestSelectCommonのTopTouchLayer
		[SerializeField] BoxCollider touchLayer;

		// Content
		[SerializeField] QuestAreaContent area;
		[SerializeField] QuestStageContent stage;
		[SerializeField] QuestDeckContent deck;
		[SerializeField] QuestSupportContent support;
		[SerializeField] QuestConfirmContent confirm;

		// 対象ダンジョンのイベント情報、対象でない場合はNULL
		public Network.EventDataInfo eventData { get; private set; }

		public ListDragArea listArea { get { return listDragArea; } }
		/// <summary>
		/// Cached on first access of listAreaPanel, so GetComponent runs only once; its alpha is
		/// faded to 0 on the way out and reset to 1 before the next content builds its cells.
		/// </summary>
		private UIPanel _listAreaPanel;
		public UIPanel listAreaPanel {
			get {
				if (_listAreaPanel == null) {
					_listAreaPanel = listArea.GetComponent<UIPanel>();
				}
				return _listAreaPanel;
			}
		}
		public ListDragObject listObject { get { return listDragObject; } }
		public QuestSkillDetailPopup skillPopup { get { return _skillPopup; } }
		public ScrollListTab scrollTabList
		{
			get { return scrollTab; }
		}

		public HomeSceneManager homeManager { get { return manager; } }
		//現在選択しているdataが対象イベントストーリーかどうか
		public bool isSelectEventArea {
			// Returns false when either side has no area id, for example when eventData is null
			// because no event is running.
			get {
				if (selectedData == null || selectedData.areaId == null || eventData == null || eventData.areaId == null) {
					return false;
				}
				return eventData.areaId.Equals(selectedData.areaId);
			}
		}

		// 現在のステート
		Dictionary<SelectState, QuestSelectContentBase> contents;
		/// <summary>
		/// Changes only at the end of a transition or on enable, so during a fade it still names
		/// the outgoing content; CreateCurrentData and BackContentTransition read it.
		/// </summary>
		public SelectState currentState { get; private set; }

		/// <summary>
		/// Selection built up step by step (area, stage, difficulty, deck, supporter); after enable
		/// it is never null.
		/// </summary>
		public SelectQuestDto selectedData { get; private set; }

		/// <summary>
		/// Most recent forward tween sequence; OnHomeDisableComplete kills it so a fade cannot keep
		/// running after the display is left.
		/// </summary>
		Sequence commonSequence;

		/// <summary>
		/// How this display was entered; it decides the initial back action and whether the story
		/// reward window is shown, and CompleteStory resets it to NONE.
		/// </summary>
		ReturnQuestType returnType;

		/// <summary>
		/// First-clear rewards from the story connection, shown by CompleteStory when the display
		/// is re-entered with STAGE_STORY and cleared when that window is closed.
		/// </summary>
		RewardDto storyRewards;

		/// <summary>
		/// Blocks a second quest-start request while one is running; it is cleared on enable and
		/// when the connection fails.
		/// </summary>
		bool isConnecting;

		/// <summary>
		/// False until OnHomeEnableComplete and during every transition; each public Select method
		/// and BackContentTransition returns early while it is false.
		/// </summary>
		bool isSwitchable;

		/// <summary>
		/// Supporter cell that travels between the deck and support contents; SelectDeck and the
		/// enable path re-parent it under this display.
		/// </summary>
		public QuestDeckMemberModule suppoterInfoCell;

		// Unity -----------------
		public override void OnStart ()
		{
			// All five contents are registered before any of them is hidden, so enable can look
			// each one up by its state.
			RegisterScene (HomeSceneManager.DisplayState.QUEST_SELECT);

			// Init
			contents = new Dictionary<SelectState, QuestSelectContentBase> {
				{ SelectState.AREA, area },
				{ SelectState.STAGE, stage },
				{ SelectState.DECK, deck },
				{ SelectState.SUPPORT, support },
				{ SelectState.CONFIRM, confirm }
			};

			// Every content starts moved out with its panel disabled; enable later shows only the
			// one matching currentState.
			foreach (var content in contents) {
				content.Value.MoveContent (false);
				content.Value.panel.enabled = false;
			}

			// コンテンツの状態によらず、中央寄せ
			listArea.centerAlignmentIfFit = true;
			nothingNotiController.SetStatus (false);
			SetActive(false);
		}

		// Display Method --------------
		protected override IEnumerator OnHomeEnableStartCoroutine ()
		{
			// スキルポップアップを削除
			skillPopup.Hide ();

			// The touch layer blocks taps until OnHomeEnableCompleteTask turns it off after the
			// display has finished opening.
			touchLayer.enabled = true;
			listDragArea.ListClear ();
			listArea.ScrollEnable = false;
			// Cleared on each enable so a flag left set by an earlier quest-start attempt cannot
			// block the confirm button.
			isConnecting = false;

			// Data intialize
			currentState = SelectState.AREA;

			// Default music; switched below to END_CONTENT when the resumed selection belongs to
			// an EC-type area.
			bgmType = HomeSceneManager.BGMType.QUEST;

			if (this.scrollTabList != null)
			{
				this.scrollTabList.ClearTabList();
				this.scrollTabList.gameObject.SetActive(false);
			}

			var changeDisplayParam = Parameter.parameter as QuestSelectParameter;

			// A parameter means the display is being restored, for example after card detail, a
			// mission or a battle, so state, selection and return type come from it.
			if (changeDisplayParam != null) {
				currentState = changeDisplayParam.targetState;
				selectedData = changeDisplayParam.selectData;
				returnType = changeDisplayParam.returnType;

				// The area list type is set only when resuming at the area step or after a battle,
				// because those are the cases where the area list is shown again.
				if (currentState == SelectState.AREA || returnType == ReturnQuestType.BATTLE_END) {
					area.SetCurrentType (changeDisplayParam.targetAreaType, changeDisplayParam.targetAreaEventType);
				}
				// The EC music check runs only when PrepareData returns true and an area id is
				// present.
				if (selectedData != null && selectedData.PrepareData () && !string.IsNullOrEmpty (selectedData.areaId)){
					var area = DalnomexDataManager.GetMaster ().GetAreaInfo (selectedData.areaId);
					if (area != null && area.type == GameEnum.AreaType.EC){
						bgmType = HomeSceneManager.BGMType.END_CONTENT;
					}
				}
			} else {
				returnType = ReturnQuestType.NONE;
				area.SetCurrentType (GameEnum.AreaType.NORMAL);
				selectedData = new SelectQuestDto ();
			}

			// Guards against a parameter whose selectData is null, so later steps can write to
			// selectedData without null checks.
			if (selectedData == null) {
				selectedData = new SelectQuestDto ();
			}

			// When returning from a supporter's card detail, the supporter list saved by
			// SelectCardDetail is restored before the support content is set up.
			if (returnType == ReturnQuestType.SUPPORTER_CARD_DETAIL) {
				List<SupporterInfo> reservedSupporters = null;
				if (changeDisplayParam != null){
					reservedSupporters = changeDisplayParam.reservedSupporters;
				}
				yield return StartCoroutine (support.GetSuppoters (reservedSupporters));
			}

			// イベントのチェック
			var eventId = Home.Event.EventHelper.GetCurrentEventId ();

			// Cleared on every enable, so event-only actions stay disabled unless a current event
			// id is found and fetched below.
			eventData = null;

			if (!string.IsNullOrEmpty (eventId)) {
				// Waits for the event connection; its callback stores the result in the data
				// manager, and eventData is read back from there afterwards.
				yield return new Network.EventGetConnection (eventId,
					delegate(Dalnomex.Api.EventGetResponseDto dto) {
					DalnomexDataManager.Instance.UpdateEventStatus (dto);
					return true;
					}
				);
				eventData = DalnomexDataManager.GetEventStatus (eventId);
			}

			// CurrentContent setup
			foreach (var content in contents) {
				if (content.Key == currentState) {
					content.Value.MoveContent (true);
					yield return StartCoroutine (content.Value.SetupStart ());
					content.Value.SetupComplete ();
					content.Value.panel.enabled = true;
					content.Value.panel.alpha = 1;
				} else {
					content.Value.panel.enabled = false;
					content.Value.MoveContent (false);
					content.Value.panel.alpha = 0;
				}
			}

			// Falls back to the deck content's cell when no cell has been handed over yet by
			// SelectDeck.
			if (suppoterInfoCell == null) {
				suppoterInfoCell = deck.suppoterInfoCell;
			}

			// Puts the supporter cell straight back at the support anchor's height, with x and z
			// set to 0, without animation, as if the deck-to-support move had already played.
			if (returnType == ReturnQuestType.SUPPORTER_CARD_DETAIL) {
				suppoterInfoCell.TransformSuppoter(0);
				AddChildWithLocalTransform (suppoterInfoCell.gameObject);
				suppoterInfoCell.transform.position = new Vector3 (0, suppoterInfoTarget.position.y, 0);
				suppoterInfoCell.ChangeWidgetParents ();
			}

			// Widget Title
			if (currentState == SelectState.SUPPORT) {
				manager.ui.help.Setup (QUEST_SUPPORTER_HELP);
			} else if (currentState == SelectState.DECK || currentState == SelectState.CONFIRM) {
				manager.ui.menu.SetActive (false);
			}

			SetBackButtonPosition (currentState);

			// The initial back action follows the entry route. For example, a CONFIRM return whose
			// stage mode is isNoSupport goes back to the deck, because that route skipped the
			// support step; EVENT_TOP clears any override.
			switch (returnType) {
			case ReturnQuestType.STAGE:
			case ReturnQuestType.STAGE_STORY:
			case ReturnQuestType.BATTLE_END:
				manager.ui.backButton.ClickOverrideAction = BackToArea;
				break;
			case ReturnQuestType.DECK:
				manager.ui.backButton.ClickOverrideAction = BackToStage;
				break;
			case ReturnQuestType.SUPPORTER_CARD_DETAIL:
				manager.ui.backButton.ClickOverrideAction = BackToDeck;
				break;
			case ReturnQuestType.CONFIRM:
				if (!string.IsNullOrEmpty (selectedData.stageId)) {
					StageInfo stage = DalnomexDataManager.GetMaster ().GetStageInfo (selectedData.stageId);
					if (stage != null && stage.mode.isNoSupport) {
						manager.ui.backButton.ClickOverrideAction = BackToDeck;
						break;
					}
				}
				manager.ui.backButton.ClickOverrideAction = BackToSuppoter;
				break;
			case ReturnQuestType.EVENT_TOP:
				manager.ui.backButton.ClickOverrideAction = null;
				break;
			default:
				manager.ui.backButton.ClickOverrideAction = BackToTop;
				break;
			}
		}

		protected override void OnHomeEnableComplete ()
		{
			// The title is set only here, once setup is done, so it matches the state restored
			// above.
			manager.ui.title.ChangeTitle (GetStateTitleLocalize (currentState), doTween: true);

			// ストーリー演出を終了
			if (returnType == ReturnQuestType.STAGE_STORY) {
				CompleteStory (OnHomeEnableCompleteTask);
			} else {
				OnHomeEnableCompleteTask ();
			}
			// Scrolling stays off while the tutorial popup is shown, and the popup's close
			// callback turns it back on.
			listDragArea.ScrollEnable = false;
			manager.popupTutorialController.Show (PopupTutorialType.QUEST_SELECT, () => { 
				listDragArea.ScrollEnable = true;
			});
			// Only from this point do selection and back handlers accept input.
			this.isSwitchable = true;
		}

		private void OnHomeEnableCompleteTask()
		{
			listArea.ScrollEnable = true;
			touchLayer.enabled = false;
		}

		private void CompleteStory(System.Action callback)
		{
			// Resetting returnType first means the reward window can appear only once per story
			// return.
			returnType = ReturnQuestType.NONE;
			if (storyRewards == null) {
				callback();
				return;
			}

			// When there are no rewards, or the window cannot be created, the callback runs at
			// once; otherwise it runs from the OK button after the window closes and the rewards
			// are cleared.
			var window = BattleResultRewardWindow.Create (
				this.gameObject,
				BattleResultRewardWindow.BattleResultRewardType.FIRST_CLEAR,
				storyRewards);

			if (window == null)
			{
				callback();
				return;
			}
			window.AddButton<DalnomexCommonWindowBase> (
				DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
				()=> {
				window.Close ();
				storyRewards = null;
				callback();
			});
			window.Open ();
		}

		protected override IEnumerator OnHomeDisableStartCoroutine ()
		{
			// Puts the supporter cell back into the deck content before the display is torn down.
			deck.ResetSuppoterPosition ();
			yield break;
		}

		protected override void OnHomeDisableComplete ()
		{
			// Kill(false) stops the running fade without jumping it to its end values.
			if (commonSequence != null) {
				commonSequence.Kill (false);
				commonSequence = null;
			}

			QuestSelectContentBase currentContent;
			// Gives the content that is showing its end tasks, just as a normal transition would.
			if (contents.TryGetValue (currentState, out currentContent)) {
				currentContent.EndTaskStart ();
				currentContent.EndTaskComplete ();
			}

			if(scrollTabList != null)
			{
				this.scrollTabList.ClearTabList();
			}
			listDragArea.ListClear();
			manager.ui.backButton.alpha = 1;
		}

		// Event --------
		public void SelectArea (AreaInfo areaInfo)
		{
			// The area id is recorded even when the event-story branch below takes over the
			// screen.
			if (!isSwitchable) return;
			selectedData.areaId = areaInfo.areaId;
#region チュートリアル用分岐
			// When an event story switch happens, the stage transition is skipped.
			if (Home.Event.EventHelper.TrySwitchEventStory (this.manager, areaInfo.areaId, Home.Event.RETURN_TYPE.QUEST)) {
				return;
			}
#endregion
			StartCoroutine (AreaToStageTransition ());
		}

		public void SelectStage (StageInfo stageInfo, GameEnum.Difficulty diffculty)
		{
			if (!isSwitchable) return;
			selectedData.stageId = stageInfo.stageId;
			selectedData.difficulty = diffculty;
			// Stage and difficulty are stored before the transition, because the deck and later
			// steps read them from selectedData.
			StartCoroutine (StageToDeckTransition ());
		}

		public void SelectStageStory (StageInfo stageInfo, GameEnum.Difficulty difficulty)
		{
			if (!isSwitchable) return;
			selectedData.stageId = stageInfo.stageId;
			selectedData.difficulty = difficulty;
			StartCoroutine(_SelectStageStory(stageInfo));
		}
		private IEnumerator _SelectStageStory(StageInfo stageInfo)
		{
			string scriptText = string.Empty;
			MissionCheckResponseDto missionCheck = null;
			// The callback captures the script, first-clear rewards and mission check, and its
			// result reports whether any script text was received.
			var conn = new QuestStoryConnection(
				selectedData.stageId,
				(QuestStoryResponseDto dto, MissionCheckResponseDto mission) =>
				{
					scriptText = dto.content;
					storyRewards = dto.first_time_rewards;
					missionCheck = mission;
					return !string.IsNullOrEmpty(dto.content);
				}
			);
			yield return conn;
			// Any failure of the story request sends the player back to the title scene.
			if (!conn.IsSuccess)
			{
				DalnomexErrorUtility.ReturnToTitleScene();
				yield break;
			}

			var param = new ScriptDisplayParameter ();
			param.Type = GameEnum.StoryType.OTHER;
			param.ScriptText = scriptText;
			// StageStoryEnd re-enters this display with STAGE_STORY, so CompleteStory shows
			// storyRewards when the player comes back.
			param.OnScriptEnd = StageStoryEnd;
			param.missionCheckData = missionCheck;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.STORY_VIEW, param);
		}

		public void SelectMission ()
		{
			if (!isSwitchable) return;
			// Saved with STAGE, so on return the back button is set to BackToArea.
			var questParam = CreateCurrentData (ReturnQuestType.STAGE);
			var param = new Home.Mission.MissionDisplayParameter ();
			param.returnParam = questParam;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.MISSION, param);
		}

		public void SelectEventTop ()
		{
			if (!isSwitchable) return;
			if (eventData == null) { return; }
			// Pressing this again when the display was entered from event top returns NONE (plain back)
			// instead, so two displays never keep sending the player to each other.
			var returnType = this.returnType == ReturnQuestType.EVENT_TOP ? ReturnQuestType.NONE : ReturnQuestType.EVENT_TOP;
			var questParam = CreateCurrentData (returnType);
			// Sets the target area type to EVENT so that returning from the event top shows the
			// event area list.
			questParam.SetTargetAreaType(GameEnum.AreaType.EVENT, GameEnum.AreaEventDisplayType.EVENT);
			Home.Event.EventHelper.TrySwitchEventTop (manager, eventData.eventId, questParam);
		}

		public void StageStoryEnd (bool success)
		{
			// The success flag is ignored; the display is always re-entered with STAGE_STORY.
			var param = CreateCurrentData (ReturnQuestType.STAGE_STORY);
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.QUEST_SELECT, param);
		}

		public void SelectDeck (GameEnum.DeckType deckType, QuestDeckMemberModule suppoterCell)
		{
			if (!isSwitchable) return;
			suppoterInfoCell = suppoterCell;
			// worldPositionStays keeps the cell's on-screen position, so DeckToHelperTransition
			// can tween it from where it was toward the support anchor.
			suppoterInfoCell.transform.SetParent (this.transform, worldPositionStays: true);
			suppoterInfoCell.ChangeWidgetParents ();
			selectedData.selectDeck = deckType;
			StartCoroutine (DeckToHelperTransition ());
		}

		public void SelectNoSupportDeck (GameEnum.DeckType deckType)
		{
			if (!isSwitchable) return;
			selectedData.selectDeck = deckType;
			// Clearing the supporter makes _SelectConfirm send a null supporter id for decks that
			// take no support.
			selectedData.suppoter = null;
			StartCoroutine (DeckToConfirmTransition ());
		}

		public void SelectDeckChange()
		{
			if (!isSwitchable) return;
			var questParam = CreateCurrentData (ReturnQuestType.DECK);
			if (questParam != null && questParam.selectData != null) {
				questParam.selectData.selectDeck = null; // 詳細から戻ってきたときに反映されないように
			}
			// The deck screen opens on the currently selected deck and returns to quest select
			// with questParam.
			var deckParam = 
                new CardDeckDisplay.DeckDisplayParameter(selectedData.selectDeck)
			{
				fromDisplay = HomeSceneManager.DisplayState.QUEST_SELECT,
				returnParameter = questParam,
			};
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.CARD_DECK, deckParam);
		}

		public void SelectHelper (SupporterInfo suppoterInfo)
		{
			if (!isSwitchable) return;
			selectedData.suppoter = suppoterInfo;
			StartCoroutine (HelperToConfirmTransition ());
		}

		public void SelectCardDetail(UserCardInfo userCard, bool isSupporter, ReturnQuestType returnType)
		{
			if (!isSwitchable) return;
			QuestSelectParameter questParam = CreateCurrentData (returnType);
			ToCardDetailParameter cardDetailParam = null;
			if (isSupporter) {
				cardDetailParam = new ToCardDetailParameter (CardDetailModuleParameter.CreateSupporterCardParam (userCard));
			} else {
				// A player card is looked up again in user data by id, so the detail screen shows
				// the stored card and not the passed instance.
				cardDetailParam = new ToCardDetailParameter (CardDetailModuleParameter.CreateUserCardParam(DalnomexDataManager.GetUser().GetUserCard(userCard.id)));
			}
			cardDetailParam.returnParam = questParam;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.CARD_DETAIL, cardDetailParam);
		}

		public void SelectCardDetail(SupporterInfo supporter, List<SupporterInfo> supporters, bool isSupporter, ReturnQuestType returnType, int index)
		{
			if (!isSwitchable) return;
			// The supporter is recorded before the index check, so it stays selected even when the
			// index is out of range and no switch happens.
			selectedData.suppoter = supporter;
			QuestSelectParameter questParam = CreateCurrentData (returnType);
			questParam.SetReservedSupporters (supporters); // 詳細から戻った時、サポータを復元するため
			UserCardInfo card;
			// Index 0 or below picks the main card, and index n picks subCards[n - 1]. For
			// example, index 2 with three sub cards gives subCards[1], while index 4 gives nothing
			// and the method returns.
			if (index <= 0) {
				card = supporter.mainCard;
			} else if (index - 1 < supporter.subCards.Count) {
				card = supporter.subCards [index - 1];
			} else {
				return;
			}
			ToCardDetailParameter cardDetailParam = new ToCardDetailParameter (CardDetailModuleParameter.CreateSupporterCardParam (card));
			cardDetailParam.returnParam = questParam;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.CARD_DETAIL, cardDetailParam);
		}

		public void SelectConfirm ()
		{
			if (!isSwitchable) return;
			StartCoroutine (_SelectConfirm ());
		}
		private IEnumerator _SelectConfirm()
		{
			// Re-entry guard: a second tap while the request is running is ignored.
			if (this.isConnecting) { yield break; }
			this.isConnecting = true;

			var stageId   = selectedData.stageId;
			string supporterId = null;
			if (selectedData.suppoter != null) {
				// サポータいる場合は通信で相手のデッキ情報を渡す必要があるからuseridを渡す
				supporterId = selectedData.suppoter.user.userId;
			}
			// 期限日跨ぎチェック
			if (!DalnomexErrorUtility.TryCheckChangeDate())
			{
				yield break;
			}
			// The deck enum is sent as its name string; the supporter id is null when no supporter
			// was chosen.
			var conn = new QuestStartConnection(
				stageId,
				selectedData.selectDeck.ToString(),
				supporterId,
				QuestStartHelper.StartResponseCallbacks.OnQuestStart
				);
			yield return conn;
			// On failure the flag is cleared. An error code of condition.time.after_end goes to
			// quest top, and any other failure goes back to the title.
			if (!conn.IsSuccess)
			{
				this.isConnecting = false;
				// 開始時間前（回復クエスト以外) or UI制御ミス
				if (conn.connectionError != null && conn.connectionError.Error.code == "condition.time.after_end")
				{
					// クエストに遷移する。
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP);
				}
				else
				{
					DalnomexErrorUtility.ReturnToTitleScene();
				}
				yield break;
			}
			// The start voice comes from the leader of the selected deck; a null selectDeck
			// indexes with the enum's default value.
			TalsaRa.SoundManager.PlayAssetVoice(
				 DalnomexDataManager.GetMaster().GetSituationVoice(
					GameEnum.VoiceSituationType.QUEST_START,
					DalnomexDataManager.GetUser().GetUserDecks().userDecks[
						this.selectedData.selectDeck.GetValueOrDefault()
					].GetDeckLeaderId()));

			// シーン遷移
			StartCoroutine (manager.ChangeScene (ProjectScene.GameScene));
		}

		// Transition Event Detail ---
		private IEnumerator AreaToStageTransition ()
		{
			// Order shared by every forward transition: lock input, fade out, run end tasks of the
			// old content, build the new one, fade in, then unlock and update state.
			CommonTransitionStart (area, stage);

			commonSequence = DOTween.Sequence ();
			yield return CommonTransitionFadeOut (area, commonSequence).Play ().WaitForCompletion ();
			manager.ui.menu.SetActive (true);
			area.EndTaskStart ();
			SetBackButtonPosition (SelectState.STAGE);
			// The list panel was faded to 0; it must be visible again before the new content
			// builds its cells into the cleared list.
			listAreaPanel.alpha = 1;
			yield return StartCoroutine (stage.SetupStart ());

			// ステージ構築後、フェードイン開始まで
			manager.ui.backButton.SetActive (true);
			manager.ui.backButton.alpha = 0;

			commonSequence = DOTween.Sequence ();
			commonSequence = CommonTransitionFadeIn (stage, commonSequence);

			yield return commonSequence.Play ().WaitForCompletion ();

			manager.ui.backButton.ClickOverrideAction = BackToArea;
			CommonTransitionEnd (area, stage);
		}

		private IEnumerator StageToDeckTransition ()
		{
			CommonTransitionStart (stage, deck);

			commonSequence = DOTween.Sequence ();
			yield return CommonTransitionFadeOut (stage, commonSequence).Play ().WaitForCompletion ();
			manager.ui.menu.SetActive (false);
			stage.EndTaskStart ();
			SetBackButtonPosition (SelectState.DECK);
			listAreaPanel.alpha = 1;
			yield return StartCoroutine (deck.SetupStart ());

			// デッキの背景フェードインと遷移
			yield return new WaitForSeconds (.2f);

			// Built without a shared sequence, because no extra tween joins the fade-in here.
			commonSequence = CommonTransitionFadeIn (deck);

			yield return commonSequence.Play ().WaitForCompletion ();

			manager.ui.backButton.ClickOverrideAction = BackToStage;
			CommonTransitionEnd (stage, deck);
		}

		private IEnumerator DeckToHelperTransition ()
		{
			CommonTransitionStart (deck, support);

			yield return CommonTransitionFadeOut (deck).Play ().WaitForCompletion ();
			manager.ui.menu.SetActive (true);
			deck.EndTaskStart ();
			SetBackButtonPosition (SelectState.SUPPORT);
			listAreaPanel.alpha = 1;
			yield return StartCoroutine (support.SetupStart ());

			// The supporter fetch runs alongside the 0.3 second cell move; the fade-in waits for
			// both to finish.
			var supporterTask = StartCoroutine (support.GetSuppoters ());
			suppoterInfoCell.TransformSuppoter (0.3f);

			// Moves the cell to the anchor's local y over 0.3 seconds with an OutQuad ease.
			yield return suppoterInfoCell.transform.DOLocalMoveY (suppoterInfoTarget.localPosition.y, 0.3f).SetEase (Ease.OutQuad).WaitForCompletion ();

			Debug.Log (TextUtility.GetUnityColorString (Color.yellow, "Transformed"));

			yield return supporterTask;

			commonSequence = DOTween.Sequence ();
			commonSequence = CommonTransitionFadeIn (support, commonSequence);

			yield return commonSequence.Play ().WaitForCompletion ();
			manager.ui.help.Setup (QUEST_SUPPORTER_HELP);
			// The cell's button collider is enabled only once the tutorial is cleared.
			if (DalnomexDataManager.GetUser().IsClearTutorial()) {
				suppoterInfoCell.cellButton.enabledCollider = true;
			}
			manager.ui.backButton.ClickOverrideAction = BackToDeck;
			CommonTransitionEnd (deck, support);
			// isSwitchable is already true here; the coroutine only goes on to wait for the cell
			// animation.
			yield return new WaitUntil (() => !support.isCellAnimation);
		}

		private IEnumerator HelperToConfirmTransition ()
		{
			CommonTransitionStart (support, confirm);
			commonSequence = DOTween.Sequence ();
			// The supporter cell fades out together with the content, because the confirm content
			// does not show it.
			commonSequence.Join (DOTween.To (() => suppoterInfoCell.widget.alpha, x => suppoterInfoCell.widget.alpha = x, 0, CONTENT_FADE_DURATION));
			yield return CommonTransitionFadeOut (support, commonSequence).Play ().WaitForCompletion ();
			manager.ui.menu.SetActive (false);
			support.EndTaskStart ();
			SetBackButtonPosition (SelectState.CONFIRM);
			listAreaPanel.alpha = 1;
			yield return StartCoroutine (confirm.SetupStart ());

			yield return CommonTransitionFadeIn (confirm).Play ().WaitForCompletion ();
			manager.ui.backButton.ClickOverrideAction = BackToSuppoter;
			CommonTransitionEnd (support, confirm);
		}

		private IEnumerator DeckToConfirmTransition ()
		{
			CommonTransitionStart (deck, confirm);

			commonSequence = DOTween.Sequence ();
			// With no support step, the cell fades here, and back from confirm then returns to the
			// deck.
			commonSequence.Join (DOTween.To (() => suppoterInfoCell.widget.alpha, x => suppoterInfoCell.widget.alpha = x, 0, CONTENT_FADE_DURATION));
			yield return CommonTransitionFadeOut (deck, commonSequence).Play ().WaitForCompletion ();
			manager.ui.menu.SetActive (false);
			deck.EndTaskStart ();

			SetBackButtonPosition (SelectState.CONFIRM);
			listAreaPanel.alpha = 1;
			yield return StartCoroutine (confirm.SetupStart ());

			yield return CommonTransitionFadeIn (confirm).Play ().WaitForCompletion ();
			manager.ui.backButton.ClickOverrideAction = BackToDeck;
			CommonTransitionEnd (deck, confirm);
		}

		// Back Event Detail -----------
		public void BackToTop ()
		{
			// If the area has an EC stage entry, back goes to the end-content map at that stage
			// instead of quest top.
			if (selectedData != null && !string.IsNullOrEmpty(selectedData.areaId))
			{
				var maxEcStageId = DalnomexDataManager.GetEndContentData().GetEcStageByAreaId (selectedData.areaId);
				if (!string.IsNullOrEmpty(maxEcStageId))
				{
					var ecinfo = DalnomexDataManager.GetMaster().GetEndContentStageInfo(maxEcStageId);
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_MAP, new EndContent.EndContentMapParameter(ecinfo.ecId, ecinfo.ecStageId));
					return;
				}
			}

			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.QUEST_TOP);
		}

		public void BackToArea ()
		{
			// EC areas have no area list in this screen, so back from stage leaves through
			// BackToTop.
			if (selectedData != null && !string.IsNullOrEmpty(selectedData.areaId)) {
				var area = DalnomexDataManager.GetMaster().GetAreaInfo (selectedData.areaId);
				if (area != null && area.type == GameEnum.AreaType.EC) {
					BackToTop ();
					return;
				}
			}
			StartCoroutine (BackContentTransition (SelectState.AREA));
		}

		public void BackToStage ()
		{
			StartCoroutine (BackContentTransition (SelectState.STAGE));
		}

		public void BackToDeck ()
		{
			StartCoroutine (BackContentTransition (SelectState.DECK));
		}

		public void BackToSuppoter ()
		{
			StartCoroutine (BackContentTransition (SelectState.SUPPORT));
		}

		private IEnumerator BackContentTransition (SelectState target)
		{
			// Ignored while another transition is running; it sets the same flag that forward
			// transitions use.
			if (!this.isSwitchable) {
				yield break;
			}
			this.isSwitchable = false;

			// Indexing throws for a missing key; all five states were added in OnStart.
			QuestSelectContentBase targetContent = contents [target];
			QuestSelectContentBase currentContent = contents [currentState];

			nothingNotiController.Hide ();
			manager.ui.backButton.enabledCollider = false;
			manager.ui.help.Disable ();

			// The target is moved in first but stays invisible until its panel alpha is tweened to
			// 1 below.
			targetContent.MoveContent (true);

			Sequence seq = DOTween.Sequence ();
			seq.Join (DOTween.To (() => currentContent.panel.alpha, x => currentContent.panel.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => listAreaPanel.alpha, x => listAreaPanel.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.AppendCallback (() => {
				manager.ui.title.DisableTitle ();
			});

			yield return seq.Play ().WaitForCompletion ();

			// ListScroll & Cell list
			listArea.ListClear ();

			currentContent.EndTaskStart ();
			SetBackButtonPosition (target);
			// Going back to deck returns the supporter cell to the deck content; going back to
			// support places it under this display at the anchor.
			if (target == SelectState.DECK) {
				deck.ResetSuppoterPosition ();
				suppoterInfoCell.ChangeWidgetParents ();
			} else if (target == SelectState.SUPPORT) {
				suppoterInfoCell.TransformSuppoter (0);
				AddChildWithLocalTransform (suppoterInfoCell.gameObject);
				suppoterInfoCell.transform.position = suppoterInfoTarget.position;
				suppoterInfoCell.ChangeWidgetParents ();
			}


			listAreaPanel.alpha = 1;
			yield return StartCoroutine (targetContent.SetupStart ());

			// Supporters are fetched again, since the support list was cleared when it was left.
			if (target == SelectState.SUPPORT) {
				yield return StartCoroutine (support.GetSuppoters ());
			}

			// Back action update
			switch (target) {
			case SelectState.DECK:
				manager.ui.backButton.ClickOverrideAction = BackToStage;
				break;
			case SelectState.SUPPORT:
				manager.ui.backButton.ClickOverrideAction = BackToDeck;
				break;
			case SelectState.STAGE:
				if (returnType == ReturnQuestType.EVENT_TOP) {
					manager.ui.backButton.ClickOverrideAction = null;
				} else {
					manager.ui.backButton.ClickOverrideAction = BackToArea;
				}
				break;
			case SelectState.AREA:
				manager.ui.backButton.ClickOverrideAction = BackToTop;
				break;
			}

			// Widget Update and end of transition
			manager.ui.menu.SetActive (!(target == SelectState.CONFIRM || target == SelectState.DECK));

			seq = DOTween.Sequence ();
			seq.Join (DOTween.To (() => targetContent.panel.alpha, x =>  targetContent.panel.alpha = x, 1, CONTENT_FADE_DURATION));

			// The supporter cell fades back in only when returning to support, undoing the fade in
			// HelperToConfirmTransition.
			if (target == SelectState.SUPPORT) {
				seq.Join (DOTween.To (() => suppoterInfoCell.widget.alpha, x => suppoterInfoCell.widget.alpha = x, 1, CONTENT_FADE_DURATION));
			}

			seq.AppendCallback (() => {
				manager.ui.title.ChangeTitle (GetStateTitleLocalize (target), doTween: true);
			});

			yield return seq.Play ().WaitForCompletion ();
			if (target == SelectState.SUPPORT) {
				manager.ui.help.Setup (QUEST_SUPPORTER_HELP);
			}
			// Same finishing order as CommonTransitionEnd, with currentState updated before input
			// is unlocked.
			currentContent.EndTaskComplete ();
			targetContent.SetupComplete ();
			currentContent.MoveContent (false);

			currentState = target;
			manager.ui.backButton.enabledCollider = true;
			this.isSwitchable = true;
			yield break;
		}

		public List<UIWidget> GetCellWidgets ()
		{
			List<UIWidget> widgets = new List<UIWidget> ();
			List<ListRealCellBase> realCells = GetRealCells ();
			// Cells that do not implement IQuestRealCellBase are skipped, so the list can be
			// shorter than the cells in view.
			foreach (var cell in realCells) {
				IQuestRealCellBase questCell = cell as IQuestRealCellBase;
				if (questCell != null) {
					widgets.Add (questCell.animationBaseWidget);
				}
			}
			return widgets;
		}

		public List<ListRealCellBase> GetRealCells (bool allCells = false)
		{
			List<ListRealCellBase> cells = new List<ListRealCellBase> ();
			// With allCells every real cell is returned; otherwise only cells in view are
			// returned, flattened from their nested lists.
			if (allCells) {
				var realCells = listObject.GetRealCellsAll ();
				foreach (var cell in realCells) {
					cells.Add (cell);
				}
			} else {
				var realCellList = listObject.GetRealCellsInView ();
				foreach (var list in realCellList) {
					foreach (var cell in list) {
						cells.Add (cell);
					}
				}
			}
			return cells;
		}

		public QuestNothingNotiController GetNotiController ()
		{
			return nothingNotiController;
		}

		// Common
		public QuestSelectParameter CreateCurrentData (ReturnQuestType type)
		{
			// Packs the current state and selection so the target display can hand them back when
			// the player returns.
			return new QuestSelectParameter (currentState, selectedData, type);
		}

		void CommonTransitionStart (QuestSelectContentBase from, QuestSelectContentBase to)
		{
			// Locks input and the back button, raises the touch blocker and moves the incoming
			// content in before any fade starts.
			this.isSwitchable = false;
			manager.ui.backButton.enabledCollider = false;
			manager.ui.help.Disable ();
			touchLayer.enabled = true;
			to.MoveContent (true);
			nothingNotiController.Hide ();
		}

		void CommonTransitionEnd (QuestSelectContentBase from, QuestSelectContentBase to)
		{
			from.EndTaskComplete ();
			to.SetupComplete ();
			// currentState is taken from the incoming content's own selectState, not from a value
			// passed in.
			currentState = to.selectState;
			from.MoveContent (false);

			touchLayer.enabled = false;
			manager.ui.backButton.enabledCollider = true;
			this.isSwitchable = true;
		}

		/// <summary>
		/// The four 0.15 second fades run in parallel, and the callback clearing the list and title
		/// runs after them. Callers can pass a sequence that already holds extra tweens, such as
		/// the supporter cell fade.
		/// </summary>
		Sequence CommonTransitionFadeOut (QuestSelectContentBase content, Sequence seq = null)
		{
			if (seq == null) {
				seq = DOTween.Sequence ();
			}

			seq.Join (DOTween.To (() => listAreaPanel.alpha, x => listAreaPanel.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => content.panel.alpha, x => content.panel.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => manager.ui.menu.alpha, x => manager.ui.menu.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => manager.ui.backButton.alpha, x => manager.ui.backButton.alpha = x, 0, CONTENT_FADE_DURATION));
			seq.AppendCallback (() => {
				listArea.ListClear ();
				manager.ui.title.DisableTitle ();
			});

			return seq;
		}

		/// <summary>
		/// The list panel is not tweened here; callers set it to 1 before SetupStart.
		/// </summary>
		Sequence CommonTransitionFadeIn (QuestSelectContentBase content, Sequence seq = null)
		{
			if (seq == null) {
				seq = DOTween.Sequence ();
			}

			seq.Join (DOTween.To (() => content.panel.alpha, x => content.panel.alpha = x, 1, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => manager.ui.menu.alpha, x => manager.ui.menu.alpha = x, 1, CONTENT_FADE_DURATION));
			seq.Join (DOTween.To (() => manager.ui.backButton.alpha, x => manager.ui.backButton.alpha = x, 1, CONTENT_FADE_DURATION));
			seq.AppendCallback (() => {
				manager.ui.title.ChangeTitle (GetStateTitleLocalize (content.selectState), doTween: true);
			});

			return seq;
		}

		void SetBackButtonPosition (SelectState state)
		{
			switch (state) {
			case SelectState.CONFIRM:
				manager.ui.backButton.SetPosition (true);
				break;
			default:
				manager.ui.backButton.SetPosition (true);
				break;
			}
		}

		private string GetStateTitleLocalize (SelectState state)
		{
			// Any state without a case gets an empty title.
			switch (state) {
			case SelectState.AREA: return Localize.Get ("ui.header_title.quest_area");
			case SelectState.CONFIRM: return Localize.Get ("ui.header_title.quest_confirm");
			case SelectState.DECK: return Localize.Get ("ui.header_title.quest_deck");
			case SelectState.STAGE: return Localize.Get ("ui.header_title.quest_stage");
			case SelectState.SUPPORT: return Localize.Get ("ui.header_title.quest_supporter");
			default:
				return string.Empty;
			}
		}

		private GameEnum.DeckType GetCurrentDeckType()
		{
			var deckType = DalnomexDataManager.GetUser().GetUserDecks().currentDeck;
			if (selectedData != null){
				deckType = selectedData.selectDeck.GetValueOrDefault(deckType);
			}
			return deckType;
		}

		// コールバック系の操作可・不可
		public override void SetEnableInputAction(bool enable)
		{
			// While the tutorial popup is showing, scrolling is left as it is so it cannot be
			// switched back on underneath the popup.
			if (!manager.popupTutorialController.isShowing) {
				listDragArea.ScrollEnable = enable;
			}
		}

		public TutorialInfoController GetTutorialController()
		{
			return manager.TutorialManager.GetTutorialController();
		}

		public void ShowRewardListPopup ()
		{
			if (!isSwitchable) { return; }
			// Needs event data with at least one score reward; input is disabled while the list is
			// open and turned back on by the close callback.
			if (eventData == null || eventData.scoreRewards.Count < 1) { return; }
			SetEnableInputAction (false);
			_eventRewardPopup.OpenListWindow (
				this.gameObject,
				eventData.score,
				eventData.scoreRewards,
				() => {
					SetEnableInputAction(true);
		});
		}
	}
}

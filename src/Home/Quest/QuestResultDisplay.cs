/*
 * Runs the quest result screen after a battle. When the home scene becomes updatable, it loads the
 * quest end info, prepares the user and member result panels, and picks the result BGM.
 * ExecuteResult then runs a fixed chain of coroutines: clear animation, optional tutorial, user
 * result, member result, rewards and an optional supporter follow. Each step waits on a flag that
 * a window or button callback sets before the next step begins. The questEndData field feeds every
 * step, and isTowerDeckView, which the tower loss window can set, decides which screen
 * ChangeDisplay opens at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GalleTec;

using TalsaRa;
using Dalnomex.Api;
using GameEnum;
using Network;
using Game;
using Home.Gacha;
using Home.Tower;
using Home.Event;

namespace Home.Quest
{
	public class QuestResultDisplay : BattleResultDisplayBase
	{

		[SerializeField] private NewItemGetContent				newItemPrefab;
		[SerializeField] private QuestUserResultContent			userResultContent;
		[SerializeField] protected AchievementRewardWindow eventRewardWindow	= null;

		/// <summary>
		/// Filled only in OnHomeEnableStartTask, so ExecuteResult, its coroutines and ChangeDisplay
		/// must all run after that task.
		/// </summary>
		private QuestEndInfo                      questEndData;
		/// <summary>
		/// Reset to false at the start of ExecuteTowerResult and set only by the floor button of
		/// the tower loss window; ChangeDisplay then opens tower setting at STAGE_INFO instead of
		/// STAGE.
		/// </summary>
		private bool                              isTowerDeckView;

		//=========================================================
		//
		//=========================================================
		public override void OnStart()
		{
			RegisterScene (HomeSceneManager.DisplayState.QUEST_RESULT);
			this.enableFooter = false;
			SetActive(false);
		}
		
		// Homeの表示更新可能になったタイミング
		protected override void OnHomeEnableStartTask()
		{
			questEndData = DalnomexDataManager.GetQuestEndInfo(true);
			// resultType is copied from the end data so RandomPickPlayerCharacter and the base
			// class see the same battle outcome.
			resultType = questEndData.status;
			missionHelper.UpdateCheckedMission(questEndData.missionCheck);

			// Both panels stay disabled after setup until ExecuteUserResult slides the user panel
			// in and enables its UI panel.
			userResultContent.Disable();
			memberResultContent.Disable();

			StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questEndData.preData.stageId);

			userResultContent.SetUp(stage, questEndData.user, questEndData.preData);
			memberResultContent.Setup(questEndData.members);

			// HomeSceneManager.BGMType has no BGM for a lost battle, so a loss plays the result BGM too.
			if(stage.area != null && stage.area.type == AreaType.TOWER) {
				this.bgmType = questEndData.status != BattleEndType.WIN ? HomeSceneManager.BGMType.TOWER_RESULT : HomeSceneManager.BGMType.TOWER_RESULT;
			} else {
				this.bgmType = questEndData.status != BattleEndType.WIN ? HomeSceneManager.BGMType.BATTLE_RESULT : HomeSceneManager.BGMType.BATTLE_RESULT;
			}
				  
		}

		// Homeの表示更新
		protected override void OnHomeDisableCompleteTask()
		{
			// EndTask runs on both panels before their objects are destroyed; for the user panel
			// this is a second call, since ExecuteUserResult already ended it.
			userResultContent.EndTask();
			memberResultContent.EndTask();
			Destroy(userResultContent.gameObject);
			Destroy(memberResultContent.gameObject);
		}

		protected override IEnumerator ExecuteResult()
		{
			// Vibrates only when the device supports it and the local battle-end vibration setting
			// is on.
			if(SystemInfo.supportsVibration == true && DalnomexDataManager.GetLocalSetting().battleEndVibration == true) {
				Handheld.Vibrate();
			}

			bool completeClearAnimation = false;
			// The clear animation reports completion through a callback, so the flag plus
			// WaitUntil holds the sequence until it finishes.
			StartCoroutine(ExcuteClearAnimation(() => completeClearAnimation = true));
			yield return new WaitUntil (() => completeClearAnimation);
			
			//リザルトチュートリアル
			if(DalnomexDataManager.GetUser().tutorial.isCleared==false) {
				yield return StartCoroutine( PlayTutorial() );
			}

			// Each stage is yielded in turn, so the member result starts only after the user
			// presses the button that ends the user result.
			yield return StartCoroutine (ExecuteUserResult ());
			yield return StartCoroutine (ExecuteMemberResult (questEndData.members, questEndData.GetIntimacyUpCharacters()));
			yield return StartCoroutine (ExecuteBattleRewards ());

			if(questEndData.isSupporterFriendRequest == true)
			{
				yield return StartCoroutine (FollowSupporterUser ());
			}
			
			// The login time is updated only when the tutorial data is absent or cleared.
			if (DalnomexDataManager.GetUser().tutorial==null || DalnomexDataManager.GetUser().tutorial.isCleared == true) {
				DalnomexDataManager.GetTimeInfo().UpdateLoginTime (questEndData.loginTime, questEndData.nextLoginTime);
			}

			ChangeDisplay();
		}

		// 主人公のリザルト
		private IEnumerator ExecuteUserResult()
		{
			// The panel starts one screen height below its place and slides up to local Y 0 over
			// 0.3 seconds; with a screen height of 1334 it starts at Y -1334.
			userResultContent.contentTransform.localPosition = new Vector3(0f, - ScreenManager.ScreenSize.y, 0f);
			userResultContent.panel.enabled = true;
			yield return userResultContent.contentTransform.DOLocalMoveY(0f, 0.3f).WaitForCompletion();

			// レベルアップアニメ
			yield return StartCoroutine (userResultContent.ExecuteLevelUpAnimation (questEndData.user));

			// レベルアップ演出
			if(questEndData.user.after.level > questEndData.user.before.level) {
				// レベルアップしたら、ウィンドウが表示され待たせる
				bool levelWindowWait = false;

				// The window receives the pre-battle stamina and follow values; the sequence waits
				// for its callback and then pauses one more second.
				CreateUserLevelUpWindow(questEndData.user, questEndData.preData.stamina, questEndData.preData.follow, () => levelWindowWait = true);
				yield return new WaitUntil(() => levelWindowWait);
				yield return new WaitForSeconds(1f);

				// A level up logs "0" with the level before the battle; otherwise "1" is logged
				// with the EXP gained, e.g. current 1200 after and 1000 before logs "200".
				API.EventLog("GET_LEVEL", "0", questEndData.user.before.level.ToString());
			} else {
				string exp = (questEndData.user.after.current - questEndData.user.before.current).ToString();
				API.EventLog("GET_LEVEL", "1", exp);
			}

			// ドロップしたアイテム、カードを表示する
			yield return StartCoroutine (userResultContent.ExecuteShowItem (questEndData.enemyRewards));

			// ユーザーリザルト終了
			bool userResultEnd = false;
			userResultContent.SetExecuteButotn(true, () => {
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				userResultEnd = true;
			});
			yield return new WaitUntil(() => userResultEnd);
			// The button is turned off with a null callback once pressed, so a second press does
			// nothing here.
			userResultContent.SetExecuteButotn(false, null);

			// Moves the panel's own transform one screen height down over 0.4 seconds, then the
			// panel is only deactivated; it is destroyed later in OnHomeDisableCompleteTask.
			yield return userResultContent.transform.DOLocalMoveY(- ScreenManager.ScreenSize.y, 0.4f).WaitForCompletion();

			userResultContent.EndTask();
			userResultContent.gameObject.SetActive(false);

			yield return new WaitForSeconds (0.5f);
		}

		// クエスト完了時に、サポーター友だちになるかな演出
		private IEnumerator FollowSupporterUser()
		{
			bool wait = false;

			// Cancel closes the window at once; OK disables the buttons and sends a follow request
			// for the supporter's user.
			QuestResultSupporterWindow w = QuestResultSupporterWindow.Create (gameObject, questEndData.supporter, questEndData.preData.stageId);
			
			w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
				w.ButtonEnabled = false;
				wait = true;
				w.Close ();
			});

			w.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
				w.ButtonEnabled = false;
				// The first callback updates missions from the response and returns true without
				// closing the window; the second callback closes it. Both release the wait.
				new FriendFollowConnection (questEndData.supporter.user.userId, 
				(Dalnomex.Api.FriendFollowResponseDto result, Dalnomex.Api.MissionCheckResponseDto dto2) => {
					wait = true;
					missionHelper.UpdateCheckedMission (dto2, true);
					return true;
				}, () => {
					wait = true;
					w.Close ();
				});
			});
			
			w.Open();
			yield return new WaitUntil(() =>  wait);

		}

		private IEnumerator ExecuteBattleRewards()
		{
			// 報酬演出
			
			//初回クリア報酬
			if(questEndData.firstTimeRewards !=null) {
				bool fWait = false;
				BattleResultRewardWindow fw = BattleResultRewardWindow.Create(gameObject, BattleResultRewardWindow.BattleResultRewardType.FIRST_CLEAR, questEndData.firstTimeRewards);
				if( fw != null ) {
					fw.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
						fWait = true;
						fw.Close ();
					});
					fw.Open();
					yield return new WaitUntil(() =>  fWait);
				}
			}
			
			StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questEndData.preData.stageId);

			// イベントの場合評価を表示する
			if(stage.area.IsQuestEvent() && questEndData.status != BattleEndType.LOSE) {
				yield return StartCoroutine (ExecuteEventRewards(stage));
			} else if(stage.area.type == AreaType.TOWER) {
				yield return StartCoroutine (ExecuteTowerResult(stage));
			}

		}

		private IEnumerator ExecuteEventRewards(StageInfo stage)
		{
			//イベント情報取得
			EventSummaryInfo eventInfo = DalnomexDataManager.GetEventList().GetEventByAreaId(stage.area.areaId);
			EventDataInfo eventData = DalnomexDataManager.GetEventStatus(eventInfo.eventId);
			// With no event status there is nothing to show, so every event reward step is
			// skipped.
			if(eventData == null) { yield break; }


			// ビッグバトル結果表示
			if(eventData.eventType == GameEnum.EventType.BIG_BOSS) {
				bool bigBossResultWait = false;
				BigBossResultWindow winnerPopup = BigBossResultWindow.Create(gameObject);
				winnerPopup.SetContent( questEndData );
				winnerPopup.OnCloseAction = () => {
					bigBossResultWait = true;
					winnerPopup.Close();
				};
				winnerPopup.Open();
				yield return new WaitUntil(() =>  bigBossResultWait);
				yield return new WaitForSeconds(0.5f);
			}
			else if (eventData.hasScoreRewards) {
				bool eventScoreWait = false;
				BattleSetting.QuestGradeWindow winnerPopup = BattleSetting.QuestGradeWindow.Create(gameObject);
				winnerPopup.SetContent( questEndData );
				winnerPopup.OnCloseAction = () => {
					eventScoreWait = true;
					winnerPopup.Close();
				};
				winnerPopup.Open();
				yield return new WaitUntil(() =>  eventScoreWait);
				yield return new WaitForSeconds(0.5f);
			}
			else {
				yield break;
			}

			// 称号報酬
			if(questEndData.gradeRewards.Count > 0) {
				bool gradeRewardWait = false;
				// The grade window gets the best recorded grade and this run's grade along with
				// the reward list.
				eventRewardWindow.OpenGradeRewardWindow(gameObject, questEndData.bestScore.grade, questEndData.grade, stage, questEndData.gradeRewards, () => gradeRewardWait = true);
				yield return new WaitUntil(() =>  gradeRewardWait);
				yield return new WaitForSeconds(0.5f);
			}

			// イベント累積報酬
			if(questEndData.scoreEventResult != null && questEndData.scoreEventResult.rewardList.Count > 0) {
				bool eventRewardWait = false;

				if(eventData.eventType == GameEnum.EventType.BIG_BOSS) {
					eventRewardWindow.OpenBigBossWindow(gameObject, questEndData.scoreEventResult, () => eventRewardWait = true);
				}
				else {
					eventRewardWindow.OpenWindow(gameObject, questEndData.scoreEventResult, () => eventRewardWait = true);
				}
				yield return new WaitUntil(() =>  eventRewardWait);
				yield return new WaitForSeconds(0.5f);
			}
		}

		// タワーバトル結果
		private IEnumerator ExecuteTowerResult(StageInfo stage)
		{
			this.isTowerDeckView = false;

			// Any outcome other than WIN shows the loser window and returns, so the tower result
			// and grade rewards follow only a win.
			if(questEndData.status != BattleEndType.WIN) {
				bool towerLoserWait = false;
				TowerLoserWindow loserPopup = TowerLoserWindow.Create(gameObject);
				string tips = stage.mode.loseTip;
				// Falls back to the localized lose message when the stage has no tip of its own.
				if(string.IsNullOrEmpty(tips)) {
					tips =Localize.Get("tower.result.lose.message");
				}
				// Returned stamina is passed only when it is positive; otherwise 0 is passed.
				if(questEndData != null && questEndData.returnStamina > 0) {
					loserPopup.SetData( tips, questEndData.preData.stageId, questEndData.returnStamina);
				} else {
					loserPopup.SetData( tips, questEndData.preData.stageId, 0);
				}
				loserPopup.OnClickFloorBtn = () => {
					towerLoserWait = true;
					this.isTowerDeckView = true;
					loserPopup.Close();
				};
				loserPopup.OnCloseAction = () => {
					towerLoserWait = true;
					loserPopup.Close();
				};
				loserPopup.Open();
				yield return new WaitUntil(() => towerLoserWait);
				yield return new WaitForSeconds(0.5f);
				yield break;
			}

			bool towerResultWait = false;
			TowerResultWindow winnerPopup = TowerResultWindow.Create(gameObject);
			winnerPopup.SetContent( questEndData );
			winnerPopup.OnCloseAction = () => {
				towerResultWait = true;
				winnerPopup.Close();
			};
			winnerPopup.Open();
			yield return new WaitUntil(() =>  towerResultWait);
			yield return new WaitForSeconds(0.5f);

			// 称号報酬
			if(questEndData.gradeRewards.Count > 0) {
				bool gradeRewardWait = false;
				eventRewardWindow.OpenGradeRewardWindow(gameObject, questEndData.bestScore.grade, questEndData.grade, stage, questEndData.gradeRewards, () => gradeRewardWait = true);
				yield return new WaitUntil(() =>  gradeRewardWait);
				yield return new WaitForSeconds(0.5f);
			}
		}

		protected override Tuple<UserCharacterInfo, List<string>, string> RandomPickPlayerCharacter()
		{
			// Delegates to the end data and passes whether the battle was won.
			return questEndData.RandomPickPlayerCharacter(resultType == BattleEndType.WIN);
		}

		// リザルト後の画面切り替えルール
		private void ChangeDisplay ()
		{
			// If the date check fails, the battle objects are destroyed and no display switch
			// happens here.
			if (!DalnomexErrorUtility.TryCheckChangeDate ()) {
				BattleObjectExporter.RequestDestroy ();      // 戦闘オブジェクトの破棄
				return;
			}

			if (DalnomexDataManager.GetUser().tutorial.isCleared) {
				StageInfo stage = DalnomexDataManager.GetMaster().GetStageInfo(questEndData.preData.stageId);
				AreaInfo area = stage.area;

				if(area.type == AreaType.TOWER) {
					BattleSetting.BattleSettingDto stageSetDataTower = new BattleSetting.BattleSettingDto();
					// The tower id is looked up from the area, and the stage just played is
					// preselected.
					stageSetDataTower.towerId = DalnomexDataManager.GetMaster().GetTowerIdByAreaId(area.areaId);
					stageSetDataTower.stageId = stage.stageId;

					BattleSetting.SelectState selectState = BattleSetting.SelectState.STAGE;
					if(this.isTowerDeckView) {
						selectState = BattleSetting.SelectState.STAGE_INFO;
					}

					BattleSetting.BattleSettingParameter battleSettingParam = new BattleSetting.BattleSettingParameter(selectState, stageSetDataTower, BattleSetting.ReturnType.BATTLE_END);
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.TOWER_SETTING, battleSettingParam);
				}
				else if(area.IsQuestEvent()) {
					// Event areas return to event setting at STAGE, with only the area id set.
					BattleSetting.BattleSettingDto stageSetData = new BattleSetting.BattleSettingDto();
					stageSetData.areaId = area.areaId;
					BattleSetting.SelectState selectState = BattleSetting.SelectState.STAGE;
					BattleSetting.BattleSettingParameter battleSettingParam = new BattleSetting.BattleSettingParameter(selectState, stageSetData, BattleSetting.ReturnType.BATTLE_END);
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EVENT_SETTING, battleSettingParam);
				}
				else {
					// ECだったら、リセットが必要
					if(area.type == AreaType.EC) DalnomexDataManager.GetEndContentData().DisposeUserData();

					var stageCondition = stage.conditions;
					var areaCondition = area.conditions;
					// Returns to the stage list of the area when both stage and area conditions
					// pass, or when the stage has a not-cleared condition that is no longer met;
					// otherwise it goes to the quest top.
					if((DalnomexConditionUtility.CheckCondition(stageCondition) && DalnomexConditionUtility.CheckCondition(areaCondition)) ||
					   (DalnomexConditionUtility.HasStageNotClearedCondition(stageCondition) && !DalnomexConditionUtility.CheckCondition(stageCondition.stage_not_cleared))) {
						SelectQuestDto stageSetData = new SelectQuestDto();
						stageSetData.areaId = stage.areaId;
						QuestSelectParameter questSelectParam = new QuestSelectParameter(SelectState.STAGE, stageSetData, ReturnQuestType.BATTLE_END);
						// The area type and display type are passed only when the area has event
						// options.
						if(area.eventOption != null) {
							questSelectParam.SetTargetAreaType(area.type, area.eventOption.displayType);
						}
						manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_SELECT, questSelectParam);
					}
					else {
						manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP);
					}
				}
			}
			else {
				// A user who has not cleared the tutorial is sent back to the tutorial display.
				manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.TUTORIAL);
			}
		}

		IEnumerator PlayTutorial()
		{
			TutorialInfoController t = TutorialInfoController.Create(gameObject);
			bool popupShown = false;
			// After the spoken line ends, the controller closes and the MAIN_BATTLE popup tutorial
			// opens; the coroutine waits for that flag, then polls every frame until the popup is
			// no longer showing.
			t.OpenController( ()=>{
				t.OpenSpeak(Localize.Get("tutorial.dalnomex.text.20"), 0.0f, null, () => { 
					t.CloseController(null);

					manager.popupTutorialController.Show( PopupTutorialType.MAIN_BATTLE );
					popupShown = true;

				});
			});

			yield return new WaitUntil(() => popupShown);
			while(manager.popupTutorialController.isShowing) {
				yield return 0;
			}
		}

	}
}

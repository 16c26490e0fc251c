/*
 * Drives the event stage selection screen. It lays out the header buttons and score box for the
 * selected event, builds the stage list in reverse order and routes taps to the parent
 * EventSettingDisplay. OnStart must run before SetupStart, since it caches rootDisplay and wires
 * the buttons the other members rely on. Every tap handler first checks IsActionEnabled and calls
 * SetBusy(true), so further taps are ignored until something clears the busy state, such as the
 * close callbacks of the popups opened here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home.Event
{
	public class EventStageContent : Home.BattleSetting.BattleSelectStage
	{
		#region Constants

		protected const int LIST_NORMAL_BOTTOM_MARGIN = 228;
		protected const int LIST_SCORE_BOTTOM_MARGIN = 278;
		protected const int LIST_RANKING_BOTTOM_MARGIN = 308;
		protected const int BORDER_HEIGHT = 18;

		#endregion

		#region Serialize members

		[SerializeField]
		protected EventStageRealCell eventCell;
		[SerializeField]
		protected DalnomexButtonBase rankingBtn;
		[SerializeField]
		protected DalnomexButtonBase rewardBtn;
		[SerializeField]
		protected DalnomexButtonBase eventTopBtn;
		[SerializeField]
		protected UILabel rewardBtnLabel;
		[SerializeField]
		UISprite bottomLine;
		[SerializeField]
		protected Home.BattleSetting.BattleScoreBox stageScoreBox;
		[SerializeField]
		private AchievementRewardWindow _eventRewardPopup;

		#endregion

		EventSettingDisplay rootDisplay = null;

		#region implements of BattleSelectStage

		public override Home.BattleSetting.SelectState selectState
		{
			get
			{
				return Home.BattleSetting.SelectState.STAGE;
			}
		}

		public override string commonHelp
		{
			get
			{
				// Falls back to the general quest help when no event display is attached or the
				// event is not a big boss event.
				if (rootDisplay != null)
				{
					if (rootDisplay.isBigBossEvent)
					{
						return "bigboss_help";
					}
				}
				return "quest_help";
			}
		}

		public override System.Action OnClickBackButton
		{
			get
			{
				Home.BattleSetting.BattleSettingParameter param = this.rootDisplay.parameter;
				// Back navigation is chosen in priority order. It returns to the event top when
				// the caller asked for that and the change did not come from the back button
				// itself. Otherwise it goes to the quest top when no area is selected, and
				// otherwise backs out of the current area.
				if (param != null &&
				    param.returnType == Home.BattleSetting.ReturnType.EVENT_TOP &&
				    !this.rootDisplay.homeManager.changeDisplayFromBackButton)
				{
					return this.rootDisplay.SelectEventTop;
				}
				if (!this.battleSettingDisplay.hasAreaSelected)
				{
					return this.battleSettingDisplay.ReturnToQuestTop;
				}
				return this._OnClickBackButton;
			}
		}

		public override System.Action OnStartAction
		{
			get
			{
				return this.ShowFirstTimePopup;
			}
		}

		protected override void OnStart()
		{
			// The cast yields null when the owning display is not an EventSettingDisplay.
			this.rootDisplay = this.battleSettingDisplay as EventSettingDisplay;

			this.rankingBtn.onClick = this.OnClickRankingBtn;
			this.rewardBtn.onClick = this.OnClickRewardBtn;
			this.eventTopBtn.onClick = this.OnClickEventTopBtn;
		}

		public override IEnumerator SetupStart()
		{
			SetBusy(true);

			this.currentDifficulty = GameEnum.Difficulty.NORMAL;
			this.battleSettingDisplay.ClearReturnType();

			this.stageScoreBox.gameObject.SetActive(false);

			// Event status is fetched only when it is not already loaded, and the coroutine waits
			// for it before anything below reads it.
			if (this.rootDisplay.eventStatus == null)
			{
				yield return StartCoroutine(this.rootDisplay.UpdateEventStatus());
			}

			var isActiveEvent = true;
			// Whether the event is over is decided now, but the expiry window is shown only after
			// the list is built.
			if (this.rootDisplay.selectedEventInfo == null ||
				this.rootDisplay.selectedEventInfo.term.IsFinished)
			{
				isActiveEvent = false;
			}

			this.SetupStageInfo();

			if (this.rootDisplay.selectedEventInfo != null &&
			    this.rootDisplay.selectedEventInfo.hasNoTop)
			{
				this.eventTopBtn.gameObject.SetActive(false);
				// Without an event top button, the reward and ranking buttons shift right by one
				// slot: each anchor moves by 162.
				this.rewardBtn.widget.leftAnchor.absolute = -166;
				this.rewardBtn.widget.rightAnchor.absolute = -16;
				this.rankingBtn.widget.leftAnchor.absolute = -328;
				this.rankingBtn.widget.rightAnchor.absolute = -178;
			}
			else
			{
				this.eventTopBtn.gameObject.SetActive(true);
				this.rewardBtn.widget.leftAnchor.absolute = -328;
				this.rewardBtn.widget.rightAnchor.absolute = -178;
				this.rankingBtn.widget.leftAnchor.absolute = -490;
				this.rankingBtn.widget.rightAnchor.absolute = -340;
			}

			if (rootDisplay.eventStatus != null &&
			    rootDisplay.eventStatus.hasScoreRewards)
			{
				// With score rewards, the score box is filled and the reward button is shown with
				// a label picked by event type. Without them, the score box is cleared and the
				// reward button is hidden. Both branches hide the ranking button.
				bottomLine.topAnchor.absolute = LIST_SCORE_BOTTOM_MARGIN;
				this.stageScoreBox.SetStageScore(this.rootDisplay.eventStatus, false);
				this.rankingBtn.gameObject.SetActive(false);
				this.rewardBtn.gameObject.SetActive(true);
				if (rootDisplay.isBigBossEvent)
				{
					rewardBtnLabel.text = Localize.Get("home.bigboss.score_reward.label");	
				}
				else
				{
					rewardBtnLabel.text = Localize.Get("home.quest.score_reward");
				}
			}
			else
			{
				bottomLine.topAnchor.absolute = LIST_NORMAL_BOTTOM_MARGIN;
				this.stageScoreBox.SetStageScore(null, false);
				this.rankingBtn.gameObject.SetActive(false);
				this.rewardBtn.gameObject.SetActive(false);
			}
			// The bottom line is BORDER_HEIGHT tall below its top: a top of 278 gives 260 with
			// score rewards, and 228 gives 210 without.
			bottomLine.bottomAnchor.absolute = bottomLine.topAnchor.absolute - BORDER_HEIGHT;
			bottomLine.UpdateAnchors();

			// The list area is resized from the same top offset, so the line and the list stay in
			// step.
			var changer = new ListAreaSizeChanger(260f, Mathf.Abs(bottomLine.topAnchor.absolute));
			changer.ApplyTo(this.listArea);

			yield return StartCoroutine(SetupAreaModule());
			yield return StartCoroutine(SetStageList(this.normalStages));

			if (!isActiveEvent)
			{
				ShowExpiredStageWindow();
			}
		}

		protected override int SetStageCells(List<Network.StageInfo> stageInfos)
		{
			int idx;

			// Ten real cells are added to the list up front; the virtual cells built next hold the
			// data for each stage.
			for (idx = 0; idx < 10; ++idx)
			{
				this.listArea.CellAdd(EventStageRealCell.Create(this.eventCell, this.OnClickStageCell, this.OnClickStageInfoBtn));
			}

			this.virtualStages = new List<TalsaRa.ListVirtualCellBase>();
			int firstEnableIndex = -1;
			for (int i = 0; i < stageInfos.Count; i++)
			{
				// Stages are listed last to first. Example: with three stages, virtual index 0
				// holds stageInfos[2]. If stageInfos[2] fails its conditions and stageInfos[1]
				// passes, the method returns 1. It returns -1 when no stage passes.
				var stageIdx = stageInfos.Count - 1 - i;
				if (firstEnableIndex < 0 && DalnomexConditionUtility.CheckCondition(stageInfos[stageIdx].conditions))
				{
					firstEnableIndex = this.virtualStages.Count;
				}
				this.virtualStages.Add(new EventStageVirtualCell(i, stageInfos[stageIdx], DalnomexDataManager.GetUser().GetUserStage(stageInfos[stageIdx].stageId), this.currentDifficulty));
			}

			return firstEnableIndex;
		}

		protected void OnClickStageInfoBtn(EventStageVirtualCell cell)
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);

			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			this.battleSettingDisplay.SelectStageInfo(cell.stage.stageId, cell.difficulty, false);
		}

		protected void OnClickRankingBtn()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			this.battleSettingDisplay.SelectTotalRanking();
		}

		protected void OnClickRewardBtn()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			
			//「大ボス討伐戦」かどうか判定
			if(rootDisplay.isBigBossEvent)
			{
				// 大ボス討伐戦スコア報酬
				this._eventRewardPopup.OpenBigBossListWindow(this.gameObject, rootDisplay.eventStatus.score, rootDisplay.eventStatus.scoreRewards, () => {
					// Busy is cleared only when the popup reports that it has closed.
					this.SetBusy(false);
				});
			}
			else
			{
				// ドギロハントスコア報酬
				this._eventRewardPopup.OpenListWindow(this.gameObject, rootDisplay.eventStatus.score, rootDisplay.eventStatus.scoreRewards, () => {
					this.SetBusy(false);
				});
			}
		}

		protected void OnClickEventTopBtn()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			this.rootDisplay.SelectEventTop();
		}

		private void _OnClickBackButton()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			this.rootDisplay.ResetArea();
		}

		private void ShowFirstTimePopup()
		{
			rootDisplay.ShowEventHintWindow();
		}

		#endregion

		/// <summary>
		/// ステージセルをタップしたコールバック.
		/// </summary>
		/// <param name="cell">Cell.</param>
		protected override void OnClickStageCell(Home.BattleSetting.BattleStageVirtualCell cell)
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);

			//この時点でイベントが終了してたら終了演出
			if (rootDisplay.selectedEventInfo.term.IsFinished)
			{
				ShowExpiredStageWindow();
				return;
			}

			var area = cell.stage.area;
			// A stage or area that cannot be challenged shows the expired window only when its
			// time condition has failed; otherwise the tap just stops here.
			if (!cell.userStage.isChallengeable)
			{
				if (!DalnomexConditionUtility.CheckCondition(cell.stage.conditions.time))
				{
					ShowExpiredStageWindow();
				}
				return;
			}
			if (!area.IsChallengeable())
			{
				if (!DalnomexConditionUtility.CheckCondition(area.conditions.time))
				{
					ShowExpiredStageWindow();
				}
				return;
			}

			// Story stages open directly, with no stamina check.
			if (cell.stage.mode.type == GameEnum.StageMode.STORY)
			{
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				this.battleSettingDisplay.SelectStageStory(cell.stage, cell.difficulty);
				return;
			}

			// Example: a stage costing 20 with lifeCount 15 opens the short-stamina window, whose
			// close action clears busy. With lifeCount 20 or more, the stage is selected.
			int stamina = cell.stage.consumptionStamina;
			//スタミナ不足
			if (stamina > DalnomexDataManager.GetUser().lifeCount)
			{
				var p = Home.Quest.QuestShortStaminaWindow.Create(gameObject, stamina);
				p.OnCloseAction = () =>
				{
					SetBusy(false);
				};
				p.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, p.Close);
				p.Open();
			}
			else
			{
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				this.battleSettingDisplay.SelectStage(cell.stage.stageId, cell.difficulty);
			}
		}
	}
}

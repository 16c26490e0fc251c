/*
 * Shows the detail screen for one event stage. It fetches the stage's score data by
 * selectedStageId, recolors the name labels for big boss events and adds a single boss info cell
 * to the list. SetupEnemyInfoCell builds that cell from the stageScoreInfo that SetupStageInfo
 * stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using UnityEngine;
using Home.BattleSetting;

namespace Home.Event
{
	public class EventStageInfoContent : Home.BattleSetting.BattleStageInfo
	{
		protected const int TAB_WIDTH = 200;

		EventSettingDisplay rootDisplay = null;

		[SerializeField]
		EventBossInfoRealCell bossPrefab;
		
		#region implements of BattleSelectStage

		public override Home.BattleSetting.SelectState selectState
		{
			get
			{
				return Home.BattleSetting.SelectState.STAGE_INFO;
			}
		}

		public override System.Action OnClickBackButton
		{
			get
			{
				return this._OnClickBackButton;
			}
		}

		protected override bool hasMasteringInfo
		{
			get
			{
				// This is false while no score data has loaded, including after a failed fetch.
				return this.stageScoreInfo != null && this.stageScoreInfo.stageAddInfo != null &&
							this.stageScoreInfo.stageAddInfo.hasMasteringInfo;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			this.rootDisplay = this.battleSettingDisplay as EventSettingDisplay;
		}

		#endregion

		/// <summary>
		/// バトルに出す情報を更新．
		/// </summary>
		/// <returns>The stage info.</returns>
		protected override IEnumerator SetupStageInfo()
		{
			// Clearing first means a null response, which the callback rejects by returning false,
			// leaves stageScoreInfo null rather than stale.
			this.stageScoreInfo = null;
			EventGetStageScoreConnection apiConnection = new EventGetStageScoreConnection(this.rootDisplay.selectedStageId, (dto) =>
			{
				if (dto == null)
				{
					return false;
				}
				this.stageScoreInfo = new Network.TowerStageScoreInfo(dto);

				return true;
			});
			yield return apiConnection;
			yield break;
		}

		protected override void SetupUserScore()
		{
			if (rootDisplay.isBigBossEvent)
			{
				DalnomexLabelColor.UpdateLabelColor(this.stageName, DalnomexLabelColor.ColorType.NORMAL_WHITE1);
				DalnomexLabelColor.UpdateLabelColor(this.userName, DalnomexLabelColor.ColorType.NORMAL_WHITE1);
			}
			else
			{
				DalnomexLabelColor.UpdateLabelColor(this.stageName, DalnomexLabelColor.ColorType.STRONG_BLUE);
				DalnomexLabelColor.UpdateLabelColor(this.userName, DalnomexLabelColor.ColorType.NORMAL_GRAY);
			}
			base.SetupUserScore();
		}

		protected override void SetupEnemyInfoCell()
		{
			var bossInfo = EventBossInfoRealCell.Create(this.bossPrefab, this.stageScoreInfo, rootDisplay.selectedStageId);
			this.listArea.CellAdd(bossInfo);
			// The virtual cell takes the real cell's height as measured after its Setup stacked
			// all boxes, so the list entry matches the laid-out cell.
			this.virtualWinners.Add(new EventBossInfoVirtualCell(bossInfo.Height));
		}

		/// <summary>
		/// 戻るボタンタップ
		/// </summary>
		private void _OnClickBackButton()
		{
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			// Back returns to the stage list.
			rootDisplay.ChangeContent(Home.BattleSetting.SelectState.STAGE);
		}
	}
}

/*
 * Tower version of the winner deck screen: it reports the WINNER_DECK state, fills the tower
 * numbers (max damage, turn count, total damage), shows parts for the normal or BB tower by the
 * stage's quest type, and sends a tower action log. rootDisplay is cast once in OnStart and then
 * used for the stage id, the return type and the back button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Home.Tower
{
	public class WinnerDeckContent : Home.BattleSetting.BattleWinnerInfo
	{
		public override Home.BattleSetting.SelectState selectState { get { return Home.BattleSetting.SelectState.WINNER_DECK; } }
		public override Action OnClickBackButton { get { return _OnClickBackButton; } }
		

		[SerializeField]
		private UILabel maxDamage;
		[SerializeField]
		private UILabel cmdCount;
		[SerializeField]
		private UILabel totalDamage;

		[SerializeField]
		private List<UIWidget> normalTowerParts;
		[SerializeField]
		private List<UIWidget> bbTowerParts;


		/// <summary>
		/// Cast with "as", so it is null whenever the setting display is not a TowerSettingDisplay.
		/// </summary>
		private TowerSettingDisplay rootDisplay;


		// === Unity Field =============================================================================

		protected override void OnStart()
		{
			base.OnStart();

			rootDisplay = battleSettingDisplay as TowerSettingDisplay;
		}


		// === Override Function =============================================================================

		protected override void SetWinnerStatus()
		{
			base.SetWinnerStatus();

			// クエリID、難易度が決まらないと取れない情報なので
			// 統合画面のStart()より後にここに記述する。

			Network.StageInfo stageInfo = DalnomexDataManager.GetMaster().GetStageInfo(rootDisplay.selectedStageId);
			// Normal tower parts are visible only for TOWER stages and BB parts only for TOWER_BB;
			// any other quest type hides both, and an unassigned list is skipped.
			if (normalTowerParts != null)
			{
				for (int i = 0; i < normalTowerParts.Count; i++)
				{
					normalTowerParts[i].gameObject.SetActive(stageInfo.questType == GameEnum.StageQuestType.TOWER);
				}
			}
			if (bbTowerParts != null)
			{
				for (int i = 0; i < bbTowerParts.Count; i++)
				{
					bbTowerParts[i].gameObject.SetActive(stageInfo.questType == GameEnum.StageQuestType.TOWER_BB);
				}
			}

			// Numbers come from the winner deck picked on the setting display; the command count
			// label shows turnCount.
			Network.TowerWinnerInfo winnerInfo = battleSettingDisplay.selectedWinnerDeck.winner;
			maxDamage.text		= winnerInfo.maxDamage.ToString();
			cmdCount.text		= winnerInfo.turnCount.ToString();
			totalDamage.text	= winnerInfo.totalDamage.ToString();
		}

		/// <summary>
		/// Log fields: page "tower"; from "after" when returning from a battle end and "before"
		/// otherwise; to "top_list" for a HISCORE winner and "latest" otherwise.
		/// </summary>
		protected override void SendWinnerDeckActionLog()
		{
			string sendLogPage = "tower";
			string from = String.Empty;
			string to = "latest";

			from = (rootDisplay.returnType == Home.BattleSetting.ReturnType.BATTLE_END) ? "after" : "before";
			if (rootDisplay.selectedWinnerDeck.winnerType == Home.BattleSetting.BattleStageInfo.StageInfoType.HISCORE)
			{
				to = "top_list";
			}

			CAB.DTO.ActionLog log = Network.ActionLogUtils.CreateTowerWinnerDeckLog(sendLogPage, from, to);
			StartCoroutine(Network.PlatformConnectionManager.Instance.AddActionLog(log));
		}


		// === Event Listener ================================================================

		private void _OnClickBackButton()
		{
			if (IsActionEnabled == false) return;

			SetBusy(true);

			rootDisplay.SelectStageInfo(rootDisplay.selectedStageId, GameEnum.Difficulty.NORMAL, true);
		}
	}
}

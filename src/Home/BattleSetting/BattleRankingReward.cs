/*
 * Prepares the tower reward list screen: SetupStart sizes the list area and SetRewardList creates
 * ten reward cells attached to an empty virtual list, so this class itself shows no reward
 * entries, and SetRewardList is virtual. EndTaskStart clears the list and hides the notice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using TalsaRa;
using DG.Tweening;
using static DalnomexCommonAnimation;
using Dalnomex.Api;
using Home.Tower;

namespace Home.BattleSetting
{
	public class BattleRankingReward : BattleSettingContentBase
	{
		protected const int LIST_TOP_MARGIN = 180;
		protected const int LIST_BOTTOM_MARGIN = 230;
		protected const int CELL_COUNT = 10;

		[SerializeField]
		protected TowerRewardRealCell rewardPrefab;

		protected List<ListVirtualCellBase> virtualRewards;

		public override SelectState selectState
		{
			get { return SelectState.REWARD; }
		}

		public override string commonTitle
		{
			get { return Localize.Get("ui.header_title.tower_reward"); }
		}

		public override IEnumerator SetupStart()
		{
			SetBusy(true);

            var areaSizeChanger = new ListAreaSizeChanger(LIST_TOP_MARGIN, LIST_BOTTOM_MARGIN);
			areaSizeChanger.ApplyTo(listArea);

			yield return StartCoroutine(SetRewardList());
		}

		public override void SetupComplete()
		{
			SetBusy(false);
		}

		public override void EndTaskStart()
		{
			SetBusy(true);
			listArea.ListClear ();
			battleSettingDisplay.GetNotiController().Hide();
		}

		/// <summary>
		/// Rebuilds from scratch each call: the list is cleared and the notice hidden before the
		/// CELL_COUNT real cells are added, and virtualRewards is replaced by a new empty list.
		/// </summary>
		protected virtual IEnumerator SetRewardList()
		{
			listArea.ListClear();
			battleSettingDisplay.GetNotiController().Hide();

			for (int i = 0; i < CELL_COUNT; i++) {
				listArea.CellAdd(TowerRewardRealCell.Create(rewardPrefab));
			}

			virtualRewards = new List<ListVirtualCellBase>();

			listArea.SetVirtualCellList(virtualRewards);
			listArea.SortUpdate();
			listArea.SetInitialize();
			listArea.SetInitialize();

			yield break;
		}
    }
}

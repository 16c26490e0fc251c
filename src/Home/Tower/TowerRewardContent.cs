/*
 * Fills the reward page of the tower setting screen with the rank rewards of the selected tower
 * from master data. The page uses ten real cells plus one virtual cell per rank reward and hands
 * them to the list area. The back button returns to the stage view.
 */
using TalsaRa;
using Home.BattleSetting;
using Dalnomex.Api;
using Network;
using System.Collections;
using System.Collections.Generic;

namespace Home.Tower
{
    public class TowerRewardContent : BattleRankingReward
    {
        private TowerSettingDisplay rootDisplay = null;

        public override SelectState selectState
        {
            get { return SelectState.REWARD; }
        }

        public override System.Action OnClickBackButton
        {
            get { return new System.Action(_OnClickBackButton); }
        }

        protected override void OnStart()
        {
            rootDisplay = battleSettingDisplay as TowerSettingDisplay;
        }

        protected override IEnumerator SetRewardList()
        {
            TowerInfo towerInfo = DalnomexDataManager.GetMaster().GetTowerInfo(rootDisplay.selectedTowerId);
            // A tower missing from master data logs a warning and leaves the list unchanged, since
            // the clear comes after this check.
            if (towerInfo == null)
            {
                UnityEngine.Debug.LogWarning("TowerMaster not found.");
                yield break;
            }

            listArea.ListClear();
            battleSettingDisplay.GetNotiController().Hide();

            for (int i = 0; i < 10; i++)
                listArea.CellAdd(TowerRewardRealCell.Create(rewardPrefab));

            // The list is rebuilt on each call. The index i gives each reward row its position.
            virtualRewards = new List<ListVirtualCellBase>();

            // ランキング報酬のセットアップ
            for (var i = 0; i < towerInfo.rankRewards.Count; i++)
            {
                virtualRewards.Add(new TowerRewardVirtualCell(i, towerInfo.rankRewards[i], false));
            }

            // The virtual list is set before sorting and initializing, so the list area sees the
            // whole reward set.
            listArea.SetVirtualCellList(virtualRewards);
            listArea.SortUpdate();
            listArea.SetInitialize();
            // 意図的にもう１度初期化している
            listArea.SetInitialize();
        }

        private void _OnClickBackButton()
        {
            if (!IsActionEnabled)
                return;
            // Marks the content busy before switching back to the STAGE content.
            SetBusy(true);

            battleSettingDisplay.ChangeContent(SelectState.STAGE);
        }
    }
}

/*
 * Builds a non-scrolling list of gacha bonus-box prizes showing how many of each remain. SetupList
 * resets the list area and adds a fixed set of real cells from the prefab. It then builds one
 * virtual cell per prize, counting wins from the history, and finally sorts and initializes the
 * list.
 */
using System;
using System.Collections.Generic;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home
{
    public class GachaItemRewardListContent : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// Number of real cells added to the list area, independent of the prize count.
        /// </summary>
        protected const int CELL_COUNT = 8;

        [SerializeField]
        protected TalsaRa.ListDragArea _listArea;
        [SerializeField]
        private GachaItemRewardListRealCell _rewardPrefab;
        [SerializeField]
        private DalnomexButtonBase _helpButton;

        public static GachaItemRewardListContent Create(GameObject parent)
        {
            var obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GachaItemRewardListContent>("Prefabs/Window/Gacha/GachaItemRewardListContent"));
            obj.MoveParentWithLocalTransform(parent);
            obj.SetLayer(parent.layer);

            return obj;
        }

        public void SetupList(List<GachaAdditionalBoxPrizeInfo> prizeList, List<UserGachaAdditionalBoxHistory> history)
        {
            _listArea.ListClear();
            _listArea.ScrollEnable = false;

            for (int i = 0; i < CELL_COUNT; i++)
            {
                _listArea.CellAdd(GachaItemRewardListRealCell.Create(_rewardPrefab));
            }

            var virtualCellList = new List<TalsaRa.ListVirtualCellBase>();
            for (int i = 0; i < prizeList.Count; i++)
            {
                // 回数取得
                int cnt = 0;
                // Counts the history entries whose prizeId equals this prize; for example, two
                // entries for one prize give cnt 2. The whole history is scanned once per prize.
                foreach (var his in history)
                {
                    if (his.prizeId.Equals(prizeList[i].prizeId))
                    {
                        cnt++;
                    }
                }

                // The loop index becomes the cell's Index, keeping the order of prizeList.
                virtualCellList.Add(new GachaItemRewardListVirtualCell(i, prizeList[i], cnt));
            }
            _listArea.SetVirtualCellList(virtualCellList);

            // Sorting and initialization run only after the virtual cell list is in place.
            _listArea.SortUpdate();
            _listArea.SetInitialize();
        }

        public void SetHelpButton(Action onClick)
        {
            // The caller decides what the help button does.
            _helpButton.onClick = onClick;
        }
    }
}

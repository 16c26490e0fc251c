/*
 * Draws one stage's possible drops as up to eight reward thumbnails in one or two rows. On first
 * use the cell creates all eight thumbnails, hidden. Each update grows or shrinks the cell, fills
 * slots with the stage's rewards, and shows an empty placeholder base in each unused slot.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex;
using Dalnomex.Api;
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageDropReallCell : ListRealCellBase
    {
        [SerializeField]
        private GameObject rewardContainerBottom;
        [SerializeField]
        private UIWidget cellRoot;
        [SerializeField]
        private UILabel stageTitle;
        [SerializeField]
        private UISprite moduleBase;
        [SerializeField]
        private List<GameObject> thumbnailParentList;
        [SerializeField]
        private List<UISprite> thumbnailBaseList;

        /// <summary>
        /// Slot count. thumbnailParentList and thumbnailBaseList both need at least this many
        /// entries.
        /// </summary>
        private const int MAX_REWARD_COUNT = 8;

        private const int SINGLE_MODULE_HEIGHT = 194;
        private const int DOUBLE_MODULE_HEIGHT = 316;

        [SerializeField]
        private List<DalnomexThumbnailController> thumbnailList = new List<DalnomexThumbnailController>();

        private bool _setup = false;
        /// <summary>
        /// Runs once per cell. It creates a hidden medium thumbnail in each of the eight parents.
        /// </summary>
        private void Setup()
        {
            if (_setup)
            {
                return;
            }
            _setup = true;
            for (int i = 0; i < MAX_REWARD_COUNT; ++i)
            {
                DalnomexThumbnailController newThumb = DalnomexThumbnailController.Create(thumbnailParentList[i],
                    DalnomexThumbnailController.ThumbSize.SIZE_M);
                newThumb.ActiveBackground(true);
                newThumb.SetDepth(4);
                newThumb.gameObject.SetActive(false);
                thumbnailList.Add(newThumb);
            }
        }

        /// <summary>
        /// More than four rewards switches to the tall layout and shows the bottom row. For
        /// example, six rewards give height 316, thumbnails 0 to 5 shown with their bases off, and
        /// slots 6 and 7 showing only their empty bases.
        /// </summary>
        protected override void UpdateCellView(ListVirtualCellBase virtualCell)
        {
            Setup();
            QuestStageDropVirtualCell cell = virtualCell as QuestStageDropVirtualCell;

            GameEnum.Difficulty diff = GameEnum.Difficulty.NORMAL;

            stageTitle.color = diff.GetLabelColorWhite();
            stageTitle.text = cell.dropInfo.stage.name;
            if (cell.dropInfo.rewardCount > 4)
            {
                moduleBase.height = DOUBLE_MODULE_HEIGHT;
                cellRoot.height = DOUBLE_MODULE_HEIGHT;
                rewardContainerBottom.SetActive(true);
            }
            else
            {
                moduleBase.height = SINGLE_MODULE_HEIGHT;
                cellRoot.height = SINGLE_MODULE_HEIGHT;
                rewardContainerBottom.SetActive(false);
            }

            // Rewards beyond eight are ignored. i is declared outside the loop so the second loop
            // clears the slots starting where the first stopped.
            List<RewardDto> rewards = cell.dropInfo.rewards;
            int i = 0;
            for(i = 0;i < Mathf.Min(rewards.Count,MAX_REWARD_COUNT);++i)
            {
                thumbnailList[i].UpdateReward(rewards[i]);
                thumbnailList[i].gameObject.SetActive(true);
                thumbnailBaseList[i].enabled = false;
            }
            for(;i<MAX_REWARD_COUNT;++i)
            {
                thumbnailList[i].gameObject.SetActive(false);
                thumbnailBaseList[i].enabled = true;
            }
        }
    }
}

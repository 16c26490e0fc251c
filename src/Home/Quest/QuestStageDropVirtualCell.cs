/*
 * Holds one stage's drop info and reports a taller list cell when the stage has more than four
 * rewards.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestStageDropVirtualCell : ListVirtualCellBase
    {
        readonly private Vector2 SINGLE_MODULE_SIZE = new Vector2(488.0f, 208.0f);
        readonly private Vector2 DOUBLE_MODULE_SIZE = new Vector2(488.0f, 328.0f);
        public QuestStageDropInfo dropInfo { get; private set; }

        public QuestStageDropVirtualCell(int i, QuestStageDropInfo dropInfo)
        {
            this.Index = i;
            this.dropInfo = dropInfo;
        }

        /// <summary>
        /// Picks the size from rewardCount. A null dropInfo falls back to the single-row size, for
        /// example 3 rewards give 488 by 208 and 5 give 488 by 328.
        /// </summary>
        public override Vector2 CellSize
        {
            get {
                if (dropInfo != null &&
                    dropInfo.rewardCount > 4)
                {
                    return DOUBLE_MODULE_SIZE;
                }
                else
                {
                    return SINGLE_MODULE_SIZE;
                }
            }
        }
    }
}

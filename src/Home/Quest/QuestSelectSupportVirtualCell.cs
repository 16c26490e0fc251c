/*
 * Holds the data for one supporter row, its SupporterInfo and list index, and reports a fixed 570
 * by 150 cell size for layout.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestSelectSupportVirtualCell : ListVirtualCellBase
    {
        public SupporterInfo suppoter { get; private set; }

        readonly private Vector2 CELL_SIZE = new Vector2(570, 150);
        public QuestSelectSupportVirtualCell(int i, SupporterInfo suppoter)
        {
            this.Index = i;
            this.suppoter = suppoter;
        }

        public override Vector2 CellSize
        {
            get { return CELL_SIZE; }
        }
    }
}

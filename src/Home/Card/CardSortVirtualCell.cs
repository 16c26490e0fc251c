/*
 * Holds a list entry's index and a fixed size, both given at construction, which the list reads
 * through CellSize to lay out the card sort cell.
 */
using UnityEngine;
using System;
using TalsaRa;
using Network;

namespace Home.Card
{
    public class CardSortVirtualCell : ListVirtualCellBase
    {
        private Vector2 _cellSeize;
    
        public CardSortVirtualCell(int index, Vector2 cellSize)
        {
            base.Index = index;
            _cellSeize = cellSize;
        }
    
        public override Vector2 CellSize { get { return _cellSeize; } }
    }
}

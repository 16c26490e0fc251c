/*
 * Holds one logical list item's layout: its position in content space, the pooled real cell that
 * shows it, and its Index, which Compare also orders by.
 */
using System;
using UnityEngine;

namespace TalsaRa
{
    public class ListVirtualCellBase
    {
        /// <summary>
        /// Static form of Compare for use as a sort comparison, ordering by ascending Index.
        /// </summary>
        public static int CellCompare(ListVirtualCellBase left, ListVirtualCellBase right)
        {
            return left.Compare(right);
        }
        public int RealCellIndex{get; private set; }

        public Vector2 VirtualPosition { get; private set; }

        public virtual Vector2 CellSize{ get{return new Vector2(_dragArea.CellWidth, _dragArea.CellHeight);}}
        protected ListDragArea _dragArea;

        public int Index {get;set;}

        public void Initialize(ListDragArea dragArea){
            _dragArea = dragArea;
        }

        /// <summary>
        /// The index passed here becomes RealCellIndex, the pool slot, not Index.
        /// </summary>
        public void UpdateVirtualPosition(Vector2 position, int index)
        {
            VirtualPosition = position;
            RealCellIndex = index;
        }

        protected void SetDirty()
        {
            if (_dragArea == null)
            {
                Debug.LogError("DragArea is not initialized.");
                return;
            }

            _dragArea.SetDirty();
        }

        public virtual int Compare(ListVirtualCellBase rightCell)
        {
            return this.Index - rightCell.Index;
        }

    }
}

/*
 * Hosts the sort settings inside a drag list that holds exactly one real cell and one matching
 * virtual cell. Create loads the prefab, parents it and builds the cell from the given sort
 * parameters. GetParam reads the current choice back from that cell.
 */
namespace Home.Card
{
    using System.Collections.Generic;
    using TalsaRa;
    using Network;
    using UnityEngine;

    public class CardSortContent : MonoBehaviourExtend
    {
        [SerializeField]
        protected ListDragArea listDragArea;

        [SerializeField]
        private CardSortRealCell realCell;

        private CardSortVirtualCell virturalCell;

        private CardSortRealCell cellInstance;

        public static CardSortContent Create(GameObject parent, CardSortParameter sortParam, bool albumPattern = false)
        {
            var obj = Object.Instantiate(Resources.Load("Prefabs/Window/CardSortContent")) as GameObject;
            var cardSortContent = obj.GetComponent<CardSortContent>();
            cardSortContent.MoveParentWithLocalTransform(parent);
            cardSortContent.SetLayer(parent.layer);
            cardSortContent.SetUpCell(sortParam, albumPattern);
            return cardSortContent;
        }

        private void SetUpCell(CardSortParameter sortParam, bool albumPattern = false)
        {
            // Creates the single real cell from the serialized template. The list's cell height is
            // that cell's height plus 30.
            cellInstance = CardSortRealCell.Create(realCell, sortParam, albumPattern);

            listDragArea.CellHeight = cellInstance.cellHeight + 30;
            cellInstance.FixCenterPosition();
            // The list is cleared before the cell is added. After that, the one virtual cell
            // (index 0, width 480, same height) is registered, the list is sorted and then
            // initialized, in that order.
            listDragArea.ListClear();
            listDragArea.CellAdd(cellInstance);
            virturalCell = new CardSortVirtualCell(0, new Vector2(480, listDragArea.CellHeight));
            var list = new List<ListVirtualCellBase>();
            list.Add(virturalCell);
            listDragArea.SetVirtualCellList(list);
            listDragArea.SortUpdate();
            listDragArea.SetInitialize();
        }

        public void CloseTask()
        {
        }

        /// <summary>
        /// Returns whatever the user has set in the cell at the time of the call, not the
        /// parameters the content was created with.
        /// </summary>
        public CardSortParameter GetParam()
        {
            return cellInstance.GetSortParam();
        }
    }
}

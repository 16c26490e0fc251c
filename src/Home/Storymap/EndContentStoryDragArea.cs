/*
 * Runs a recycled scrolling list of end-content stories with a pool of six real cells that the
 * base list rebinds to virtual cells as it scrolls. InitStoryList builds the pool;
 * CreateStoryCells then flattens the story ids from every response entry into one ordered list,
 * wraps each id in a virtual cell and hands them to the base list. Clicks from any pooled cell
 * come back through _OnSelectCell, which plays the confirm sound and reports the story id and VR
 * flag to OnCellClick. StoryCellCount lets the owning screen choose between the list and an empty
 * message.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Network;

namespace Home.Storymap
{
    public class EndContentStoryDragArea : ListDragArea
    {
        /// <summary>
        /// Number of real cells instantiated; virtual cells beyond this are shown by rebinding
        /// these six while scrolling.
        /// </summary>
        private const int MAX_CELL_NUM = 6; //同時生成数
        [SerializeField] private UIPanel _panel;
        [SerializeField] private EndContentStoryRealCell _prefab;
        private List<EndContentStoryRealCell> _realCells = new List<EndContentStoryRealCell>();
        private List<ListVirtualCellBase> _storyCells = new List<ListVirtualCellBase>();

        public int StoryCellCount
        {
            get;
            private set;
        }

        public System.Action<string, bool> OnCellClick
        {
            get;
            set;
        }

        /// <summary>
        /// Must run before CreateStoryCells, which only initializes cells already in _realCells.
        /// </summary>
        public void InitStoryList()
        {
            ClearStoryList();
            for (int i = 0; i < MAX_CELL_NUM; i++)
            {
                var newCell = Object.Instantiate(_prefab);
                newCell.OnSelectCell = new System.Action<EndContentStoryVirtualCell>(_OnSelectCell);
                CellAdd(newCell);
                _realCells.Add(newCell);
            }
        }

        public void ClearStoryList()
        {
            // Resets the count and both local lists along with the base list, so after this the
            // pool must be rebuilt by InitStoryList.
            StoryCellCount = 0;
            ListClear();
            _storyCells.Clear();
            _realCells.Clear();
        }

        public void CreateStoryCells(List<UserEndContentStoryInfo> ecStories)
        {
            // Entries are flattened in order; for example entries holding [a, b] and [c] give a,
            // b, c, which become Sequence 1, 2, 3 and Index 0, 1, 2.
            var storyList = new List<string>();

            // ecStoryIdを生成
            for (int i = 0; i < ecStories.Count; i++)
            {
                for (int j = 0; j < ecStories[i].ecStoryId.Count; j++)
                {
                    storyList.Add(ecStories[i].ecStoryId[j]);
                }
            }

            // The list stays hidden while real cells are re-initialized and the virtual list is
            // swapped, and is shown again only after SetInitialize.
            ListHide();
            _RealCellsInitialize();

            StoryCellCount = 0;
            _storyCells.Clear();

            // ecStoryIdの数だけVirtualcell格納
            if (storyList.Count > 0)
            {
                foreach (var info in storyList)
                {
                    StoryCellCount += 1;
                    // Sequence is 1-based because the count is incremented before the cell is
                    // built.
                    var sCell = new EndContentStoryVirtualCell(StoryCellCount, info);
                    _storyCells.Add(sCell);
                }
            }
            SetVirtualCellList(_UpdateCells());

            SetInitialize(1);
            ListShow();
        }

        private void _OnSelectCell(EndContentStoryVirtualCell vCell)
        {
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
            if (OnCellClick != null)
            {
                // Assumes the clicked cell has master story info; a cell built from an empty id
                // has none.
                OnCellClick(vCell.storyInfo.ecStoryId, vCell.storyInfo.vr);
            }
        }

        private void _RealCellsInitialize()
        {
            foreach (var cell in _realCells)
            {
                cell.Initialize(this);
            }
        }

        private List<ListVirtualCellBase> _UpdateCells()
        {
            var cellData = new List<ListVirtualCellBase>();

            // Recounts from _storyCells and overwrites each Index with its 0-based position,
            // replacing the value the virtual cell constructor set.
            StoryCellCount = 0;
            int idx = 0;
            for (int i = 0; i < _storyCells.Count; i++)
            {
                _storyCells[i].Index = idx;
                cellData.Add(_storyCells[i]);
                idx++;
                StoryCellCount += 1;
            }
            if (StoryCellCount == 0)
            {
                cellData.Clear();
            }
            return cellData;
        }

        public void ListAppearAnimation()
        {
            // Widget positions are zeroed first by GetRealCellWidgets so the slide-in starts from
            // each cell's rest position.
            var sequence = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets(), false);
            sequence.AppendCallback(() =>
            {
                // Scroll bar parameters are applied only after the appear animation finishes.
                ListAreaSizeChanger.SetScrollBarParameter(ScrollBar);
            });
            ListShow();
            sequence.Play();
        }

        private List<UIWidget> GetRealCellWidgets()
        {
            var list = new List<UIWidget>();
            foreach (var cell in _realCells)
            {
                UIWidget w = cell.CellWidget;
                w.transform.localPosition = Vector3.zero;
                list.Add(w);
            }
            return list;
        }

        public void SetVisible(bool isVisible)
        {
            if (_panel != null)
            {
                // Visibility goes through panel alpha, so the list keeps its layout and active
                // state while hidden.
                _panel.alpha = isVisible ? 1.0f : 0.0f;
            }
        }
    }
}

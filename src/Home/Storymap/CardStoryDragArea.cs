/*
 * Scrolling list of card stories built on ListDragArea. InitStoryList creates a pool of six real
 * cells that are reused to display virtual cells, one per UserCardStoryInfo. CreateStoryCells and
 * SetFilter both rebuild the visible list through _UpdateCells, which drops stories that are not
 * new while the filter is on. Clicking a cell plays the OK sound and reports the card story id
 * through OnCellClick.
 */
using TalsaRa;
using Network;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Storymap
{
	public class CardStoryDragArea : ListDragArea
	{
		/// <summary>
		/// Number of real cell instances created by InitStoryList.
		/// </summary>
		private const int MAX_CELL_NUM = 6;

		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private CardStoryRealCell _prefab;

		private List<CardStoryRealCell> _realCells = new List<CardStoryRealCell>();
		private List<ListVirtualCellBase> _storyCells = new List<ListVirtualCellBase>();

		public CardStoryDragArea()
		{
		}

		public bool IsFilterActive { get; private set; }
		/// <summary>
		/// Number of cells in the current visible list, after filtering.
		/// </summary>
		public int StoryCellCount { get; private set; }
		/// <summary>
		/// 選択時のイベント
		/// </summary>
		public Action<string, bool> OnCellClick { get; set; }

		public void InitStoryList()
		{
			// Resets list state and the pools before new instances are added.
			ClearStoryList();

			for (int i = 0; i < MAX_CELL_NUM; i++)
			{
				var instance = Instantiate(_prefab);
				instance.OnSelectCell = _OnSelectCell;
				CellAdd(instance);
				_realCells.Add(instance);
			}
		}

		public void ClearStoryList()
		{
			StoryCellCount = 0;

			ListClear();

			_storyCells.Clear();
			_realCells.Clear();

			IsFilterActive = false;
		}

		public void CreateStoryCells(List<UserCardStoryInfo> cardStories)
		{
			ListHide();
			_RealCellsInitialize();

			StoryCellCount = 0;
			_storyCells.Clear();

			if (cardStories.Count > 0)
			{
				foreach (var info in cardStories)
				{
					// Virtual cells are numbered from 0 in input order; the number becomes the
					// cell's Sequence.
					var newCell = new CardStoryVirtualCell(StoryCellCount, info);
					_storyCells.Add(newCell);
					StoryCellCount++;
				}
			}

			// _UpdateCells recomputes indices and StoryCellCount, replacing the count from the
			// loop above.
			SetVirtualCellList(_UpdateCells()); // 実Cellの初期化
			SetInitialize(1f);
			ListShow();
		}

		private void _OnSelectCell(CardStoryVirtualCell vCell)
		{
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			if (null != OnCellClick)
			{
				// Card stories always report false for the VR flag.
				OnCellClick(vCell.StoryInfo.cardStoryId, false);
			}
		}

		public void SetFilter(bool isActive)
		{
			IsFilterActive = isActive;
			ListHide();
			_RealCellsInitialize();
			SetVirtualCellList(_UpdateCells());
			SetInitialize(1f);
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
			var cells = new List<ListVirtualCellBase>();
			StoryCellCount = 0;
			for (var i = 0; i < _storyCells.Count; i++)
			{
				if (IsFilterActive)
				{
					// With the filter on, only new stories are kept, and indices stay contiguous:
					// of five stories where the second and fourth are new, those two get indices 0
					// and 1 and the count is 2.
					var cell = _storyCells[i] as CardStoryVirtualCell;
					if (!cell.IsNewStory)
					{
						continue;
					}
				}

				_storyCells[i].Index = StoryCellCount;
				cells.Add(_storyCells[i]);
				StoryCellCount++;
			}
			
			return cells;
		}

		public void ListAppearAnimation()
		{
			var appearSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets(), false);
			// The scroll bar is updated only after the fade-slide animation completes, and only if
			// one is assigned.
			appearSeq.AppendCallback(()=>{
				if (ScrollBar != null)
				{
					ListAreaSizeChanger.SetScrollBarParameter(ScrollBar);
				}
			});
			ListShow();
			appearSeq.Play();
		}

		private List<UIWidget> GetRealCellWidgets()
		{
			var widgets = new List<UIWidget>();
			foreach (var realCell in _realCells)
			{
				var containerWidget = realCell.CellWidget;
				// Cells start from the origin so the slide-in animation begins from a known
				// position.
				containerWidget.transform.localPosition = Vector3.zero;
				widgets.Add(containerWidget);
			}
			return widgets;
		}

		public void SetVisible(bool isVisible)
		{
			if(_panel != null)
			{
				// Hides the list through panel alpha without deactivating it.
				_panel.alpha = isVisible ? 1f : 0f;
			}
		}
	}
}

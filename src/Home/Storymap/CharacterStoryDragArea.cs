/*
 * Scrolling list of character stories built on ListDragArea, reusing a pool of six real cells.
 * With the filter off, a placeholder cell created with no story info sits first, and the stories
 * follow. With the filter on, only new, unlocked stories are listed. Selecting a locked story
 * plays the sound but reports nothing; otherwise OnCellClick gets the character story id and its
 * VR flag. InitStoryList must precede CreateStoryCells, since it creates the placeholder that
 * _UpdateCells reads.
 */
using TalsaRa;
using Network;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Storymap
{
	public class CharacterStoryDragArea : ListDragArea
	{
		private const int MAX_CELL_NUM = 6;

		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private CharacterStoryRealCell _prefab;

		private List<CharacterStoryRealCell> _realCells = new List<CharacterStoryRealCell>();
		private List<ListVirtualCellBase> _storyCells = new List<ListVirtualCellBase>();
		/// <summary>
		/// Placeholder cell listed first when the filter is off; created in InitStoryList and set
		/// to null in ClearStoryList.
		/// </summary>
		private CharacterStoryVirtualCell _lastCell;

		public CharacterStoryDragArea()
		{
		}

		public bool IsFilterActive { get; private set; }
		public int StoryCellCount { get; private set; }
		/// <summary>
		/// 選択時のイベント
		/// </summary>
		public Action<string, bool> OnCellClick { get; set; }

		public void InitStoryList()
		{
			ClearStoryList();

			for (int i = 0; i < MAX_CELL_NUM; i++)
			{
				var instance = Instantiate(_prefab);
				instance.OnSelectCell = _OnSelectCell;
				CellAdd(instance);
				_realCells.Add(instance);
			}

			// Built with null info, so it carries no story data.
			_lastCell = new CharacterStoryVirtualCell(0, null);
		}

		public void ClearStoryList()
		{
			StoryCellCount = 0;

			ListClear();

			_storyCells.Clear();
			_realCells.Clear();

			_lastCell = null;
			IsFilterActive = false;
		}

		public void CreateStoryCells(List<UserCharaStoryInfo> charaStories)
		{
			ListHide();
			_RealCellsInitialize();

			StoryCellCount = 0;
			_storyCells.Clear();

			if (charaStories.Count > 0)
			{
				foreach (var info in charaStories)
				{
					// The count is incremented before construction, so sequences start at 1 here,
					// unlike the card list, which starts at 0.
					StoryCellCount++;
					var newCell = new CharacterStoryVirtualCell(StoryCellCount, info);
					_storyCells.Add(newCell);
				}
			}

			SetVirtualCellList(_UpdateCells()); // 実Cellの初期化
			SetInitialize(1f);
			ListShow();
		}

		private void _OnSelectCell(CharacterStoryVirtualCell vCell)
		{
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
			// Locked stories are not reported.
			if (!vCell.IsLocked)
			{
				if (null != OnCellClick)
				{
					OnCellClick(vCell.StoryInfo.characterStoryId, vCell.StoryInfo.IsVR);
				}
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
			var cellIndex = 0;

			// 「？？？」の分Indexを使う
			if (!IsFilterActive)
			{
				// The placeholder takes index 0, so the first story gets index 1.
				_lastCell.Index = cellIndex;
				cellIndex++;
				cells.Add(_lastCell);
			}

			for (var i = 0; i < _storyCells.Count; i++)
			{
				if (IsFilterActive)
				{
					var cell = _storyCells[i] as CharacterStoryVirtualCell;
					// With the filter on, a story must be both new and unlocked to stay.
					if (!cell.IsNewStory || cell.IsLocked)
					{
						continue;
					}
				}

				_storyCells[i].Index = cellIndex;
				cells.Add(_storyCells[i]);
				cellIndex++;
				StoryCellCount++;
			}

			// With no stories listed, the placeholder is dropped too: with the filter off and zero
			// stories, the list holds only the placeholder, and it is cleared here.
			if (StoryCellCount == 0)
			{
				cells.Clear();
			}

			return cells;
		}

		public void ListAppearAnimation()
		{
			var appearSeq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets(), false);
			appearSeq.AppendCallback(()=>{
				// Runs after the fade-slide animation completes, so scroll bar parameters match
				// the shown list.
				ListAreaSizeChanger.SetScrollBarParameter(ScrollBar);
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
			if (_panel != null)
			{
				// Hides the list through panel alpha without deactivating it.
				_panel.alpha = isVisible ? 1f : 0f;
			}
		}
	}
}

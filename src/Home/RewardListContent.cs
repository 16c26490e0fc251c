/*
 * Shows a list of rewards through a virtual drag list. SetupList anchors the list panel, sizes the
 * drag area to the panel's clip region, makes a fixed pool of real cells and wraps each reward in
 * a virtual cell. ResetPosition then scrolls to the rate computed from _startIndex.
 */
using System;
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	public class RewardListContent : MonoBehaviourExtend
	{
		protected const int LIST_TOP_MARGIN = -15;
		protected const int LIST_MESSAGE_BOTTOM_MARGIN = 0;
		/// <summary>
		/// Number of real cells in the pool, reused across any number of rewards.
		/// </summary>
		protected const int CELL_COUNT = 8;

		[SerializeField]
		protected ListDragArea _listArea;

		[SerializeField]
		private RewardListRealCell _rewardPrefab;

		/// <summary>
		/// Virtual cells in reward order. They are built in SetupList, so CorrectRate needs
		/// SetupList to have run first.
		/// </summary>
		protected List<ListVirtualCellBase> _virtualRewards;
		/// <summary>
		/// Index to scroll to on reset. SetupList sets it to -1, which makes CorrectRate return 0,
		/// the top of the list.
		/// </summary>
		protected int _startIndex;

		private UIPanel _listPanel;

		/// <summary>
		/// Gets the panel on the list area's object once through WeakAddComponent and keeps it in
		/// _listPanel.
		/// </summary>
		public UIPanel listPanel
		{
			get
			{
				if (_listPanel == null)
				{
					_listPanel = WeakAddComponent<UIPanel>(_listArea.gameObject);
				}
				return _listPanel;
			}
		}


		public static RewardListContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<RewardListContent>("Prefabs/Window/RewardList/RewardListContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);

			return content;
		}

		public void SetupList(List<Dalnomex.Api.RewardDto> rewards)
		{
			listPanel.topAnchor.absolute = LIST_TOP_MARGIN;
			listPanel.bottomAnchor.absolute = LIST_MESSAGE_BOTTOM_MARGIN;

			// The anchors are applied before ResizeListArea reads the clip region, so the drag and
			// view rects match the anchored size.
			listPanel.ResetAndUpdateAnchors();

			// 親のサイズに合わせる
			ResizeListArea();
			_listArea.ListClear();
			_listArea.ScrollEnable = false;

			_startIndex = -1;

			for (var i = 0; i < CELL_COUNT; i++)
			{
				_listArea.CellAdd(RewardListRealCell.Create(_rewardPrefab));
			}

			_virtualRewards = new List<ListVirtualCellBase>();
			for (var i = 0; i < rewards.Count; i++)
			{
				_virtualRewards.Add(new RewardListVirtualCell(i, rewards[i]));
			}
			_listArea.SetVirtualCellList(_virtualRewards);
			_listArea.SortUpdate();
			_listArea.SetInitialize();
		}

		/// <summary>
		/// Converts the clip region (centre x, y and size z, w) into a Rect from its lower-left
		/// corner. A clip of (0, -10, 480, 600) gives x -240, y -310, width 480, height 600.
		/// </summary>
		protected void ResizeListArea()
		{
			var viewPos = new Vector2(listPanel.baseClipRegion.x, listPanel.baseClipRegion.y);
			var viewSize = new Vector2(listPanel.baseClipRegion.z, listPanel.baseClipRegion.w);

			var viewRect = new Rect(-viewSize.x / 2f + viewPos.x, -viewSize.y / 2f + viewPos.y, viewSize.x, viewSize.y);

			_listArea.DragRect = viewRect;
			_listArea.ViewRect = viewRect;
		}

		public void ResetPosition()
		{
			var rate = CorrectRate(_startIndex);
			_listArea.SetInitialize(rate);
		}

		/// <summary>
		/// Turns a cell index into a 0–1 scroll rate. An index of 0 or below, an index past the
		/// end, or an empty list gives 0. For example, with edgeStart 0, edgeEnd 400 and a cell at
		/// y -291, calcPos is 291 and the rate is 0.7275.
		/// </summary>
		protected float CorrectRate(int targetIndex)
		{
			if (targetIndex <= 0 || _virtualRewards.Count <= 0 || targetIndex >= _virtualRewards.Count)
			{
				return 0f;
			}

			var regionStart = _listArea.DragObject.edgeStart;
			var regionEnd = _listArea.DragObject.edgeEnd;
			var calcPos = Mathf.Clamp(regionStart - _virtualRewards[targetIndex].VirtualPosition.y, regionStart, regionEnd);

			return Mathf.Clamp01((calcPos - regionStart) / (regionEnd - regionStart));
		}
	}
}

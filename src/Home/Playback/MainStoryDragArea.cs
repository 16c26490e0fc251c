/*
 * Drives a two-level scrolling list of main stories: area rows, and then the stage rows of the
 * selected area. InitStoryList must run first, because it creates the two margin settings and a
 * pool of eight real cells that the base list reuses across all virtual cells. CreateStoryCells
 * stores the area-to-stories dictionary and makes one area cell per key. ChangeList switches
 * views, applies the matching margins and rebuilds the virtual cells through _UpdateCells. Clicks
 * from the pooled cells come back through _OnSelectCell and become OnAreaCellClick and
 * OnStoryCellClick calls, and ListAnimation fades the current view's widgets in or out.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using Network;
using static DalnomexCommonAnimation;

namespace Home.Playback
{
	public class MainStoryDragArea : TalsaRa.ListDragArea
	{
		/// <summary>
		/// The top margin is 178 in area view and 250 in stage view, and the bottom margin is 246
		/// in both.
		/// </summary>
		const float LIST_TOP_AREA_MARGIN	= 178f;
		const float LIST_STAGE_AREA_MARGIN	= 250f;
		const float LIST_BOTTOM_MARGIN		= 246f;

		/// <summary>
		/// This is the number of real cells instantiated, and they are reused for any number of
		/// virtual cells.
		/// </summary>
		const int MAX_CELL_NUM = 8;

		[SerializeField] UIPanel _panel				= null;	// リストの枠用panelです
		[SerializeField] MainStoryRealCell _prefab	= null;	// CellのPrefab

		ListAreaSizeChanger _areaRect;
		ListAreaSizeChanger _stageRect;

		/// <summary>
		/// The keys are area ids, and each value lists that area's stages in display order.
		/// CreateStoryCells replaces the whole dictionary.
		/// </summary>
		Dictionary<string, List<UserMainStoryInfo>> _stories = new Dictionary<string, List<UserMainStoryInfo>>();
		List<MainStoryRealCell> _realCells = new List<MainStoryRealCell>();

		List<MainStoryVirtualCell> _areaCells = new List<MainStoryVirtualCell>();
		/// <summary>
		/// When true, the list shows area rows. When false, it shows the stage rows of
		/// SelectedAreaId.
		/// </summary>
		bool _isAreaView = true;

		public string SelectedAreaId	{ get; private set; }
		/// <summary>
		/// Recomputed by _UpdateCells to match the virtual cell list it returns.
		/// </summary>
		public int ContentsCount		{ get; private set; }
		public Action<string> OnStoryCellClick					{ get; set; }
		public Action<string, string, string> OnAreaCellClick	{ get; set; }
		

		/// <summary>
		/// Must run before ChangeList, which applies _areaRect or _stageRect, and before any list
		/// animation, which needs the cell pool.
		/// </summary>
		public void InitStoryList()
		{
			// エリア・クエストそれぞれの領域とマージンを保持
			this._areaRect	= new ListAreaSizeChanger( LIST_TOP_AREA_MARGIN,	LIST_BOTTOM_MARGIN );
			this._stageRect	= new ListAreaSizeChanger( LIST_STAGE_AREA_MARGIN, LIST_BOTTOM_MARGIN );

			this.ClearStoryList();

			for (int i = 0; i < MAX_CELL_NUM; ++i)
			{
				var cell = UnityEngine.Object.Instantiate( this._prefab );
				// Every pooled cell reports its clicks back to _OnSelectCell.
				cell.OnSelectCell = this._OnSelectCell;
				this.CellAdd(cell);
				this._realCells.Add(cell);
			}

			this.SelectedAreaId = null;

			if (this.ScrollBar != null)
			{
				ListAreaSizeChanger.SetScrollBarParameter(this.ScrollBar);
				this.ScrollBar.SetHide();
			}
		}

		/// <summary>
		/// ストーリー一覧をクリアする
		/// </summary>
		public void ClearStoryList()
		{
			// _realCells is emptied as well, so _RealCellsInitialize and GetRealCellWidgets see no
			// cells until InitStoryList runs again.
			this.ContentsCount = 0;
			this.ListClear();

			this._stories.Clear();
			this._realCells.Clear();
			this._areaCells.Clear();
		}

		/// <summary>
		/// Cellを作成する
		/// </summary>
		public void CreateStoryCells( Dictionary<string, List<UserMainStoryInfo>> stories, string startAreaId = null )
		{
			this.ListHide();
			this._RealCellsInitialize();

			this.SelectedAreaId	= startAreaId;

			this._stories		= stories;
			// A non-empty startAreaId opens straight into that area's stages, while a null or
			// empty one starts in area view.
			this._isAreaView	= string.IsNullOrEmpty(startAreaId);
			this._areaCells.Clear();

			this.ContentsCount	= 0;

			// Area cells are numbered in key enumeration order, so three keys give Sequence 0, 1
			// and 2. ContentsCount is then recomputed by _UpdateCells.
			foreach (var key in stories.Keys)
			{
				var vCell	= new MainStoryVirtualCell(this.ContentsCount, key);
				this._areaCells.Add(vCell);

				++this.ContentsCount;
			}

			this.SetVirtualCellList(this._UpdateCells());
			this.SetInitialize();
			this.ListShow();
		}

		void _OnSelectCell(MainStoryVirtualCell vCell)
		{
			// In stage view, a click only forwards the stage id.
			if (this._isAreaView == false)
			{
				if (this.OnStoryCellClick != null)
				{
					this.OnStoryCellClick.Invoke(vCell.StageId);
				}
				return;
			}

			// In area view, a click records the area, passes its title, subtitle and background to
			// the header, and then calls OnStoryCellClick with null.
			this.SelectedAreaId	= vCell.AreaId;
			if (this.OnAreaCellClick != null)
			{
				this.OnAreaCellClick.Invoke(vCell.Title, vCell.SubTitle, vCell.Background);
			}

			if (this.OnStoryCellClick != null)
			{
				this.OnStoryCellClick.Invoke(null);
			}
		}

		/// <summary>
		/// 表示リストの切り替え
		/// </summary>
		public void ChangeList( PlaybackDisplay.PlaybackView type )
		{
			// Only PLAYBACK_MAIN_CHAPTER selects area view, and any other value shows the stages
			// of SelectedAreaId.
			this._isAreaView = (type == PlaybackDisplay.PlaybackView.PLAYBACK_MAIN_CHAPTER);

			this.ListHide();

			if (this._isAreaView) this._areaRect.ApplyTo(this);
			else				  this._stageRect.ApplyTo(this);

			this._RealCellsInitialize();
			this.SetVirtualCellList(this._UpdateCells());

			// Unlike CreateStoryCells, this does not call ListShow. ListAnimation(true) is the
			// call that shows the list.
			this.SetInitialize();
		}

		private void _RealCellsInitialize()
		{
			foreach (var cell in this._realCells)
			{
				cell.Initialize(this);
			}
		}


		/// <summary>
		/// Cellを現在の表示状態に合わせて更新する
		/// </summary>
		private List<ListVirtualCellBase> _UpdateCells()
		{
			// Area view reuses the prebuilt area cells. Stage view builds new cells for the
			// selected area numbered from 0, and returns an empty list (ContentsCount 0) when that
			// area id is not a key.
			var updated = new List<ListVirtualCellBase>();

			this.ContentsCount = 0;

			if (this._isAreaView)
			{
				foreach (var cell in this._areaCells)
				{
					updated.Add(cell);
				}
			}
			else
			{
				List<UserMainStoryInfo> stageList;
				if (this._stories.TryGetValue(this.SelectedAreaId, out stageList) == false)
				{
					return updated;
				}

				for (int i = 0; i < stageList.Count; ++i)
				{
					var stage = new MainStoryVirtualCell(i, stageList[i]);
					updated.Add(stage);
				}
			}

			this.ContentsCount = updated.Count;

			return updated;
		}

		public Sequence ListAnimation(bool show)
		{
			Sequence seq = DOTween.Sequence();
			if (show)
			{
				// The prepended callback sets the scroll bar's base length from its background
				// height before the slide. The appended callback resets the scroll bar parameters
				// and hides it afterwards.
				seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this.GetRealCellWidgets(), false);

				seq.PrependCallback(() =>
										{
											if (this.ScrollBar != null)
											{
												this.ScrollBar.scrollBarBack.UpdateAnchors();
												this.ScrollBar.scrollBaseLength = this.ScrollBar.scrollBarBack.height;
											}
										}
								   );

				seq.AppendCallback(() =>
										{
											if (this.ScrollBar != null)
											{
												ListAreaSizeChanger.SetScrollBarParameter(this.ScrollBar);
												this.ScrollBar.SetHide();
											}
										}
								   );

				// The list is shown immediately, so the cells are visible while the sequence
				// plays.
				this.ListShow();
			}
			else
			{
				seq = DalnomexCommonAnimation.CommonTransition.FadeSlideOut(this.GetRealCellWidgets());
			}

			return seq;
		}

		private List<UIWidget> GetRealCellWidgets()
		{
			var retWidgets = new List<UIWidget>();

			foreach (var realCell in this._realCells)
			{
				// Each pooled cell contributes the widget for the current view, reset to its local
				// origin so every tween starts from the same position.
				var widget = this._isAreaView ? realCell.AreaWidget : realCell.StageWidget;
				widget.transform.localPosition = Vector3.zero;
				retWidgets.Add(widget);
			}
			return retWidgets;
		}
	}
}

/*
 * Lays out a list of virtual cells along one scroll axis, derives the drag limits of a draggable
 * object from that layout, and each frame turns the object's position into a scroll ratio and a
 * scroll bar size. Callers hand in the cells with SetVirtualCellList and then call SetInitialize,
 * which sorts and positions the cells, sets edgeStart and edgeEnd, and places the object.
 * LateUpdate repositions cells only after SetDirty, then lets the drag object update and refreshes
 * the bar. Awake registers this area with its ListDragObject, so the two reference each other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// 椅ｸ雁ｰ・ 讓ｪ蟆・
	/// 詇返ｘ・・驫・竭・・蟶｡・｡ DragObject郢ｧ蜻磯ｲ橸ｽ・・郢ｪ・ｼ邵ｺ・ｯ _dragObject 竏ｵ ListScrollBar.cs 竏ｴ 雋橸ｽ｡髢ｧ蛟･・ｹ・ｧ隰・勢蜃ｽ邵ｺ・ｰ驥先鱒粤邵ｺ髦ｪハ濶ｲ陜暦ｽｬ陋ｻ謔｟ﾂ竏ｬ霍ｨ・ｹ譎擾ｽ｣迚吶・郢・・郢ｧ・ｳ郢晢ｽｳ郢晄・・ｽｨ郢昜ｺ･笳・
	/// ... :遯ｶ・ｻ隲｢荵昶・ javascript郢ｧ蜻茨ｽｹ菫ｶ・ｭ・｣邵ｺ・ｮ郢晢ｽｩ郢ｧ・､郢昜ｺ･諷先・・ｷ邵ｺ蜷ｶ・邵ｺ・ｫ郢ｧ・ｲ郢晢ｽｼ郢晢ｽ 
	/// </summary>
	public class ListDragArea : MonoBehaviourExtend
	{
		[SerializeField]
		ListDragObject _dragObject;
		public ListDragObject DragObject
		{
			get { return _dragObject; }
		}
		
		[SerializeField]
		ListScrollBar _scrollBar;
		public ListScrollBar ScrollBar
		{
			get { return _scrollBar;}
		}
		
		public ListDragObject.ScrollDirection ScrollDirection;
		public float CellWidth = 200;
		public float CellHeight = 200;
		/// <summary>
		/// Cells per line; it is used as a divisor in SetInitialize and UpdateVirtualPosition, so
		/// it must be at least 1.
		/// </summary>
		public int MaxPerLine = 1;
		public int onePageRowCount = 5;
		/// <summary>
		/// Null until SetVirtualCellList; InitializeVirtualCellList and UpdateVirtualPosition read
		/// it without a null check, so SetDirty should only be used once a list is set.
		/// </summary>
		private List<ListVirtualCellBase> _cells;
		public Rect DragRect;
		public Rect ViewRect;
		public bool centerAlignmentIfFit;
		/// <summary>
		/// 0 when the drag object sits at edgeStart and 1 at edgeEnd, clamped to that range by
		/// UpdateScroll.
		/// </summary>
		public float ScrollRatio{ get; private set; }
		public bool ScrollEnable{
			get{ return _dragObject != null && _dragObject.scrollEnable;}
			set{
				if( _dragObject != null ){
					_dragObject.scrollEnable = value;
				}
			}
		}
		/// <summary>
		/// Set by SetDirty and consumed by the next LateUpdate, so several changes in one frame
		/// cost one layout pass.
		/// </summary>
		private bool _isDirty;

		void Awake()
		{
			_dragObject.SetDragArea( this );
		}

		void Start()
		{
			
		}

		/// <summary>
		/// 最初の初期化コール・・邵ｺ蜷ｶ鬯ｯ郢ｧ蜻茨ｼ・邵ｺ・ｮ邵ｺ・ｿ陞溽判竊鍋ｸｺ・ｫ陷ｻ・･邵ｲ髮・求髯ｷ髦ｪ竏ｪ隴・ｽｫ陋ｻ・・批鬮｢謔ｶ・邵ｺ貅假ｽ   /// </summary>
		public void SetInitialize()
		{
			SetInitialize( 0 );
		}
		
		/// <summary>
		/// 最初の初期化コール・・邵ｺ蜷ｶ鬯ｯ郢ｧ蜻茨ｼ・邵ｺ・ｮ邵ｺ・ｿ陞溽判竊鍋ｸｺ・ｫ陷ｻ・･邵ｲ髮・求髯ｷ髦ｪ竏ｪ隴・ｽｫ陋ｻ・・批鬮｢謔ｶ・邵ｺ貅假ｽ   /// </summary>
		/// <param name='scrollRate'>
		/// Scroll rate.
		/// </param>
		public void SetInitialize( float scrollRate )
		{
			// 郢晄ｧｭﾎ鍋ｹ晢ｽｳ郢晏ｳｨ・ｰ・ｴ郢ｧ謳ｾ・氾ｼ∵腸・ｭ陜暦ｽｬ陋ｻ貅假ｽｷ諤懊・郢ｧ・､郢晢ｽｳ邵ｲ・ｩ郢晉ｿｫﾎ隶難ｽｴ邵ｲ荳玲弌邵ｲ蜻磯拳邵ｲ髮具ｽｽ謔滂ｽｦ・ｹ郢・・脂郢ｧ閧ｴ・ｶ謨・掴闔牙ｸ吮・邵ｺ・ｾ邵ｺ・ｪ陷ｻ豢ｪ笆ｪ驍ｨ・ｶ
			Sort();
			// With no cells the edges keep their previous values.
			if (_cells != null && 0 < _cells.Count)
			{
				if (ScrollDirection == ListDragObject.ScrollDirection.HORIZONTAL)
				{
					_dragObject.edgeEnd = ViewRect.xMin + _cells[0].CellSize.x * 0.5f;
					// Index of the first cell of the last line: 7 cells at 3 per line gives
					// (6/3)*3 = 6.
					ListVirtualCellBase virtualCellBase = _cells[((_cells.Count - 1) / MaxPerLine) * MaxPerLine];
					// Cells 100 wide, ViewRect xMin 0 and width 300, last line at x 400: edgeEnd =
					// 50 and edgeStart = 50 - 400 - 100 + 300 = -150, a range of 200, which is
					// content 500 minus view 300.
					_dragObject.edgeStart = _dragObject.edgeEnd - virtualCellBase.VirtualPosition.x - virtualCellBase.CellSize.x + ViewRect.width + (virtualCellBase.CellSize.x - _cells[0].CellSize.x) / 2;
				}
				else
				if (ScrollDirection == ListDragObject.ScrollDirection.VERTICAL)
				{
					_dragObject.edgeStart = ViewRect.yMax - _cells[0].CellSize.y * 0.5f;
					ListVirtualCellBase virtualCellBase = _cells[((_cells.Count - 1) / MaxPerLine) * MaxPerLine];
					// Cells 100 high, yMax 150, height 300, last line at y -400: edgeStart = 100
					// and edgeEnd = 100 + 400 + 100 - 300 = 300.
					_dragObject.edgeEnd = _dragObject.edgeStart - virtualCellBase.VirtualPosition.y + virtualCellBase.CellSize.y - ViewRect.height + (_cells[0].CellSize.y - virtualCellBase.CellSize.y) / 2;
				}
			}
			_dragObject.Initialize( scrollRate );
			// The object gets the raw rate, but its position is clamped to 0..1 and set without
			// the spring.
			_dragObject.SetDragObjectPosition( Mathf.Clamp01( scrollRate ), false );
		}

		void LateUpdate()
		{
			if (_isDirty)
			{
				UpdateVirtualPosition();
				_isDirty = false;
			}
			
			// Runs after any relayout so the drag object and the bar read this frame's positions.
			UpdateDragObject();
			UpdateScroll();
		}
		
		void UpdateDragObject()
		{
			_dragObject.UpdateList();
		}

		/// <summary>
		/// 郢ｧ・ｹ郢ധ・ｯ郢晄ｯ費ｽｼ邇厄ｽ｡・ｨ郢ｧ・ｷ郢晢ｽｧ郢晢ｽｳ隴弱・謖・ｸｲ閧ｲ諢幄愴・ｰ邵ｺ蜷ｶ繝｣郢晄鱒・
		/// </summary>
		void UpdateScroll()
		{
			//--------------------------------
			// Drag Object 邵ｺ閧ｲ蟲ｩ邵ｺ貅假ｽ・邵ｲ蝣､・ｩ豢ｪ蜃ｽ陋ｻ螟懶ｽ｡髦ｪ繝ｵ郢晏現ﾎ・・繝ｨ・ｶ謠ｪ蜃ｽ陋ｻ髮・ｸｲ郢ｧ蜻磯ｲ橸ｽｼ・
			float scrollBarBaseSize = (ScrollDirection != ListDragObject.ScrollDirection.VERTICAL) ? DragRect.width : DragRect.height;
			// The view length over view plus drag range: a 300 wide DragRect with a range of 200
			// gives 0.6, and a zero range gives 1.
			float scrollBarScale = scrollBarBaseSize/( _dragObject.edgeEnd - _dragObject.edgeStart + scrollBarBaseSize);
			
			float dragObjectPos = (ScrollDirection == ListDragObject.ScrollDirection.VERTICAL)?
				_dragObject.transform.localPosition.y : _dragObject.transform.localPosition.x;
			ScrollRatio = (dragObjectPos - _dragObject.edgeStart) / (_dragObject.edgeEnd - _dragObject.edgeStart);
			
			//--------------------------------
			// ScrollBar 郢ｧ蜻磯ｲ橸｣ｰ繝ｻ・ｰ邵ｺ・ｾ郢ｧ閧ｲ蟲ｩ邵ｺ諛・ｸ企・邵ｲ郢昜ｻ｣哨郢晢ｽｳ郢ｧ・ｸ郢ｧ蜻育窒隴丞捉隰・ｽｮ陷会ｽｶ邵ｺ貅懶ｽ峨・證ｮ隰堺ｼ懈柘陝・ｹ晢ｽｻ蜃暦ｽｹ驤・ｽｨ邵ｺ・ｮ邵ｺ・ｯ邵ｺ・ｿ邵ｲ・ｩ髯橸ｽｷ驕橸ｽｪ邵ｺ蟶晢ｽ千ｸｺ髦ｪ竊堤ｸｺ・ｪ邵ｺ・ｮ邵ｺ・ｧ邵ｲ螟ｲ諱・髴托ｽ｡隴趣ｽｺ郢晄｡・ｽｫ・ｰ邵ｺ髦ｪ・守ｸｺ・ｯ隰壽腸・帝摎・ｴ髢ｾ・ｭ邵ｲ髮・ｃ邵ｺ・・
			bool visible = false;
			if (_scrollBar != null && _scrollBar.scrollBaseLength >= float.Epsilon)
			{
				visible = true;
			}
			
			//--------------------------------
			// scrollBar邵ｺ・ｯ邵ｺ貅旷ｸｲ驛・ｧ邵ｺ・ｮ驛｢譎冗樟驛｢・晢ｽｼ郢晢ｽｫ邵ｺ・ｨ邵ｺ・ｗ髴趣ｽｺ郢晄｡・ｽｫ・ｰ邵ｺ蜷ｶ竊醍ｸｺ繝ｻ狭邵ｲ髯ｦ謔滂ｽ｢・ｺ驍ｨ蟷｢・邵ｲ蟶晢ｽｮ謔ｶ諱狗ｸｺ蟶晢ｽ顔ｸｺ・ｮ邵ｺ・ｧLimit邵ｺ貅倥・陞｢繝ｻ蜃ｽ陋ｻ譏替繝ｻ
			if (visible)
			{
				// When dragged past an edge the bar shrinks by the overshoot as a fraction of
				// scrollBaseLength: 30 past with a base of 300 scales it by 0.9.
				if (ScrollRatio < 0)
				{
					scrollBarScale *= ( 1 - Mathf.Abs(_dragObject.edgeStart - dragObjectPos) / _scrollBar.scrollBaseLength );
				}
				else
				if (ScrollRatio > 1)
				{
					scrollBarScale *= ( 1 - Mathf.Abs(_dragObject.edgeEnd - dragObjectPos) / _scrollBar.scrollBaseLength );
				}
			}
			
			// [0,1] 邵ｺ・ｦ邵ｺ髦ｪ繝ｻ隰・仙・邵ｲ髮・５霎溘・
			if (ScrollRatio < 0f)
			{
				ScrollRatio = 0f;
			}
			else
			if (ScrollRatio > 1f)
			{
				ScrollRatio = 1f;
			}
			
			//--------------------------------
			// 郢晄・ﾎ・・繝ｨ・ｶ謖ｫﾎ鍋ｹ晏現蛛・ｫ｢・ｴ陷ｿ・ｽ郢ｧ蜻育窒隴丞捉隰邵ｲ髮・求驍ｨ・ｶ
			if (visible)
			{
				// 邵ｺ・ｯ邵ｺ貅旷ｸｲ陋橸ｽｱ陞ｳ髢・城羈・ｲ邵ｺ・ｾ邵ｺ・ｪ邵ｺ・・ｱ諤懶ｽｸ・ｮ雉・ｽｽ・ｮ邵ｺ・ｯ髯域ｻ・ｽｿ鬩幢ｽｳ邵ｲ螟ｲ竊鍋ｸｲ蠕沈
				_scrollBar.posRate   = ScrollRatio;
				_scrollBar.scaleRate = scrollBarScale;
				_scrollBar.isDragging = _dragObject.IsScrollMove;
			}
		}

		/// <summary>
		/// 郢ｪ・ｽ郢晏ｳｨ・ｳ・ｻ郢昜ｺ･諷・ｹｧ閧ｲ窶ｲ隴帙・・ｸｺ蟶晢ｽ顔ｸｺ・ｪ繝ｻ蠕後・笘・唱逵会ｽｼ荳橸ｽｵ・ｦ邵ｺ蜷ｶ・邵ｺ・ｾ邵ｺ蜉ｱ繝ｨ邵ｺ蜷ｶ・
		/// </summary>
		void Sort()
		{
			if (_cells != null)
			{
				// Fewer than two cells need no sorting, but they are still initialised and
				// positioned below.
				if (2 <= _cells.Count)
				{
					_cells.Sort( ListVirtualCellBase.CellCompare );
				}
				InitializeVirtualCellList();
				UpdateVirtualPosition();
			}
		}
	
		/// <summary>
		/// 郢晏捉ﾎｦ郢ｧ・ｹ郢ｧ蜻茨ｽｹ・ｧ邵ｺ・ｰ邵ｺ蜷ｶ繝｣郢晄鱒・
		/// </summary>
		public void SortUpdate()
		{
			Sort();
			// Sorting moves cells to new virtual indices, so every real cell is redrawn.
			_dragObject.ForceUpdateRealCell();
		}

		/// <summary>
		///Virtual 郢晄じ・ｯ蟲ｨ竊醍ｸｺ・ｫ邵ｺ蜉ｱﾂｰ隶諛穂・郢晢ｽｪ郢ｧ・｢郢晞摎譎｢・ｷ・ｺ郢ｧ蜻育ｺ溽距溯懆・ｹｧ蠕個邵ｺ蜉ｱﾂｰ陋ｻ・・稗郢晢･・ｾ繧・ｼ樣撃・｢郢ｧ螳夲ｽ・
		/// </summary>
		/// <param name="virtualIndex"></param>
		public void UpdateRealCell( int virtualIndex )
		{
			_dragObject.ForceUpdateRealCell( virtualIndex );
		}
		
		/// <summary>
		/// 隴弱・・ｸ・ｸ陷･繝ｻ｡ｶ隧ｳ・・荵昶・髫鯉ｽ｡邵ｺ・ｫ郢ｧ閧ｲ竏ｩ郢ｧ繝ｻ・・
		/// </summary>
		/// <param name='list'>
		/// List.
		/// </param>
		public void SetVirtualCellList( List<ListVirtualCellBase> list )
		{
			// The list is kept by reference, so Sort and ListClear change the caller's list too.
			_cells = list;
			InitializeVirtualCellList();	// 髯ｦ髮・ｽ｢・ｭ邵ｺ・ｧ驥・ｴ難ｽ｡・ｨ邵ｺ蜉ｱﾂｰ隹ｳ・・ｽｰ隴弱・
			UpdateVirtualPosition();		// 郢晏現ﾎ・・繝ｨ・ｶ髯ｷ蜿･・ｰ・ｮ陷牙・
		}

		void InitializeVirtualCellList()
		{
			for (int i = 0; i < _cells.Count; ++i)
			{
				_cells[i].Initialize( this );
			}
		}

		/// <summary>
		/// 郢晏・ﾎゑｽｸ提ｦ昴・邵ｺ螳夲ｼ・
		/// with lineFeed
		/// </summary>
		void UpdateVirtualPosition()
		{
			Vector2 pos = Vector2.zero;
			// Tracks the first cell of the current line.
			Vector2 size = (_cells.Count > 0) ? _cells[0].CellSize : Vector2.zero;
			for (int i = 0; i < _cells.Count; ++i)
			{
				ListVirtualCellBase cell = _cells[i];
				// A new line begins every MaxPerLine cells. The line advances by half of the
				// previous line's first cell plus half of this cell, and the cross position resets
				// so the line is centred on 0. For 3 per line of height 100 this gives y = 100,
				// 0, -100.
				if (i % MaxPerLine == 0)
				{
					size = cell.CellSize;
					// When i is non-zero here, i is at least MaxPerLine, so prevCell is the first
					// cell of the previous line and is never null.
					ListVirtualCellBase prevCell = GetVirtualCell( i - MaxPerLine );
					if (i != 0)
					{
						pos.x += (prevCell.CellSize.x * 0.5f + cell.CellSize.x * 0.5f);
						pos.y -= (prevCell.CellSize.y * 0.5f + cell.CellSize.y * 0.5f);
					}
					if (ScrollDirection == ListDragObject.ScrollDirection.HORIZONTAL)
					{
						// Horizontal lines are columns starting at the top: 3 per line of height
						// 100 give y = 100, 0, -100.
						pos.y = ((MaxPerLine-1) / 2.0f) * size.y;	// 髮・ｲｹ・ｦ闕ｳ蛹・索邵ｺ・ｫ邵ｺ・ｪ邵ｺ・､邵ｺ髮・ｽ・
					}
					else
					{
						// Vertical lines are rows starting at the left: 3 per line of width 100
						// give x = -100, 0, 100.
						pos.x = (-((MaxPerLine-1) / 2.0f)) * size.x;	// 髮・ｲｹ・ｦ闕ｳ蛹・索邵ｺ・ｫ邵ｺ・ｪ邵ｺ・､邵ｺ髮・ｽ・
					}
				}
				// Virtual cells map cyclically onto the pooled real cells: with 5 real cells,
				// virtual index 7 uses slot 2.
				cell.UpdateVirtualPosition( pos, i % _dragObject.realCellCount );

				// 隰壼現ﾎ・・重辟擾ｽｱ蛟ｨﾂ竏驅轣帷ｳ・ｸｺ貊馴鯵邵ｺ・ｫThis缶郢晁ｼ斐・驥梧じ・ｰ・ｴ・ｲ陷牙・
				ListVirtualCellBase nextCell = GetVirtualCell( i + 1 );
				// GetVirtualCell returns null past the end, which ends the loop after the last
				// cell.
				if (nextCell == null)
				{
					break;
				}
				// This steps along the line; after a line's last cell the step is overridden by
				// the reset at the next line start.
				if (ScrollDirection == ListDragObject.ScrollDirection.HORIZONTAL)
				{
					pos.y -= (cell.CellSize.y * 0.5f);
					pos.y -= (nextCell.CellSize.y * 0.5f);
				}
				else
				{
					pos.x += (cell.CellSize.x * 0.5f);
					pos.x += (nextCell.CellSize.x * 0.5f);
				}
			}
		}
		
		/// <summary>
		/// 郢昜ｺ･Θ臑ｲﾎ晉ｹ晢ｼ玖ｰｺ・ｩ邵ｺ髦ｪ・守ｹｧ迢暦ｽｳ蝣､・鍋ｸｲ蛹ｻ・玖余・・邵ｺ蜷ｶ・
		/// </summary>
		/// <param name='cell'>
		/// Cell.
		/// </param>
		public void CellAdd( ListRealCellBase cell )
		{
			// The cell is bound to this area before the drag object takes it.
			cell.Initialize( this );
			_dragObject.AddCell( cell );
		}
		
		/// <summary>
		/// 郢昜ｺ･笳､郢ｧ・ｹ郢晏ｸ吝・邵ｺ蜷ｶ・矩明・､邵ｺ蜉ｱ竏ｪ陷会ｽｶ邵ｺ蜉ｱﾂｰ隴比ｽｦ陜玲ｦ雁ｯ特讒・
		/// </summary>
		public void ListClear()
		{
			if (_cells != null)
			{
				_cells.Clear();
			}
			_dragObject.ListClear();
		}

		public void ListHide()
		{
			// Disabling the component stops LateUpdate, so the bar is not updated while hidden.
			enabled = false;
			_dragObject.gameObject.SetActive( false );
		}
		
		public void ListShow()
		{
			enabled = true;
			_dragObject.gameObject.SetActive( true );
		}

		public IList<ListVirtualCellBase> GetCellList()
		{
			// A new list without null entries, so changes to it do not touch the internal list.
			List<ListVirtualCellBase> cellList = new List<ListVirtualCellBase>();
			if (_cells != null)
			{
				foreach (var cell in _cells)
				{
					if (cell != null)
					{
						cellList.Add (cell);
					}
				}
			}
			return cellList;
		}
		
		public ListVirtualCellBase GetVirtualCell( int virtualIndex )
		{
			if (_cells == null)
			{
				return null;
			}
			// UpdateVirtualPosition relies on null for indices outside the list.
			if (virtualIndex < 0 || _cells.Count <= virtualIndex)
			{
				return null;
			}
			return _cells[virtualIndex];
		}
		
		public int GetCellCount()
		{
			if (_cells == null)
			{
				return 0;
			}
			return _cells.Count;
		}
		
		public bool IsClick()
		{
			return _dragObject.IsClickCurrentFrame();
		}

		public void SetDirty()
		{
			_isDirty = true;
		}
		
		/// <summary>
		/// 陷ｿ蜥ｲ・つ鬩丞叉鞄鬩包ｽｶ邵ｺ・ｫ陷ｻ・･邵ｺ髦ｪﾂ閧ｲﾎ堤ｹ晏ｳｨ蟠帷ｹ晢ｽｫ郢晢ｽｪ邵ｺ・ｦ郢晏現ﾎ・・繝ｨ・ｶ
		/// </summary>
		/// <returns>
		/// The in hit area.
		/// </returns>
		/// <param name='v2'>
		/// V2.
		/// </param>
		public bool CheckPointInHitArea( Vector2 v2 )
		{
			// The point must be in the same space as DragRect.
			return DragRect.Contains( v2 );
		}
		
		public void SetDragObjectPosition( float scrollRate, bool isSpring )
		{
			// Passes straight through; the clamping in SetInitialize does not apply here.
			_dragObject.SetDragObjectPosition( scrollRate, isSpring );
		}
	}
}

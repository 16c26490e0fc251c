/*
 * Shows one page of gifts in a scrolling ListDragArea: seven GiftListRealCell objects are created
 * from the prefab, and each gift becomes a GiftListVirtualCell that holds its index and info. The
 * owner sets the list with UpdateGiftListInfo, then calls ResetContainer and BuildView. BuildView
 * shows the empty-list message and sets up cells, drag rectangle and scroll position.
 * AppearListAnimation then fades in the cells in view. Receive taps from every cell go to the one
 * handler registered by the owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa;
using DG.Tweening;
using Dalnomex.Api;
using static DalnomexCommonAnimation;
using UnityEngine;

namespace Home.GiftBox {
	/// <summary>
	/// ギフト一覧
	/// </summary>
	public class GiftListContainer : MonoBehaviourExtend {
		/// <summary>
		/// Number of cell objects created at each setup; the page's gifts are shown through these.
		/// </summary>
		private const int CELL_COUNT = 7;

		/// <summary>
		/// ギフト報酬モジュールのPrefab
		/// </summary>
		[SerializeField]									
		public GiftListRealCell _giftModulePrefab; 	
		[SerializeField]
		private ListDragArea _listDragArea;
		[SerializeField]
		private UILabel _nothingUILabel;
		[SerializeField]
		private GameObject _nothingBaseGo;
		[SerializeField]
		private UIPanel _giftListUIPanel;


		private DalnomexButtonBase refLeftPageArrowBtn;
		private DalnomexButtonBase refRightPageArrowBtn;

		private ReadOnlyCollection<Network.GiftSortInfo> _giftInfoList;
		private List<GiftListVirtualCell> _cells = new List<GiftListVirtualCell>();

		/// <summary>
		/// Captured in Start so SetDragArea can restore it before measuring and then add 10 again;
		/// without the restore each rebuild would push the top down by another 10.
		/// </summary>
		private int _initListTopAnchor;

		System.Action<string> _onReceiveHandler;

		void Start() {
			_initListTopAnchor = _giftListUIPanel.topAnchor.absolute;
		}

		/// <summary>
		/// Needs UpdateGiftListInfo to have been called, since SetModules reads the gift list.
		/// </summary>
		public void ModuleSetup() {
			InitRealCell();
			SetModules();
			SetDragArea();
			ResetScroll();
		}

		public void UpdateGiftListInfo(ReadOnlyCollection<Network.GiftSortInfo> giftInfoList) {
			_giftInfoList = giftInfoList;
		}
		

		/// <summary>
		/// スクロールエリアを設定
		/// </summary> 															
		private void SetDragArea() {
			_giftListUIPanel.topAnchor.absolute = _initListTopAnchor;
			_giftListUIPanel.ResetAndUpdateAnchors();

			// クリッピングされたウィジェットの描画範囲を算出して渡している
			float x = _giftListUIPanel.clipOffset.x +
									_giftListUIPanel.baseClipRegion.x -
									0.5f * _giftListUIPanel.baseClipRegion.z;
			// The clip region is centred on its position, so this gives the bottom-left corner:
			// clip offset 0, region y 0 and height 600 give y -300.
			float y = _giftListUIPanel.clipOffset.y +
									_giftListUIPanel.baseClipRegion.y -
									0.5f * _giftListUIPanel.baseClipRegion.w;
			float width =  _giftListUIPanel.baseClipRegion.z;
			float height = _giftListUIPanel.baseClipRegion.w;
			Rect rect = new Rect(x, y, width, height);

			
			_listDragArea.DragRect = rect;
			_listDragArea.ViewRect = rect;

			// The scroll bar is optional; when present it is fitted to the full back area and
			// starts hidden.
			if(_listDragArea.ScrollBar != null) {
				_listDragArea.ScrollBar.scrollBarBack.bottomAnchor.absolute = 0;
				_listDragArea.ScrollBar.scrollBarBack.topAnchor.absolute    = 0;
				ListAreaSizeChanger.SetScrollBarParameter(_listDragArea.ScrollBar);
				_listDragArea.ScrollBar.SetHide();
			}

			// The shift is applied after the drag rectangle is taken, so the rectangle uses the
			// unshifted panel.
			_giftListUIPanel.topAnchor.absolute += 10;
			_giftListUIPanel.ResetAndUpdateAnchors();
		}

		/// <summary>
		/// Clears the drag area, then creates seven new cells from the prefab, each reporting
		/// receive taps to OnClickReceive.
		/// </summary>
		private void InitRealCell() {
			_listDragArea.ListClear();
			for(int i = 0; i < CELL_COUNT; i++) {
				GiftListRealCell command = CreateGiftModule();
				command.RegisterOnClickReceiveHandler(OnClickReceive);
				_listDragArea.CellAdd(command);
			}
		}

		/// <summary>
		/// Each virtual cell's index is its position in the gift list; the list is copied into a
		/// base-type list because SetVirtualCellList takes that type.
		/// </summary>
		private void SetModules() {
			_cells.Clear();
			for(int i = 0; i < _giftInfoList.Count; i++) {
				GiftListVirtualCell cell = new GiftListVirtualCell(i, _giftInfoList[i]);
				_cells.Add(cell);
			}

			List<ListVirtualCellBase> cellList = new List<ListVirtualCellBase>();
			foreach(GiftListVirtualCell cell in _cells) {
				cellList.Add(cell);
			}
			
			_listDragArea.SetVirtualCellList(cellList);
			_listDragArea.SortUpdate();
		}
		
		private GiftListRealCell CreateGiftModule () {
			return Instantiate(_giftModulePrefab);
		}

		private void ResetScroll() {
			_listDragArea.SetInitialize();
		}

		/// <summary>
		/// The left arrow is always greyed and unhooked here; the right one is greyed only when the
		/// gift list is null or empty.
		/// </summary>
		public void RegisterPagingArrowButton(DalnomexButtonBase leftPageArrowBtn, DalnomexButtonBase rightPageArrowBtn) {
			refLeftPageArrowBtn = leftPageArrowBtn;
			refRightPageArrowBtn = rightPageArrowBtn;

			refLeftPageArrowBtn.BaseColor = Color.gray;
			refLeftPageArrowBtn.onClick = null;
			if(_giftInfoList != null && _giftInfoList.Count > 0) {					
			} else {
				refRightPageArrowBtn.BaseColor = Color.gray;
				refRightPageArrowBtn.onClick = null;
			}
		}

		public void ResetContainer() {
			_listDragArea.ListClear();
			_cells.Clear();
			ResetScroll();
		}

		public void StopScroll() {
			_listDragArea.ScrollEnable = false;
		}

		public void StartScroll() {
			_listDragArea.ScrollEnable = true;
		}

		public void OnClickReceive(string giftId) {
			Debug.Log("OnClickReceive : " + giftId);
			if(_onReceiveHandler != null) {
				_onReceiveHandler(giftId);
			}
		}

		public void RegisterOnReceiveHandler(System.Action<string> onReceiveHandler) {
			_onReceiveHandler = onReceiveHandler;
		}

		public void BuildView(GameEnum.GiftType type) {
			ChangeContainerNoticeUI(_giftInfoList.Count, type);
			ModuleSetup();
		}

		/// <summary>
		/// Scrolling stays off until the fade sequence ends, and only the cells in view are
		/// animated.
		/// </summary>
		public void AppearListAnimation() {
			StopScroll();

			Sequence sequence = CommonTransition.FadeZoomIn(GetCellWidgetList());
			sequence.AppendCallback(() => {
				StartScroll();
			}).Play();
		}

		#region Inner logic

		/// <summary>
		/// A count of zero or less shows the empty message, naming the gift type for the four
		/// listed types and using the generic message otherwise.
		/// </summary>
		private void ChangeContainerNoticeUI(int itemCount,GameEnum.GiftType type) {
			if(itemCount <= 0) {
				_nothingBaseGo.SetActive(true);
				string typeStr = null;
				switch(type) {
				case GameEnum.GiftType.ALL:				typeStr = Localize.Get("giftbox.no_item.type.all");	break;
				case GameEnum.GiftType.CARD:			typeStr = Localize.Get("giftbox.no_item.type.member");	break;
				case GameEnum.GiftType.ABILITY: 	typeStr = Localize.Get("giftbox.no_item.type.ability");	break;
				case GameEnum.GiftType.OTHER: 	typeStr = Localize.Get("giftbox.no_item.type.other");	break;
				}

				if(!string.IsNullOrEmpty(typeStr)) {
					_nothingUILabel.text = string.Format(Localize.Get("giftbox.no_item.message_type"), typeStr);
				} else {
					_nothingUILabel.text = Localize.Get("giftbox.no_item.message");
				}
			} else {
				_nothingBaseGo.SetActive(false);
			}
		}

		/// <summary>
		/// Flattens the cells in view into one list, skipping any that are not GiftListRealCell.
		/// </summary>
		private List<UIWidget> GetCellWidgetList() {
			List<UIWidget> widgetList = new List<UIWidget>();
			List<List<ListRealCellBase>> cellBase = _listDragArea.DragObject.GetRealCellsInView();
			foreach(List<ListRealCellBase> cells in cellBase) {
				foreach(ListRealCellBase cell in cells) {
					GiftListRealCell giftCell = cell as GiftListRealCell;
					if(giftCell != null) {
						widgetList.Add(giftCell.BaseWidget);
					}
				}
			}
			return widgetList;
		}

		#endregion
	}
}

/// <summary>
/// Row data for the list: the base Index is the gift's position on the page.
/// </summary>
public class GiftListVirtualCell : TalsaRa.ListVirtualCellBase {
	public Network.GiftSortInfo giftInfo = null;

	public GiftListVirtualCell(int i, Network.GiftSortInfo giftInfo) {
		Index = i;
		this.giftInfo = giftInfo;
	}
}

/*
 * Drives a paged gift box list: it holds the request settings of the page on screen, fetches that
 * page from the server in a coroutine, then rebuilds the list container, enables or greys out the
 * page arrows and refreshes the page labels. Initialize must run first, because it creates the
 * default settings and registers the button handlers only after the first fetch. Paging, sort and
 * order changes each replace _currentConnectSetting and rerun the same _UpdateContainer sequence.
 * Receiving opens a GiftReceiveWindow whose result can show a new item popup and then refreshes
 * the current or the first page. The display's busy flag blocks most buttons, and Refresh clears
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Home.Gacha;
using UnityEngine;

namespace Home.GiftBox {
	/// <summary>
	/// ギフトボックスを表示するウィンドウクラス
	/// </summary>
	[RequireComponent(typeof(NewItemGet))]
	[DisallowMultipleComponent,]
	public class GiftBoxWindow : MonoBehaviourExtend {
		/// <summary>
		/// Its busy flag gates the button clicks, and Start subscribes its SetBusy to
		/// onChangedBusy.
		/// </summary>
		[SerializeField]
		private GiftBoxDisplay _display;
		[SerializeField]
		private GiftUIController _UIController;
		[SerializeField]
		private GiftListContainer _giftListContainer;
		[SerializeField]
		private DalnomexButtonBase _leftPageArrowBtn;
		[SerializeField]
		private DalnomexButtonBase _rightPageArrowBtn;
		[SerializeField]
		private DalnomexButtonBase _pageSelectorBtn;
		[SerializeField]
		private DalnomexButtonBase _historyBtn;
		[SerializeField]
		private DalnomexButtonBase _pageReceiveBtn;
		[SerializeField]
		private DalnomexButtonBase _sortOderBtn;
		[SerializeField]
		private UILabel _currentPageCountLabel;
		[SerializeField]
		private UILabel _totalPageCountLabel;
		[SerializeField]
		private UILabel _pageReceiveLabel;
		/// <summary>
		/// Page size for offsets and page labels: page N starts at offset (N - 1) * 100, so page 3
		/// starts at 200.
		/// </summary>
		public static readonly int MAX_VIEW_LIST_COUNT = 100;

		/// <summary>
		/// Child windows are kept so AllCloseWindow can close them; each window's OnClose sets its
		/// field back to null.
		/// </summary>
		private NewItemGet _newItemPopup = null;
		private GiftReceiveWindow _giftReceiveWindow = null;
		private GiftSortOrderWindow _giftSortOrderWindow = null;
		private GiftHistoryWindow _giftHistoryWindow = null;
		/// <summary>
		/// Flipped by the sort order button and used whenever sort options are turned into new
		/// settings; set to DESC only when Initialize creates the first settings.
		/// </summary>
		private GameEnum.Order _giftOrder;
		/// <summary>
		/// Used only to choose which arrow CanTransitionNextGiftPage checks.
		/// </summary>
		private enum GiftArrowType {
			Left = -1,
			Right = +1,
		}

		/// <summary>
		/// Refresh raises this with false once a rebuild finishes.
		/// </summary>
		public event System.Action<bool> onChangedBusy = null;
		/// <summary>
		/// Passed as it is to every receive window this class opens.
		/// </summary>
		public System.Action OnReceiveGift = null;


		/// <summary>
		/// Request parameters of the page on screen; paging and sorting replace it with a new
		/// object, while OnRefreshToFirstPage changes its offset in place.
		/// </summary>
		private Network.GiftSortListConnectionSetting _currentConnectSetting;
		/// <summary>
		/// Last fetched page; null until the first fetch completes, and the paging and label
		/// methods read it directly, so they rely on a fetch having run.
		/// </summary>
		private Network.GiftSortListInfo _giftBoxListInfo;


		/// <summary>
		/// False before the first fetch and when the fetched page holds no gifts.
		/// </summary>
		public bool HasGiftList {
			get {
				if (_giftBoxListInfo != null && _giftBoxListInfo.GiftBoxListCount > 0) {
					return true;
				}
				return false;
			}
		}

		private bool _isBusy {
			get {
				return _display.busy;
			}
		}

		/// <summary>
		/// Routes busy changes raised by this window to the display.
		/// </summary>
		void Start() {
			_pageReceiveLabel.text = Localize.Get("giftbox.page_receive.button");
			_newItemPopup = GetComponent<NewItemGet>();
			this.onChangedBusy += _display.SetBusy;
		}

		/// <summary>
		/// Settings are kept across calls, so opening the box again returns to the last page,
		/// filters and order; open child windows are closed first.
		/// </summary>
		public IEnumerator Initialize() {
			AllCloseWindow();
			
			if(_currentConnectSetting == null) {
				_currentConnectSetting = new Network.GiftSortListConnectionSetting();
				_giftOrder = GameEnum.Order.DESC;
			}
				
			// Handlers are registered only after this completes, so the buttons do nothing while
			// the first page loads.
			yield return StartCoroutine(_UpdateContainer(_currentConnectSetting));
			InitializeContainer();
			RegisterButtonsHandler();
		}

		/// <summary>
		/// The fetch must finish first because the three updates all read _giftBoxListInfo; the
		/// page labels are set twice, since UpdateGiftBoxListContainer also updates them.
		/// </summary>
		private IEnumerator _UpdateContainer(Network.GiftSortListConnectionSetting setting) {
			yield return StartCoroutine(_FetchGiftBoxList(setting));
			UpdateGiftBoxListContainer();
			UpdateUIPagingArrowButton();
			UpdatePagingCountUI();
		}

		/// <summary>
		/// A null DTO logs an error and leaves the stored info unchanged; otherwise the info is
		/// rebuilt from the DTO.
		/// </summary>
		private IEnumerator _FetchGiftBoxList(Network.GiftSortListConnectionSetting setting) {
			Network.GiftSortListConnection connection = new Network.GiftSortListConnection(setting, dto => {
				if(dto == null) {
					Debug.LogError("_FetchGiftBoxList Fail!!");
					return false;
				}

				_giftBoxListInfo = new Network.GiftSortListInfo(dto);
				return true;
			}	);

			yield return connection;

			// On failure the info is rebuilt from an empty page, so the list built next does not
			// show the previous page's gifts.
			if(!connection.IsSuccess) {
				_giftBoxListInfo = new Network.GiftSortListInfo(new Dalnomex.Api.GiftSortListResponseDto { page = new Dalnomex.Api.GiftSortListPageResponseData() });
				Debug.LogError("_FetchGiftBoxList connection.IsSuccess == false");
			}
		}

		public void StopScroll() {
			_giftListContainer.StopScroll();
		}
		public void StartScroll() {
			_giftListContainer.StartScroll();
		}
		// MARK:Button Handlers

		private void RegisterButtonsHandler() {
			RegisterPageSelectorHandler();
			RegisterHistoryHandler();
			RegisterGiftPageReceiveHandler();
			RegisterGiftSortOrderHandler();
		}

		private void RegisterPageSelectorHandler() {
			_pageSelectorBtn.onClick = OnClickPageSelectorBtn;
		}

		private void RegisterHistoryHandler() {
			_historyBtn.onClick = OnClickHistory;
		}

		private void RegisterGiftPageReceiveHandler() {
			_pageReceiveBtn.onClick = OnClickPageReceive;
		}

		private void RegisterGiftSortOrderHandler() {
			_sortOderBtn.onClick = OnSortOrderBtn;
		}

		/// <summary>
		/// Colour, base colour, collider and click handler are switched together, so a disabled
		/// arrow looks inactive and also ignores taps.
		/// </summary>
		private void UpdateUIPagingArrowButton() 
		{
			// 左側の矢印ボタン
			if (CanTransitionNextGiftPage(GiftArrowType.Left)) {
				_leftPageArrowBtn.GetComponent<UISprite>().color = Color.white;
				_leftPageArrowBtn.BaseColor = Color.white;
				_leftPageArrowBtn.GetComponent<BoxCollider>().enabled = true;
				_leftPageArrowBtn.onClick = TransitionLeftGiftPage;
			} else {
				_leftPageArrowBtn.GetComponent<UISprite>().color = Color.gray;
				_leftPageArrowBtn.BaseColor = Color.gray;
				_leftPageArrowBtn.GetComponent<BoxCollider>().enabled = false;
				_leftPageArrowBtn.onClick = null;
			}

			// 右側の矢印ボタン
			if (CanTransitionNextGiftPage(GiftArrowType.Right)) {
				_rightPageArrowBtn.GetComponent<UISprite>().color = Color.white;
				_rightPageArrowBtn.BaseColor = Color.white;
				_rightPageArrowBtn.GetComponent<BoxCollider>().enabled = true;
				_rightPageArrowBtn.onClick = TransitionRightGiftPage;
			} else {
				_rightPageArrowBtn.GetComponent<UISprite>().color = Color.gray;
				_rightPageArrowBtn.BaseColor = Color.gray;
				_rightPageArrowBtn.GetComponent<BoxCollider>().enabled = false;
				_rightPageArrowBtn.onClick = null;
			}
		}

		/// <summary>
		/// Example: offset 250 goes to 150; Mathf.Max keeps an offset of 50 at 0. The limit,
		/// filters and order are copied into the new settings.
		/// </summary>
		private void TransitionLeftGiftPage() {
			if (CanTransitionNextGiftPage(GiftArrowType.Left)) {
				int limit = _currentConnectSetting.limit;
				int offset = Mathf.Max((_currentConnectSetting.offset - MAX_VIEW_LIST_COUNT), 0);
				GameEnum.GiftSortType giftSortType = _currentConnectSetting.giftSortType;
				GameEnum.GiftType giftType = _currentConnectSetting.giftType;
				List<int> cardRarities = _currentConnectSetting.cardRarities;
				string[] abilityRarities = _currentConnectSetting.abilityRarities;
				GameEnum.Order order = _currentConnectSetting.order;
				_currentConnectSetting = new Network.GiftSortListConnectionSetting(limit, offset, giftSortType, giftType, order, cardRarities, abilityRarities);
				StartCoroutine(_UpdateContainer(_currentConnectSetting));
			}
		}

		/// <summary>
		/// The offset advances by the number of gifts actually returned, not by the page size:
		/// offset 0 with 100 gifts returned gives 100.
		/// </summary>
		private void TransitionRightGiftPage() {
			if (CanTransitionNextGiftPage(GiftArrowType.Right)) {
				int limit = _currentConnectSetting.limit;
				int offset = _currentConnectSetting.offset + _giftBoxListInfo.GiftBoxListCount;
				GameEnum.GiftSortType giftSortType = _currentConnectSetting.giftSortType;
				GameEnum.GiftType giftType = _currentConnectSetting.giftType;
				List<int> cardRarities = _currentConnectSetting.cardRarities;
				string[] abilityRarities = _currentConnectSetting.abilityRarities;
				GameEnum.Order order = _currentConnectSetting.order;
				_currentConnectSetting = new Network.GiftSortListConnectionSetting(limit, offset, giftSortType, giftType, order, cardRarities, abilityRarities);
				StartCoroutine(_UpdateContainer(_currentConnectSetting));
			}
		}

		/// <summary>
		/// The index is a 1-based page number from the pager: page 3 gives offset 200, and 0 or
		/// less gives 0.
		/// </summary>
		private void TransitionIndexGiftPage(int index) {
			int limit = _currentConnectSetting.limit;
			int offset = Mathf.Max((index - 1) * MAX_VIEW_LIST_COUNT, 0);
			GameEnum.GiftSortType giftSortType = _currentConnectSetting.giftSortType;
			GameEnum.GiftType giftType = _currentConnectSetting.giftType;
			List<int> cardRarities = _currentConnectSetting.cardRarities;
			string[] abilityRarities = _currentConnectSetting.abilityRarities;
			GameEnum.Order order = _currentConnectSetting.order;
			_currentConnectSetting = new Network.GiftSortListConnectionSetting(limit, offset, giftSortType, giftType, order, cardRarities, abilityRarities);
			StartCoroutine(_UpdateContainer(_currentConnectSetting));
		}


		private void OnClickPageSelectorBtn() {
			if (_isBusy) {
				return;
			}

			// Page count uses the page size, as the total label and the page offsets do. Example:
			// total 250 gives 3 pages.
			int maxPageCount = Mathf.CeilToInt((float)_giftBoxListInfo.GiftListInfoPage.total / (float)MAX_VIEW_LIST_COUNT);
			// The pager is opened under the root object, and scrolling stops while it is shown.
			OpenPagerWindow(transform.root.gameObject, maxPageCount);
			StopScroll();
		}
		/// <summary>
		/// Collects the IDs of all gifts on the current page for one bulk receive.
		/// </summary>
		private void OnClickPageReceive() {
			if (_isBusy) {
				return;
			}

			List<string> giftIds = new List<string>();
			foreach(Network.GiftSortInfo v in _giftBoxListInfo.GiftInfoList) {
				giftIds.Add(v.giftId);
			}

			ShowGiftReceiveWindow(giftIds);
		}

		private GiftReceiveWindow CreateGiftReceiveWindow() {
			return GiftReceiveWindow.Create(this.gameObject);
		}

		/// <summary>
		/// On SUCCESS the receive window reopens, after the new item popup when new characters or
		/// dresses came; any other result refreshes the list.
		/// </summary>
		private void ShowGiftReceiveWindow(List<string> giftIds) {
			_giftReceiveWindow = CreateGiftReceiveWindow();
			_giftReceiveWindow.OnClose = delegate {
				_giftReceiveWindow = null;
			};
			GiftReceiveWindow.GiftReceiveParams giftReceiveParams = new GiftReceiveWindow.GiftReceiveParams(giftIds, 
				(GiftReceiveResultParams resultParam) => {
					if(resultParam.ReceiveResult == GiftReceiveWindow.ReceiveResult.SUCCESS) {
						if(resultParam.NewCharacters.Count > 0 || resultParam.NewDresses.Count > 0) {
							_newItemPopup.OpenWindow(this.gameObject, 
								new List<string>(resultParam.NewCharacters),
								new List<Network.NewDressInfo>(resultParam.NewDresses),
								delegate { _giftReceiveWindow.Open(); });
						}
						else {
							_giftReceiveWindow.Open();
						}
					}
					else {
						OnRefresh();
					}
				});

			_giftReceiveWindow.Initialize(giftReceiveParams);

			// When the request covers every gift on the page, the page would be left empty, so the
			// refresh goes back to offset 0; for example, 100 IDs on a 100-gift page, or one gift
			// received from a one-gift page.
			var refreshHandler = new System.Action(OnRefresh);
			if(giftIds.Count == _giftBoxListInfo.GiftBoxListCount) {
				refreshHandler = new System.Action(OnRefreshToFirstPage);
			}
			_giftReceiveWindow.RegisterRefreshListener(refreshHandler);

			_giftReceiveWindow.RegisterOnReceiveGiftListener(OnReceiveGift);
			// Scrolling stays off while the receive window is up; Refresh turns it back on.
			StopScroll();
		}

		private void OnClickHistory() {
			if (_isBusy) {
				return;
			}
			Debug.Log("OnClickHistory");
			ShowGiftHistoryWindow();
		}

		private void ShowGiftHistoryWindow() {
			// The callback passed here restarts scrolling; scrolling stops as soon as the window
			// is created.
			_giftHistoryWindow = GiftHistoryWindow.Create(this.gameObject, () => { StartScroll(); });
			_giftHistoryWindow.OnClose = delegate {
				_giftHistoryWindow = null;
			};
			StopScroll();
		}

		/// <summary>
		/// Changes the current settings in place, so later paging also starts from the first page.
		/// </summary>
		void OnRefreshToFirstPage() {
			_currentConnectSetting.offset = 0;
			OnRefresh();
		}

		void OnRefresh() {
			StartCoroutine(Refresh());
		}

		/// <summary>
		/// After the rebuild, scrolling resumes and the busy flag raised by a cell's receive tap is
		/// cleared.
		/// </summary>
		IEnumerator Refresh() {
			yield return StartCoroutine(_UpdateContainer(_currentConnectSetting));
			StartScroll();
			this.onChangedBusy.InvokeSafe(false);
		}

		/// <summary>
		/// Receive request for a single gift, forwarded from a list cell.
		/// </summary>
		private void OnClickReceive(string giftId) {
			List<string> giftIds = new List<string>() { giftId };
			ShowGiftReceiveWindow(giftIds);
		}

		private void InitializeContainer() {
			_giftListContainer.RegisterOnReceiveHandler(OnClickReceive);
		}

		private void OpenPagerWindow(GameObject parent, int maxPageCount) {
			var pagerWindow = PagerWindow.OpenWindow (parent, maxPageCount);
			pagerWindow.OnSelectedPage = TransitionIndexGiftPage;
			pagerWindow.Open ();
		}

		/// <summary>
		/// The top bar is given the sort type and the sort button callback; the container is then
		/// filled, cleared, rebuilt and faded in, and the gift type picks its empty-list text.
		/// </summary>
		private void UpdateGiftBoxListContainer() {
			GameEnum.GiftSortType sortType = _currentConnectSetting.giftSortType;
			_UIController.UpdateTopBar(_giftBoxListInfo, sortType, OnClickGiftSortType);

			_giftListContainer.UpdateGiftListInfo(_giftBoxListInfo.GiftInfoList);
			_giftListContainer.ResetContainer();
			_giftListContainer.BuildView(_currentConnectSetting.giftType);
			_giftListContainer.AppearListAnimation();
			UpdatePagingCountUI();
		}

		private void UpdatePagingCountUI() {
			// Example: offset 200 shows page 3, and a total of 250 shows 3 pages; a total of 0
			// shows 0 pages.
			_currentPageCountLabel.text = ((_giftBoxListInfo.GiftListInfoPage.offset / MAX_VIEW_LIST_COUNT) + 1).ToString();
			_totalPageCountLabel.text = Mathf.CeilToInt((float)_giftBoxListInfo.GiftListInfoPage.total / (float)MAX_VIEW_LIST_COUNT).ToString();
		}

		/// <summary>
		/// Left needs an offset of at least one page size: 100 allows it, 50 does not. Right needs
		/// gifts after this page: offset 100 plus 100 shown against a total of 250 allows it.
		/// </summary>
		private bool CanTransitionNextGiftPage(GiftArrowType arrowType) {
			if (arrowType == GiftArrowType.Left) { 	// 左側の矢印ボタン
				return (_giftBoxListInfo.GiftListInfoPage.offset - MAX_VIEW_LIST_COUNT) >= 0;
			} else { 												// 右側の矢印ボタン
				return (_giftBoxListInfo.GiftListInfoPage.offset + _giftBoxListInfo.GiftBoxListCount) < _giftBoxListInfo.GiftListInfoPage.total;	
			}
		}

		private void OnClickGiftSortType() {
			_giftSortOrderWindow = GiftSortOrderWindow.Create(this.gameObject);
			_giftSortOrderWindow.RegiserOnSortOptionListener(OnSortOption);
			_giftSortOrderWindow.OnClose = delegate {
				_giftSortOrderWindow = null;
			};
			_giftSortOrderWindow.Open();
			StopScroll();
		}
		 
		/// <summary>
		/// The new settings start at offset 0, so any sort change returns to the first page.
		/// </summary>
		private void OnSortOption(GiftSortOption option) {
			Debug.Log("OnFinished SortOption");
			StartScroll();
			_currentConnectSetting = _ConvertGiftSortOptionSetting(option);
			StartCoroutine(_UpdateContainer(_currentConnectSetting));
		}

		/// <summary>
		/// A null option gives null. The limit is kept from the current settings, and the order
		/// comes from _giftOrder rather than from the option.
		/// </summary>
		private Network.GiftSortListConnectionSetting _ConvertGiftSortOptionSetting(GiftSortOption option) {
			if(option == null) {
				return null;
			}

			int limit = _currentConnectSetting.limit;
			int offset = 0;   // 0ページ目
			List<int> cardRarities = option.ConvertCardRaritiesToList();
			string[] abilityRarities = option.ConvertAbilityRaritiesToList();
			return new Network.GiftSortListConnectionSetting(limit, offset, option.giftSortType, option.giftType, _giftOrder, cardRarities, abilityRarities);
		}

		/// <summary>
		/// Flips the order, rebuilds the settings at offset 0 from the current sort option, and
		/// updates both top bar buttons before the fetch starts.
		/// </summary>
		private void OnSortOrderBtn() {
			_giftOrder = (_giftOrder == GameEnum.Order.ASC) ? GameEnum.Order.DESC : GameEnum.Order.ASC;

			_currentConnectSetting = _ConvertGiftSortOptionSetting(GiftSortOrderContents.GetGiftSortOption());
			_UIController._ChangeGiftSortTypeButtonUI(_currentConnectSetting.giftSortType);
			_UIController.ChangeGiftOderButtonUI(_giftOrder);
			
			StartCoroutine(_UpdateContainer(_currentConnectSetting));
		}

		/// <summary>
		/// 中央のボタンと右のボタン(履歴ボタン)の位置を調整するメソッド
		/// </summary>
		public void AdjustCenterAndRightButtonPosition(Vector2 centerPosition, Vector2 rightPosition) {
			_pageReceiveBtn.transform.position = centerPosition;
			_historyBtn.transform.position = rightPosition;
		}

		/// <summary>
		/// 開かれたウィンドウを全部閉める
		/// </summary>
		public void AllCloseWindow() {
			if(_giftSortOrderWindow != null) {
				_giftSortOrderWindow.Close();
				_giftSortOrderWindow = null;
			}

			if(_giftReceiveWindow != null) {
				_giftReceiveWindow.Close();
				_giftReceiveWindow = null;
			}

			if(_giftHistoryWindow != null) {
				_giftHistoryWindow.Close();
				_giftHistoryWindow = null;
			}
		}
	}
}

/*
 * Builds the point exchange screen each time it is enabled. The exchange type comes from the
 * display parameter, then the master exchange of that type is picked and the server's current item
 * lists are fetched into dictionaries keyed by exchange id. From these the screen builds item
 * cells, an ExchangeParameter and the point balance. The order matters: _GetDisplayParam must run
 * before SetUpCoroutine because the master lookup filters on _exchangeType.
 * OnExchangeSuccessAction reuses the _param built during enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TalsaRa;
using Dalnomex.Api;
using Network;

namespace Home {

	/// <summary>
	/// Point exchange screen. It picks the last master exchange of the current type and shows its
	/// item list with the user's point balance.
	/// </summary>
	public class ExchangeDisplay : Home.ExchangeItemDisplayBase {

#region exchangeのexchangeId
		private Dictionary<string, Network.ExchangeInfo> _eventInfoDic;
#endregion

#region exchangeIdをkeyに持つ
		/// <summary>
		/// Rebuilt from scratch on every setup. Entries are later overwritten in place by
		/// OnExchangeSuccessAction.
		/// </summary>
		private Dictionary<string, List<Network.ExchangeListInfo>> _itemListInfoDic;
#endregion

		[SerializeField] private ExchangeView _exchangeView;

		private Network.ExchangeInfo _currentExchangeInfo;

		public override void OnStart() {
			RegisterScene(HomeSceneManager.DisplayState.EXCHANGE);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine () {
			_exchangeView.SetPointButtonAction (OnPointGetButton);
			_GetDisplayParam ();
			// Waits for the server fetch, whose callback fills _itemListInfoDic and
			// _hasLimitItemList before they are read below.
			yield return StartCoroutine (SetUpCoroutine());

			// _currentExchangeInfo is null when no master exchange matches the type.
			if (_itemListInfoDic != null) {
				List<ListVirtualCellBase> currentList = null;
				// If the server sent no list for the chosen exchange, currentList stays null and
				// SetView receives null cells.
				if (_currentExchangeInfo != null && _itemListInfoDic.ContainsKey(_currentExchangeInfo.exchangeId)) {
					SetItemsDic (_currentExchangeInfo.exchangeItems);
					_exchangeView.CurrentItemView.SetOnExchangeSuccessAction (OnExchangeSuccessAction);
					// hasLimitItem is passed as false here. The limited state reaches the view
					// only through SetView's last argument, taken from _hasLimitItemList.
					_param = new ExchangeParameter (_currentExchangeInfo, _itemListInfoDic [_currentExchangeInfo.exchangeId], _exchangeType, false);
					currentList = GetItemVirtualCells ();
				}
				int userPoint = 0;
				// LUNA reads the user's luna balance. SELL_POINT reads the stock of the first
				// material of the first list. Any other type shows 0.
				switch (_exchangeType) {
				case GameEnum.ExchangeType.LUNA:
					userPoint = DalnomexDataManager.GetUser ().luna;
					break;
				case GameEnum.ExchangeType.SELL_POINT:
					if (currentList != null) {
						// Reads index 0 of both lists, so an empty item list or an empty materials
						// list would throw here.
						userPoint = _param.ExchangeListInfo [0].materials [0].stock;
					}
					break;
				}
				// Waits one frame before drawing the view.
				yield return 0;
				_exchangeView.SetView (
					currentList, 
					userPoint, 
					_exchangeType, _currentExchangeInfo != null && _hasLimitItemList.Contains(_currentExchangeInfo.exchangeId));
			}
			// Runs on every enable, after SetView when it was called and also when
			// _itemListInfoDic is null.
			_exchangeView.ResetView (_exchangeType);
			DalnomexAndroidBackKey.CreateKeyBindObjectHome(
				gameObject, manager, 90);
		}

		protected override void OnHomeDisableComplete () {
			_exchangeView.ResetView (_exchangeType);
		}

		public override void SetEnableInputAction (bool enable) {
			// Views without a drag area ignore the input toggle.
			if (_exchangeView.listDragArea == null) {
				return;
			}
			_exchangeView.listDragArea.ScrollEnable = enable;
		}

		void OnPointGetButton() {
			// The return parameter is an ExchangeDisplayParameter, the type _GetDisplayParam
			// reads, carrying the current exchange type.
			ExchangeDisplayParameter event_param = new ExchangeDisplayParameter ();
			event_param.exchangeType = _exchangeType;
			Card.ToSellCardParameter param = new Card.ToSellCardParameter ();
			param.returnParam = event_param;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.CARD_SELL, param, null, false);
		}

		private List<ListVirtualCellBase> GetEventVirtualCells() {
			var cells = new List<ListVirtualCellBase> ();
			int index = 0;
			// Only exchanges that have a fetched item list get a cell, and index counts added
			// cells only. With three exchanges where the middle one has no list, the indices are 0
			// and 1.
			foreach(Network.ExchangeInfo eventInfo in _eventInfoDic.Values) {
				List<Network.ExchangeListInfo> iteminfo = null;
				_itemListInfoDic.TryGetValue (eventInfo.exchangeId, out iteminfo);
				if (iteminfo != null) {
					cells.Add (new ExchangeEventListVirtualCell (index, eventInfo, iteminfo));
					index++;
				}
			}

			return cells;
		}

		private void _GetDisplayParam() {
			// Defaults to LUNA when no ExchangeDisplayParameter is passed.
			_exchangeType = GameEnum.ExchangeType.LUNA;
			ExchangeDisplayParameter param = Parameter.parameter as ExchangeDisplayParameter;
			if (param != null) {
				_exchangeType = param.exchangeType;
			}
		}

		private void SetExchangeInfo() {
			_eventInfoDic = new Dictionary<string, Network.ExchangeInfo> ();
			_currentExchangeInfo = null;
			// Example: if the list holds A(LUNA), B(SELL_POINT), C(LUNA) and the type is LUNA, the
			// loop ends with C. If no entry matches, the value stays null.
			List<Network.ExchangeInfo> eventInfoList = DalnomexDataManager.GetMaster ().GetExchangeInfoList ();
			// When several exchanges share the type, the last one in list order is kept.
			// _eventInfoDic is left empty here.
			foreach (Network.ExchangeInfo info in eventInfoList) {
				if (info.detail.exchangeType == _exchangeType) {
					_currentExchangeInfo = info;
				}
			}
		}

		private IEnumerator SetUpCoroutine() {

			SetExchangeInfo();

			// ショップアイテムの情報を取ってくる
			_itemListInfoDic = new Dictionary<string, List<Network.ExchangeListInfo>> ();
			_hasLimitItemList = new List<string>();
			var connection = new ExchangeGetCurrentItemListConnection (
				(ExchangeGetCurrentItemListResponseDto dto) => {
#region dto 作成
				// Returns false for a null response. It returns true once every event list has
				// been stored.
				if (dto == null) {
					return false;
				}
				if (dto.event_list != null) {
					foreach (ExchangeGetCurrentItemListEventListResponseData info in dto.event_list) {
						var exchangeListInfo = new List<Network.ExchangeListInfo> ();
						foreach (ExchangeGetCurrentItemListEventListListResponseData item in info.list) {
							exchangeListInfo.Add (new Network.ExchangeListInfo (item));

							// An exchange counts as limited when any of its items has a daily or
							// monthly stock of 0 or more. For example, daily -1 with monthly 5 is
							// limited, while -1 for both is not. The Contains check keeps each id
							// in the list once.
							if(item.daily_stock >= 0 || item.monthly_stock >= 0) {
								if(!_hasLimitItemList.Contains(info.exchange_id)) {
									_hasLimitItemList.Add(info.exchange_id);
								}
							}
						}
						// Dictionary.Add throws if the server sends the same exchange_id twice.
						_itemListInfoDic.Add (info.exchange_id, exchangeListInfo);
					}
				}
				return true;
#endregion
			});
			yield return connection;
		}
		/// <summary>
		/// Replaces the cached list with the post-exchange list from the server, then redraws the
		/// cells and the point balance the same way the enable step does.
		/// </summary>
		protected override void OnExchangeSuccessAction(List<Network.ExchangeListInfo> list) {
			// The indexer replaces the existing entry without throwing, unlike the Add used during
			// setup. _param must already have been built by the enable coroutine.
			_itemListInfoDic [_param.ExchangeInfo.exchangeId] = list;
			_param.ExchangeListInfo = list;
			_exchangeView.CurrentItemView.SetView (GetItemVirtualCells ());
			switch (_exchangeType) {
			case GameEnum.ExchangeType.LUNA:
				_exchangeView.SetPoint(DalnomexDataManager.GetUser ().luna, _exchangeType);
				break;
			case GameEnum.ExchangeType.SELL_POINT:
				// Takes the first material of the first item, as the enable step does, so it has
				// the same non-empty requirement.
				_exchangeView.SetPoint (_param.ExchangeListInfo[0].materials[0].stock, _exchangeType);
				break;
			}
		}
	}

	/// <summary>
	/// Carries the chosen exchange, its item list, the type and the limit flag to the item view.
	/// The constructor leaves ReturnParam null.
	/// </summary>
	public class ExchangeParameter: IDisplayChangeParameter {
		public ExchangeParameter(Network.ExchangeInfo exchangeInfo, List<Network.ExchangeListInfo> exchangeList, GameEnum.ExchangeType exchangeType, bool hasLimitItem = false) {
			this.ExchangeInfo = exchangeInfo;
			this.ExchangeListInfo = exchangeList;
			this.exchangeType = exchangeType;
			this.hasLimitItem = hasLimitItem;
		}
		public Network.ExchangeInfo ExchangeInfo {get; set;}
		public List<Network.ExchangeListInfo> ExchangeListInfo {get; set;}
		public IDisplayChangeParameter ReturnParam {get;set;}
		public GameEnum.ExchangeType exchangeType {get;set;}
		public bool hasLimitItem {get;set;}
	}

}

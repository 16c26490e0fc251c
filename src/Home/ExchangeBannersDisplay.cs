/*
 * Shows the list of exchange banners for one exchange type. On enable it takes the type from the
 * display parameter, fetches current exchange lists from the server, and filters them against
 * master data into virtual cells for ExchangeEventView. A click on a cell goes to SelectEvent,
 * which opens the EXCHANGE_ITEM display. During the fetch, _hasLimitItemList collects the ids of
 * exchanges with daily or monthly stock limits so the item screen can be told about them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TalsaRa;
using Network;
using Dalnomex.Api;

namespace Home {

	public class ExchangeBannersDisplay : Home.ExchangeItemDisplayBase {
		
		[SerializeField] private ExchangeEventView _exchangeEventView;

		private List<ExchangeBannerListInfo> _itemListInfos;

		public override void OnStart() {
			RegisterScene(HomeSceneManager.DisplayState.EXCHANGE_BANNERS);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine() {
			// The type must be set first because filtering in GetEventVirtualCells reads it; the
			// click action is also set before the view receives cells.
			_exchangeType = _GetDisplayParam();
			yield return StartCoroutine (SetUpCoroutine ());
			// コールバックを生成する
			SetCellClickAction (SelectEvent);
			yield return 0;
			_exchangeEventView.SetView (GetEventVirtualCells ());
			_exchangeEventView.SetActive (true);
			DalnomexAndroidBackKey.CreateKeyBindObjectHome (
				gameObject, manager, 90);
		}

		protected override void OnHomeDisableComplete() {
			_exchangeEventView.DestroyAllImage ();
		}

		public override void SetEnableInputAction (bool enable) {
			// Until the view has a drag area, input toggling is ignored.
			if (_exchangeEventView.listDragArea == null) {
				return;
			}
			_exchangeEventView.listDragArea.ScrollEnable = enable;
		}

		private List<ListVirtualCellBase> GetEventVirtualCells() {
			var cells = new List<ListVirtualCellBase> ();
			// Only kept cells advance index, so cell indices stay contiguous.
			int index = 0;
			foreach (ExchangeBannerListInfo info in _itemListInfos) {
				var eventInfo = DalnomexDataManager.GetMaster ().GetExchangeInfo (info.exchangeId);
				if (eventInfo == null) {
					continue;
				}
				// 表示中の交換種別以外はこのリストには出さないように分岐
				if (eventInfo.detail.exchangeType != _exchangeType) {
					continue;
				}
				// 所持数が0で非表示設定のアイテム交換は一覧に入れない
				if (_exchangeType == GameEnum.ExchangeType.ITEM && info.exchangeList [0].materials[0].stock == 0 && eventInfo.detail.isHidden) {
					continue;
				}
				cells.Add (new ExchangeEventListVirtualCell (index, eventInfo, info.exchangeList));
				index++;
			}

			return cells;
		}

		/// <summary>
		/// Falls back to EVENT when no parameter exists or it is another type.
		/// </summary>
		private GameEnum.ExchangeType _GetDisplayParam() {
			ExchangeDisplayParameter param = Parameter.parameter as ExchangeDisplayParameter;
			if (param != null) {
				return param.exchangeType;
			}
			return GameEnum.ExchangeType.EVENT;
		}

		public void SelectEvent(ExchangeEventListVirtualCell cell) {
			// The return parameter carries the current type so that coming back reopens the same
			// list.
			var param = new ExchangeParameter (cell.EventExchangeInfo, cell.EventExchangeListInfo, _exchangeType, _hasLimitItemList.Contains(cell.exchangeId));
			ExchangeDisplayParameter returnParam = new ExchangeDisplayParameter ();
			returnParam.exchangeType = _exchangeType;
			param.ReturnParam = returnParam;
			manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.EXCHANGE_ITEM, param, null, false);
		}

		public void SetCellClickAction(Action<ExchangeEventListVirtualCell> action) {
			_exchangeEventView.OnClick = action;
		}

		private IEnumerator SetUpCoroutine() {
			// Both lists are recreated on each setup so a second visit does not duplicate entries.
			_itemListInfos = new List<ExchangeBannerListInfo> ();
			_hasLimitItemList = new List<string>();
			var connection = new ExchangeGetCurrentItemListConnection (
				(ExchangeGetCurrentItemListResponseDto dto) => {
#region dto 作成
				// A null dto reports failure; a missing event_list still succeeds with an empty
				// list.
				if (dto == null) {
					return false;
				}
				if (dto.event_list != null) {
					foreach (ExchangeGetCurrentItemListEventListResponseData info in dto.event_list) {
						var exchangeListInfo = new List<Network.ExchangeListInfo> ();
						foreach (ExchangeGetCurrentItemListEventListListResponseData item in info.list) {
							exchangeListInfo.Add (new Network.ExchangeListInfo (item));

							// A non-negative daily or monthly stock marks the exchange as limited;
							// for example, daily -1 with monthly 5 counts. Each id is recorded
							// once.
							if(item.daily_stock >= 0 || item.monthly_stock >= 0) {
								if(!_hasLimitItemList.Contains(info.exchange_id)) {
									_hasLimitItemList.Add(info.exchange_id);
								}
							}
						}
						_itemListInfos.Add(new ExchangeBannerListInfo (info.exchange_id, exchangeListInfo));
					}
				}
				return true;
#endregion
			});
			yield return connection;
		}

	}

	/// <summary>
	/// Pairs an exchange id with its server-side list entries.
	/// </summary>
	public class ExchangeBannerListInfo {
		public ExchangeBannerListInfo(string exchangeId, List<ExchangeListInfo> exchangeList) {
			this.exchangeId = exchangeId;
			this.exchangeList = exchangeList;
		}
		public string exchangeId {get;set;}
		public List<ExchangeListInfo> exchangeList {get;set;}
	}

}

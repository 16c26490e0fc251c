/*
 * One row in the gift list: when the list hands it a GiftListVirtualCell, it shows that gift's
 * reward thumbnail, name and quantity, description and expiry, plus a receive button that is
 * enabled or greyed with a reason. A tap passes the gift ID to the handler registered by the
 * container and then raises busy, which Start connects to the parent GiftBoxDisplay, so busy-gated
 * taps are ignored until the box window clears it.
 */
using TalsaRa.InvokeExtension;
using Dalnomex.Api;
using UnityEngine;

namespace Home.GiftBox {
	// ギフト一覧モジュールの実体クラス
	public class GiftListRealCell : GiftListRealCellBase {
		private Network.GiftSortInfo _giftInfo;

		[SerializeField]
		private DalnomexButtonBase _receiveBtn;
		[SerializeField]
		private UIWidget _thumbWiget;
		[SerializeField]
		private UISprite _itemNotReceivableReasonImg;
		[SerializeField]
		private UILabel _itemNotReceiveReasonTxt;
		[SerializeField]
		private UISprite _receiveBtnImg;
		[SerializeField]
		private UILabel _receiveBtnTxt;
		[SerializeField]
		private UILabel _itemNameTxt;
		[SerializeField]
		private UILabel _itemDetailTxt;
		[SerializeField]
		private UILabel _itemReceiveExpireDayTxt;
		[SerializeField]
		private UIWidget _baseWidget;

		private GiftBoxDisplay __display;
		private DalnomexThumbnailController thumbController;
		private System.Action<string> _onClickReceiveHandler;

		public UIWidget BaseWidget {
			get { return _baseWidget; }
		}
		
		/// <summary>
		/// Looks up the parent display on first use and keeps it once found.
		/// </summary>
		private GiftBoxDisplay _display {
			get {
				if(__display == null) {
					__display = GetComponentInParent<GiftBoxDisplay>();
				}
				return __display;
			}
		}

		/// <summary>
		/// False when no parent display is found.
		/// </summary>
		private bool _isBusy {
			get {
				return _display != null && _display.busy;
			}
		}

		public event System.Action<bool> onChangedBusy = null;
		/// <summary>
		/// Prefix for the localization key of a not-receivable reason; the gift's errCode is
		/// appended to it.
		/// </summary>
		private readonly string PREFIX_ERROR_CODE = "giftbox.error.";

		void Awake () {
			// The thumbnail controller is set up once per cell in Awake; every later BuildView
			// call reuses it.
			thumbController = DalnomexThumbnailController.Create (_thumbWiget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
			thumbController.ActiveBackground (true);
			thumbController.SetDepthWithRoot (3);
			thumbController.ActiveDetailWindow (true);
		}

		void Start() {
			this.onChangedBusy += _display.SetBusy;
		}

		/// <summary>
		/// The cell data must be a GiftListVirtualCell; the row then shows that gift.
		/// </summary>
		protected override void UpdateCellView (TalsaRa.ListVirtualCellBase newCellData) {
			GiftListVirtualCell viewPropaties = newCellData as GiftListVirtualCell;
			_giftInfo = viewPropaties.giftInfo;

			BuildView();
		}

		private void BuildView() {
			// With no gift set, the row keeps whatever it showed before.
			if(_giftInfo == null) {
				return;
			}

			thumbController.UpdateReward(_giftInfo.rewards);
			thumbController.UpdateRewardExpand(_giftInfo.rewards);

			if(_giftInfo.isReceivable) {
				_itemNotReceivableReasonImg.gameObject.SetActive(false);
				_itemNotReceiveReasonTxt.text = string.Empty;
				_receiveBtnImg.color = Color.white;
				_receiveBtnTxt.color = Color.white;
				_receiveBtn.Enabled();
			
			} else {
				_itemNotReceivableReasonImg.gameObject.SetActive(true);
				_itemNotReceiveReasonTxt.text = Localize.Get(PREFIX_ERROR_CODE + _giftInfo.errCode);
				_receiveBtnImg.color = Color.gray;
				_receiveBtnTxt.color = Color.gray;
				_receiveBtn.Disable();
			}
			
			// Name and quantity come from the first normal reward only.
			string rewardName = Network.RewardHelper.FindRewardNameByFirst(_giftInfo.rewards.normal);
			int rewardQuantity = Network.RewardHelper.FindRewardQuantityByFirst(_giftInfo.rewards.normal);
			_itemNameTxt.text = Localize.Get("giftbox.item_name_format", rewardName, Utility.ConvertItemMaxQuantityText(rewardQuantity));
			_itemDetailTxt.text = _giftInfo.description;
			
			// A missing time or an end of 0 shows the indefinite expiry text.
			if(_giftInfo.time != null && _giftInfo.time.end != 0UL) {
				_itemReceiveExpireDayTxt.text = ConvertItemReceiveExpireDayToString(_giftInfo.time.end);
			} else {
				_itemReceiveExpireDayTxt.text = Localize.Get("giftbox.indefinite_time");
			}
		}

		public void RegisterOnClickReceiveHandler(System.Action<string> onClickReceiveHandler) {
			_onClickReceiveHandler = onClickReceiveHandler;
			// The gift ID is read at tap time, so it is the gift the row shows now; busy is raised
			// only after the handler has run.
			_receiveBtn.onClick = delegate {
				if(_onClickReceiveHandler != null && !_isBusy) {
					_onClickReceiveHandler(_giftInfo.giftId);
					this.onChangedBusy.InvokeSafe(true);
				}
			};
		}
	}
}

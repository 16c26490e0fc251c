/*
 * List cells for the exchange banner list. The virtual cell holds one exchange's master info and
 * list entries, plus de-duplicated material ids, stocks and kinds. The real cell is a reusable
 * view: UpdateCellView binds it to a virtual cell, loads the banner image, shows the end time or
 * no-limit text, and fills the material slots. A click plays the OK sound and passes the bound
 * virtual cell to the callback given in Initialize.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace Home {
	public class ExchangeEventListRealCell : TalsaRa.ListRealCellBase {

		/// <summary>
		/// SetUpView picks the default position when the exchange has an end time and the no-limit
		/// one otherwise.
		/// </summary>
		private readonly Vector3 TITLE_LABEL_DEFAULT_POSITION = new Vector3(-71.9f, -23f);
		private readonly Vector3 TITLE_LABEL_NOLIMIT_POSITION = new Vector3(-15f, -23f);
		
		private const int BANNER_TEXTURE_WIDTH = 564;
		private const int BANNER_TEXTURE_HEIGHT = 120;

		[SerializeField] private ExchangeMaterialObject[] _possesssItems;
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private UILabel _limitLabel;
		[SerializeField] private UITexture _bgTexture;
		[SerializeField] private UIWidget _baseWidget;

		private ExchangeEventListVirtualCell _virtual;
		private Action<ExchangeEventListVirtualCell> _callback;
		private Texture2D _tex;

		public UIWidget BaseWidget {
			get { return _baseWidget; }
		}

		public void Awake() {
			ClickAction = _ClickAction;
			LongPressAction = _LongPressAction;
		}

		/// <summary>
		/// Only the clone gets the callback; the passed prefab is left unchanged.
		/// </summary>
		public static ExchangeEventListRealCell Initialize(ExchangeEventListRealCell obj, Action<ExchangeEventListVirtualCell> callback) {

			var result = GameObject.Instantiate (obj);
			result._callback = callback;
			return result;
		}

		private void _ClickAction(ListRealCellBase cell) {
			// Without a callback, a click plays no sound and does nothing.
			if (_callback != null) {
				SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				_callback (_virtual);
			}
		}

		private void _LongPressAction(ListRealCellBase cell) {
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData) {
			_virtual = newCellData as ExchangeEventListVirtualCell;
			SetUpView ();
		}

		private void SetUpView () {
			string endPoint = GameDefine.GetStatPath("/" + _virtual.EventExchangeInfo.background);
			if (!string.IsNullOrEmpty(endPoint))
			{
				// The cell may be rebound while the image loads, so the texture is applied only if
				// the cell still shows the data it requested.
				var requested = _virtual;
				_dragArea.StartCoroutine(
					DalnomexBannerUtility.LoadImage(endPoint, (texture, success) => {
						if (requested == _virtual) {
							_UpdateBannerTexture(texture, success);
						}
					}));
			}
			else
			{
				_bgTexture.enabled = false;
			}
			// An end time of 0 or less means no limit; otherwise it is shown in JST with a
			// localized format.
			if(_virtual.EventExchangeInfo.detail.term.end > 0) {
				DateTime dt = TimeUtility.ConvertUnixToJST (_virtual.EventExchangeInfo.detail.term.end);
				_limitLabel.text = dt.ToString (Localize.Get ("exchange.time.format"));
				_titleLabel.transform.localPosition = TITLE_LABEL_DEFAULT_POSITION;
			}
			else {
				_limitLabel.text = Localize.Get ("exchange.no_limit");
				_titleLabel.transform.localPosition = TITLE_LABEL_NOLIMIT_POSITION;
			}
			// For example, 2 materials and 4 slots leave slots 2 and 3 hidden. A true flag looks
			// the id up as a material and false as an item, and both read stock from
			// materialStockDic.
			for (int i = 0; i < _possesssItems.Length; i++) {
				if (i < _virtual.materialIds.Count) {
					_possesssItems [i].SetActive (true);
					if (_virtual.materialItemFlgs [i]) {
						_possesssItems [i].Setup (DalnomexDataManager.GetMaster ().GetMaterialInfo (_virtual.materialIds [i]), _virtual.materialStockDic [_virtual.materialIds [i]], -1);
					} else {
						_possesssItems [i].Setup (DalnomexDataManager.GetMaster ().GetItemInfo (_virtual.materialIds [i]), _virtual.materialStockDic [_virtual.materialIds [i]], -1);
					}
				} else {
					_possesssItems [i].SetActive (false);
				}
			}
		}

		private void _UpdateBannerTexture(Texture2D texture, bool success) {
			// The previous texture is destroyed before the new one replaces it.
			if (_tex != null) {
				DestroyImage();
			}
			_tex = texture;
			_bgTexture.mainTexture = _tex;
			_bgTexture.enabled = true;
		}
		
		public void DestroyImage() {
			GameObject.Destroy (_tex);
		}
	}

	public class ExchangeEventListVirtualCell : ListVirtualCellBase {

		/// <summary>
		/// These three collections run in parallel by index and are filled by CalcMaterialStock.
		/// </summary>
		public List<string> materialIds;
		public Dictionary<string, int> materialStockDic;
		public List<bool> materialItemFlgs;

		public Network.ExchangeInfo EventExchangeInfo {get; private set;}
		public List<Network.ExchangeListInfo> EventExchangeListInfo {get; private set;}

		public string exchangeId {
			get {
				return EventExchangeInfo.exchangeId;
			}
		}

		public ExchangeEventListVirtualCell(int index, Network.ExchangeInfo exchangeInfo, List<Network.ExchangeListInfo> listInfo) {
			Index = index;
			EventExchangeInfo = exchangeInfo;
			EventExchangeListInfo = listInfo;
			this.CalcMaterialStock (listInfo);

		}

		/// <summary>
		/// Collects unique material ids in first-seen order, with the stock from the first
		/// occurrence. itemId takes priority over exchangeMaterialId. materialItemFlgs gets one
		/// entry per unique id, in step with materialIds.
		/// </summary>
		void CalcMaterialStock (List<Network.ExchangeListInfo> listInfo)
		{
			materialStockDic = new Dictionary<string, int> ();
			materialIds = new List<string> ();
			materialItemFlgs = new List<bool> ();
			// For example, materials A (item, stock 3), B (exchange material, stock 1) and A again
			// (stock 9) give ids [A, B], flags [false, true] and A = 3. Item and material ids
			// share one key space, so a material id equal to an earlier item id is dropped.
			foreach (Network.ExchangeListInfo info in listInfo) {
				foreach (Network.ExchangeListMaterialInfo item in info.materials) {
					if (!string.IsNullOrEmpty (item.itemId)) {
						if (!materialStockDic.ContainsKey (item.itemId)) {
							materialItemFlgs.Add (false);
							materialIds.Add (item.itemId);
							materialStockDic.Add (item.itemId, item.stock);
						}
					} else if (!string.IsNullOrEmpty (item.exchangeMaterialId)) {
						if (!materialStockDic.ContainsKey (item.exchangeMaterialId)) {
							materialItemFlgs.Add (true);
							materialIds.Add (item.exchangeMaterialId);
							materialStockDic.Add (item.exchangeMaterialId, item.stock);
						}
					} else {
						// An entry with neither id is logged and skipped.
						UnityEngine.Debug.LogError ("exchange list error : invalid material id setting -> " + info.exchangeItemId);
					}
				}
			}
		}
	}

}

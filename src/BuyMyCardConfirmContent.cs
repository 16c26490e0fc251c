/*
 * Shows a MyCard purchase confirmation panel whose two buttons start MyCard purchases with item
 * index 0 or 1 for the current GalleTec user. Create instantiates the prefab under a parent, keeps
 * that parent in the static _parent, and records the user's quartz total in the static quartzAll
 * as a baseline. After a successful purchase, a coroutine repeatedly refreshes quartz from the
 * server, once a second, until the total differs from the baseline. Once it differs, a completion
 * window opens under _parent. Create must therefore run before a purchase callback arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Loading;
using Network;
using Dalnomex.Api;
using GalleTec;

public class BuyMyCardConfirmContent : MonoBehaviourExtend
{
		[SerializeField]
		private DalnomexButtonBase _myCardButton;
		[SerializeField]
		private DalnomexButtonBase _myCardButton02;
		public static GameObject _parent = null;
		int update_count = 0;
	public static int quartzAll = 0;
		/// <summary>
		/// 生成元件
		/// </summary>
		/// <param name="parent">親物件</param>
		/// <returns>生成物件</returns>
		public static BuyMyCardConfirmContent Create(GameObject parent)
		{
		_parent = parent;
				var prefab = Resources.Load<BuyMyCardConfirmContent>("Prefabs/Window/BuyMyCardConfirmContent");
				var buyMyCardConfirmContent = Instantiate<BuyMyCardConfirmContent>(prefab);
				buyMyCardConfirmContent.MoveParentWithLocalTransform(parent);
				buyMyCardConfirmContent.SetLayer(parent.layer);
		// Baseline read before any purchase, compared against the refreshed total to detect that
		// quartz was credited.
		quartzAll = DalnomexDataManager.GetUser().quartzInfo.all;
				return buyMyCardConfirmContent;
		}
		private void Awake()
		{
		update_count = 0;
				// Both buttons share MyCardCallBack and differ only in the item index passed to
				// MycardPurchase.
				_myCardButton.onClick = OnMyCardButton;
				_myCardButton02.onClick = OnMyCardButton02;
		}
		//mycard購物功能
		public void OnMyCardButton()
		{
				GalleTec.API.MycardPurchase(0, GalleTec.API.GetUserInfo().uid, MyCardCallBack,null);
		}

		void MyCardCallBack(bool _isSuccess,System.Object userData){
		if (_isSuccess) {
			StartCoroutine (UpdateUserQuartz (_isSuccess));
		} else {
			GalleTec.API.MycardPurchaseInfo minfo=    GalleTec.API.GetMycardPurchaseInfo();
			// On failure, a no-button message window is opened only when the purchase info's
			// intentdataisnull flag is false.
			if (!minfo.intentdataisnull) {
				GalletecManager.Instance.OpenMsgWindowWithNoButton ("使用者未綁定帳號，無法購買", this.gameObject);
			}
		}
    }
		public void OnMyCardButton02(){
				GalleTec.API.MycardPurchase(1, GalleTec.API.GetUserInfo().uid, MyCardCallBack,null);
		}
		IEnumerator UpdateUserQuartz(bool _isSuccess)
		{
		// After five unchanged polls, the loading indicator is hidden and the counter reset, and
		// no result window is shown.
		if (update_count >= 5) {
			update_count = 0;
			NetworkLoadingManager.Hide();
			yield return null;
		} else {
			NetworkLoadingManager.Show();
			yield return new WaitForSeconds (1.0f);
			var connection = new UserQuartsUpdateConnection (
				                      dto => {
					if (dto == null) {
						return false;
					}
					DalnomexDataManager.Instance.UpdateUserQuartz (dto);
					return true;
				}, 0);
			yield return connection;
			// Example: with quartzAll at 100 and the server still reporting 100, update_count goes
			// from 0 to 1 and a new poll starts. If it reports 130, loading is hidden and the
			// result window opens.
			if (quartzAll == DalnomexDataManager.GetUser ().quartzInfo.all) {
				update_count++;
				StartCoroutine (UpdateUserQuartz (_isSuccess));
			} else {
				NetworkLoadingManager.Hide ();
				_OpenResultWindow ();
			}
		}
			yield return null;
		}
		
		private void _OpenResultWindow()
		{
				// The window is parented to the static _parent captured by Create, not to this
				// panel.
				var window = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
				window.OnCloseAction = window.OnCloseAction;
				window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
						.SetTitle(Localize.Get("shop.buy_quartz_complete.title"))
						.SetMessage(Localize.Get("shop.buy_quartz_complete.message"))
						.Open();
		}
}

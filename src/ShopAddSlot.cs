/*
 * Runs slot expansion from the shop. OpenWindow resets the result to CANCEL and starts a coroutine
 * that reads the expansion item and the user's counts and opens AddSlotWindow with its three
 * actions wired. OK disables the window's buttons and sends the expansion request; on success the
 * user data is updated and a result popup opens, whose OK closes everything. _CloseAllWindow
 * reports _resultState through OnCloseWindow before closing both popups. The buy-quartz path hands
 * over to ShopBuyQuartz and closes this flow when that one closes.
 */
using UnityEngine;
using System;
using TalsaRa;
using Dalnomex;
using GameEnum;
using Dalnomex.Api;
using Network;

/// <summary>
/// ショップスロット拡張処理
/// </summary>
public class ShopAddSlot : MonoBehaviourExtend
{
	public enum ResultState
	{
		ERROR,
		CANCEL,
		SUCCESS,
		/// <summary>画面遷移した(呼び出し元は何もしない)</summary>
		CHANGE_SCENE,
	}
	#region PRIVATE PROPERTIES
	/// <summary>
	/// 親のGameObject
	/// </summary>
	private GameObject _parent;
	/// <summary>
	/// ポップアップ
	/// </summary>
	private AddSlotWindow _addSlotPopup;
	
	/// <summary>
	/// 結果ポップアップ
	/// </summary>
	private DalnomexCommonWindowBase _resultPopup;
	/// <summary>
	/// 処理結果
	/// </summary>
	private ResultState _resultState;
	#endregion This region is for private properties

	#region CALLBACK
	/// <summary>
	/// ウィンドウを閉じた時に結果を通知する
	/// </summary>
	public System.Action<ResultState> OnCloseWindow{ get; set; }
	#endregion This region is for callback
	
	#region PUBLIC METHODS
	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	/// <param name="parent">親Go</param>
	public void OpenWindow(GameObject parent)
	{
		_parent = parent;

		// 初期化
		_resultState = ResultState.CANCEL;
		// 開始
		StartCoroutine(_ExpandSlotSetup());

	}

	#endregion This region is for public methods

	#region PRIVATE METHODS
	/// <summary>
	/// 拡張処理
	/// </summary>
	/// <returns>The expand.</returns>
	private System.Collections.IEnumerator _ExpandSlotSetup()
	{
		//スロット拡張データを取ってくる
		ShopItemInfo shopData = DalnomexDataManager.GetMaster().GetShopInfo(ShopType.EXPAND_SLOT);
		if (shopData == null)
		{
			// Missing master data aborts to the title scene without opening a window or calling
			// OnCloseWindow.
			DalnomexErrorUtility.ReturnToTitleScene();
			yield break;
		}

		int userSlot = DalnomexDataManager.GetUser().cardLimit;
		int sumSlot = userSlot + shopData.quantity;
		// Clamped so the preview never passes the limit; for example, with a limit of 100, 95
		// slots plus 10 show as 100.
		if (sumSlot > GameDefine.SHOP_EXPANDSLOT_LIMIT)
		{
			sumSlot = GameDefine.SHOP_EXPANDSLOT_LIMIT;
		}

		int userQuartz = DalnomexDataManager.GetUser().quartzInfo.all;

		// Can go negative; AddSlotWindow then offers buying quartz instead of expanding.
		int sumQuartz = userQuartz - shopData.price;

		//ポップアップ表示	
		_addSlotPopup = AddSlotWindow.Create(_parent);
		_addSlotPopup.OnExecute = _OnExpandExec;
		_addSlotPopup.OnCancel = _CloseAllWindow;
		_addSlotPopup.OnBuyQuartz = _CreateQurtzWindow;
		
		_addSlotPopup.SetContent(shopData.price,userSlot,sumSlot,userQuartz,sumQuartz)
			.Open();
	}



	/// <summary>
	/// スロット拡張実行処理
	/// </summary>
	/// <returns>The new card.</returns>
	private System.Collections.IEnumerator _UpdateExpandCard()
	{
		ShopItemInfo shopData = DalnomexDataManager.GetMaster().GetShopInfo(ShopType.EXPAND_SLOT);
		ShopExpandCardResponseDto resultDto = null;

		// The callback keeps the response in resultDto and returns false when the response is
		// null.
		ShopExpandCardConnection connection = new ShopExpandCardConnection(shopData.price 
		                                                                 , shopData.quantity
		                                                                 , (ShopExpandCardResponseDto dto) =>
		                                                                   {
			if (dto == null)
			{	
				return false;
			}

			resultDto = dto;
			return true;
		}
		);

		// Waits for the request to finish before IsSuccess is checked.
		yield return connection;

		//失敗した時
		if (connection.IsSuccess == false)
		{
			// ERROR is set before closing so that OnCloseWindow reports it.
			_resultState = ResultState.ERROR;
			_CloseAllWindow();
			yield break;
		}

		_resultState = ResultState.SUCCESS;

		//購入結果をユーザーデータに反映
		DalnomexDataManager.Instance.UpdateShopResult(resultDto);

		// スロット拡張完了通知
		_resultPopup = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
		
		// The expansion popup stays open underneath, and the OK button closes both through
		// _CloseAllWindow.
		_resultPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("shop.add_slot_complete.title"))
			.SetMessage<DalnomexCommonWindowBase>(Localize.Get("shop.add_slot_complete.message"))
			.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
			.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, _CloseAllWindow)
			.Open();
	}

	/// <summary>
	/// 拡張処理OKボタン
	/// </summary>
	private void _OnExpandExec()
	{
		// Buttons are disabled first, so a second press cannot start another request while this
		// one runs.
		_addSlotPopup.ButtonEnabled = false;
		StartCoroutine (_UpdateExpandCard ());
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void _CloseAllWindow()
	{
		if (OnCloseWindow != null) 
		{
			// The owner is notified before the popups close, with CANCEL unless the request set
			// ERROR or SUCCESS.
			OnCloseWindow(_resultState);
		}

		//ポップアップ
		if (_addSlotPopup != null)
		{
			_addSlotPopup.Close();
			// Fields are cleared so a later call does not close the same popup again.
			_addSlotPopup = null;
		}

		if (_resultPopup != null)
		{
			_resultPopup.Close();
			_resultPopup = null;
		}

	}

	//ここからクォーツ購入処理////////////////////////////////////////////////////////
	private void _CreateQurtzWindow()
	{
		var quartzCmp = WeakAddComponent<ShopBuyQuartz>(gameObject);
		// Whatever ShopBuyQuartz reports is ignored; this flow closes and reports its own
		// _resultState, which stays CANCEL because the buy-quartz path never changes it.
		quartzCmp.OnCloseWindow = result =>
		{
			_CloseAllWindow(); 
		};
		quartzCmp.OpenWindow(_parent);
	}
	
	#endregion This region is for private methods
}

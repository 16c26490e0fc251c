/*
 * Runs the purchase of a stamina or arena recovery with quartz. OpenWindow stores the parent and
 * type, presets the result to CANCEL and starts a coroutine that reads the price and the user's
 * counts, then shows either a full-gauge notice or a RecoverWindow. Confirming sends the matching
 * shop request and, on success, opens a prepared completion window. _CloseAllWindow reports
 * _resultState through OnCloseWindow and closes both windows on cancel, error and completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopRecoverEnergy : TalsaRa.MonoBehaviourExtend{
	public Action<ResultState> OnCloseWindow { get; set; }
	
	private RecoverWindow _recoverPopup = null;

	private DalnomexCommonWindowBase _resultPopup = null;

	private GameObject _parent;

	/// <summary>価格情報</summary>
	private int _price;

	/// <summary>回復対象</summary>
	private GameEnum.ShopType _type;

	/// <summary>結果フラグ</summary>
	private ResultState _resultState;

	/// <summary>結果</summary>
	public enum ResultState
	{
		ERROR,
		CANCEL,
		SUCCESS,
		/// <summary>画面遷移した(呼び出し元は何もしない)</summary>
		CHANGE_SCENE,
	}
	
	/// <summary>回復ウィンドウを開く</summary>
	public void OpenWindow(GameObject _parent, GameEnum.ShopType _type) {
		this._parent = _parent;
		this._type = _type;
		// CANCEL is the default, so closing without a purchase reports CANCEL.
		_resultState = ResultState.CANCEL;

		StartCoroutine(_RecoverWindowSetup());
	}

	/// <summary>回復ウィンドウ設定</summary>
	IEnumerator _RecoverWindowSetup() {
		Network.ShopItemInfo shopData = DalnomexDataManager.GetMaster().GetShopInfo(_type);
		// Missing shop data sends the game back to the title without calling OnCloseWindow.
		if (shopData == null) {
			DalnomexErrorUtility.ReturnToTitleScene();
			yield break;
		}
		int userQuartz = DalnomexDataManager.GetUser().quartzInfo.all;
		// resultQuartz is the balance after paying: 100 quartz at price 50 gives 50, while price
		// 150 gives -50.
		int resultQuartz = (userQuartz - shopData.price);
		string shopTitleKey = _type == GameEnum.ShopType.RECOVER_STAMINA ? "shop.recover_energy.title":
														   "shop.recover_arena.title";
		_price = shopData.price;
		int maxCount = 0;
		int currentCount = 0;

		// Every type other than RECOVER_STAMINA reads the arena bp counts.
		if (_type == GameEnum.ShopType.RECOVER_STAMINA)
		{
			maxCount = DalnomexDataManager.GetUser().maxLifeCount;
			currentCount = DalnomexDataManager.GetUser().lifeCount;
		}
		else
		{
			maxCount = DalnomexDataManager.GetUser().maxBpCount;
			currentCount = DalnomexDataManager.GetUser().bpCount;
		}

		// A full gauge shows a notice instead of the purchase window, and closing it reports
		// CANCEL.
		if (currentCount >= maxCount){
			DalnomexCommonWindowBase alertPopup = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
			alertPopup.OnCloseAction = _CloseAllWindow;
			alertPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get(shopTitleKey))
			.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
			.SetMessage<DalnomexCommonWindowBase>(Localize.Get("shop.energy_full"))
			.Open();
			yield break;
		}
		
		// 購入確認ポップアップ
		_recoverPopup = RecoverWindow.Create(_parent, _type);
		_recoverPopup.AddButton<RecoverWindow>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, _CloseAllWindow);
		// A non-negative balance gets an OK button that buys; a negative one gets a cyan button on
		// the right that opens the quartz purchase flow.
		if (resultQuartz >= 0) {
			_recoverPopup.AddButton<RecoverWindow>(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, _OnRecoverExec);
		} else {
			// クオーツ足りてないポップアップへ
			DalnomexWindowButton recoverButton = DalnomexWindowButton.CreateWindowButton(_recoverPopup.baseSprite.gameObject);
			recoverButton.widget.depth = _recoverPopup.baseSprite.depth + 1;
			recoverButton.playSEType = DalnomexButtonBase.ButtonSEType.OK;
			recoverButton.SetButtonColor(DalnomexWindowButton.ButtonColor.CYAN);
			recoverButton.Setup(_recoverPopup.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("gacha_error.button.title"), _CreateQurtzWindow);
			_recoverPopup.AddButton<RecoverWindow>(recoverButton);
		}
		// Current and max counts are passed, and a negative after balance makes SetParamQuartz
		// show the shortage message.
		_recoverPopup.SetParamEnergy(currentCount, maxCount)
					 .SetParamQuartz(userQuartz, resultQuartz)
					 .SetParamPrice(_price)
					 .Open();
	}

	/// <summary>回復ウィンドウ決定</summary>
	private void _OnRecoverExec() {
		string completeKey = _type == GameEnum.ShopType.RECOVER_STAMINA ? "shop.recover_energy_complete.message" :
														   "shop.recover_arena_complete.message";
		_recoverPopup.ButtonEnabled = false;
		// The completion window is built now but opened only after the request succeeds; on error
		// _CloseAllWindow closes it unseen.
		_resultPopup = DalnomexCommonWindowBase.CreateCommonWindow(_parent);
		// The title key is the energy one for both types; only the message key differs.
		_resultPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("shop.recover_energy_complete.title"))
					.SetMessage<DalnomexCommonWindowBase>(Localize.Get(completeKey))
					.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
					.AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, _CloseAllWindow);
		if (_type == GameEnum.ShopType.RECOVER_STAMINA)
		{
			StartCoroutine(RecoverStamina());
		}
		else
		{
			StartCoroutine(RecoverBp());
		}
	}
	/// <summary>スタミナ回復処理</summary>
	private IEnumerator RecoverStamina() {
		Network.ShopStaminaConnection connection = new Network.ShopStaminaConnection(_price, dto => {
			if (dto == null) {
				return false;
			}
			return true;
		});
		yield return connection;
		// On failure the result is ERROR and both windows close at once, so no completion window
		// appears.
		if (!connection.IsSuccess) {
			// エラー
			_resultState = ResultState.ERROR;
			_CloseAllWindow();
			yield break;
		}
		
		_resultState = ResultState.SUCCESS;

		// 処理が完了したので、結果ポップアップ表示
		_resultPopup.Open();
	}

	private IEnumerator RecoverBp()
	{
		Network.ShopBpConnection connection = new Network.ShopBpConnection(_price, dto => {
			if (dto == null)
			{
				return false;
			}
			return true;
		});
		yield return connection;
		if (!connection.IsSuccess)
		{
			// エラー
			_resultState = ResultState.ERROR;
			// On error the arena path closes every window and reports ERROR.
			_CloseAllWindow();
			yield break;
		}

		_resultState = ResultState.SUCCESS;

		// 処理が完了したので、結果ポップアップ表示
		_resultPopup.Open();
	}

	/// <summary>クローズ（全体）</summary>
	private void _CloseAllWindow() {
		//タイプによった戻り値を渡す
		if (OnCloseWindow != null)
		{
			// The callback runs before the windows close and sees the state at that moment.
			OnCloseWindow(_resultState);
		}

		// Fields are nulled after closing so a later call does not close them again.
		if (_recoverPopup != null) {
			_recoverPopup.Close();
			_recoverPopup = null;
		}
		if (_resultPopup != null) {
			_resultPopup.Close();
			_resultPopup = null;
		}
	}

	/// <summary>まだクオーツがない場合クオーツ取得ウィンドウへ</summary>
	void _CreateQurtzWindow() {
		ShopBuyQuartz shopBuyQuartz = WeakAddComponent<ShopBuyQuartz>(gameObject);
		// Whatever the quartz flow returns, this flow closes with its current state, normally
		// CANCEL.
		shopBuyQuartz.OnCloseWindow = (ShopBuyQuartz.ResultState result) => {
			_CloseAllWindow();
		};
		shopBuyQuartz.OpenWindow(_parent);
		return;
	}
}

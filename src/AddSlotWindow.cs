/*
 * Builds the slot-expansion confirm window. SetContent creates the content under the base sprite,
 * creates the right-hand button, fills the content, then sizes the window and adds a cancel button
 * and that button. When slots are below the limit but paying would leave quartz negative, the
 * right-hand button becomes a buy-quartz button that fires OnBuyQuartz; otherwise it fires
 * OnExecute. At the slot limit that button is disabled and faded. Presses are reported through the
 * OnExecute, OnCancel and OnBuyQuartz actions, and each is ignored while unset.
 */
using UnityEngine;
using System;

/// <summary>
/// ポップアップウィンドウ
/// </summary>
public class AddSlotWindow : DalnomexCommonWindowBase
{
	private const int ADDSLOT_WINDOW_HEIGHT = 525;
	private AddSlotContent _content;
	
	private DalnomexWindowButton _executeBtn;
	public AddSlotWindow()
	{
	}
	
	/// <summary>
	/// ウィンドウを生成する
	/// </summary>
	public static AddSlotWindow Create(GameObject parent)
	{
		return Create <AddSlotWindow>(parent);
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		isShowCloseButton = false;
		
	}
	#region PUBLIC PARAMETERS
	/// <summary>
	/// 拡張確認実行ボタン
	/// </summary>
	public System.Action OnExecute {get;set;}
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public System.Action OnCancel {get;set;}
	/// <summary>
	/// クォーツ購入実行ボタン
	/// </summary>
	public System.Action OnBuyQuartz {get;set;}

	#endregion This region is for public parameter

	#region PUBLIC METHODS
	


	/// <summary>
	/// 拡張確認のコンテンツをセットする
	/// </summary>
	/// <returns>The content.</returns>
	public AddSlotWindow SetContent(int price,int beforeSlot,int afterSlot,int beforeQuartz,int afterQuartz)
	{

		// Created first because the _SetParam helpers skip every content update while _content is
		// null.
		_content = AddSlotContent.Create(baseSprite.gameObject);

		// Must run before _SetParamSlot, which disables _executeBtn at the slot limit and would
		// otherwise dereference null.
		_CreateExecButton(beforeSlot, afterQuartz);



		_SetParamSlot (beforeSlot,afterSlot);
		_SetParamQuartz (beforeQuartz,afterQuartz);
		_SetParamPrice (price);
		// Same test as in _CreateExecButton. For example, beforeQuartz 30 with a price of 50 gives
		// afterQuartz -20, so the shortage message is shown. This runs after _SetParamSlot because
		// SetupContentView would otherwise overwrite that text.
		if (beforeSlot < GameDefine.SHOP_EXPANDSLOT_LIMIT && afterQuartz < 0) 
		{
			_content.SetBuyQuartzMessage();
		}
		// ADDSLOT_WINDOW_HEIGHT sets a fixed height for the medium width. The cancel button is
		// added before _executeBtn, which _CreateExecButton placed on the right side of a
		// double-button layout.
		SetWindowSize<AddSlotWindow>(WindowSize.SIZE_M,ADDSLOT_WINDOW_HEIGHT)
			.SetTitle<AddSlotWindow>(Localize.Get("shop.add_slot.title"))
			.AddButton<AddSlotWindow>(ButtonType.DOUBLE_CANCEL, _OnCancelExpand)
			.AddButton<AddSlotWindow>(_executeBtn)
			.SetContentsAnchor<AddSlotWindow>(_content.gameObject);


		return this;
	}

	/// <summary>
	/// スロット関連情報表示
	/// </summary>
	/// <param name="before">Before.</param>
	/// <param name="after">After.</param>
	private void _SetParamSlot(int before,int after)
	{
		if (_content != null)
		{
			_content.SetupContentView(before);
			_content.SlotBefore = before.ToString();
			_content.SlotAfter = after.ToString();
		}

		// At or beyond the limit no expansion is possible, so the button stops responding and
		// alpha 0.3 shows it as inactive.
		if (before >= GameDefine.SHOP_EXPANDSLOT_LIMIT)
		{
			_executeBtn.Disable();
			_executeBtn.widget.alpha = 0.3f;
		}
	}

	/// <summary>
	/// クォーツ関連情報表示
	/// </summary>
	/// <param name="before">Before.</param>
	/// <param name="after">After.</param>
	private void _SetParamQuartz(int before,int after)
	{
		if (_content != null)
		{
			_content.QuartzBefore = before.ToString();
			_content.QuartzAfter = after.ToString();
		}
	}

	/// <summary>
	/// 使用価格表示
	/// </summary>
	/// <param name="price">Price.</param>
	private void _SetParamPrice(int price)
	{
		if (_content != null)
		{
			_content.PriceMessage = price;
		}
	}

	/// <summary>
	/// OKが押された後の処理
	/// </summary>
	private void _OnExecuteExpand()
	{
		// The null check makes a press do nothing when the owner has not assigned the action.
		if (OnExecute != null)
		{
			OnExecute ();
		}
	}

	/// <summary>
	/// NOが押されたときの処理
	/// </summary>
	private void _OnCancelExpand()
	{
		if (OnCancel != null)
		{
			OnCancel();
		}
	}

	/// <summary>
	/// クォーツ購入OKが押されたときの処理
	/// </summary>
	private void _OnExecuteBuyQuartz()
	{
		if (OnBuyQuartz != null)
		{
			OnBuyQuartz();
		}
	}
	
	/// <summary>
	/// 使うボタンの生成
	/// </summary>
	private void _CreateExecButton(int beforeSlot, int afterQuartz)
	{
		// The base sprite's transform is handed to Setup together with the DOUBLE_RIGHT side.
		var OKvec = baseSprite.cachedTransform;
		
		_executeBtn = DalnomexWindowButton.CreateWindowButton(gameObject);
		
		// Buy-quartz case: expansion is still possible, but the balance after paying would be
		// below zero, so the button is cyan and calls _OnExecuteBuyQuartz instead of the
		// expansion.
		if (beforeSlot < GameDefine.SHOP_EXPANDSLOT_LIMIT && afterQuartz < 0) 
		{
			_executeBtn.SetButtonColor(DalnomexWindowButton.ButtonColor.CYAN);
			_executeBtn.Setup(OKvec,DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,Localize.Get("gacha_error.button.title"),_OnExecuteBuyQuartz);
			_executeBtn.playSEType = DalnomexButtonBase.ButtonSEType.OK;
		}
		else
		{
			// Normal case. It also covers the slot-limit case, where _SetParamSlot later disables
			// this button.
			_executeBtn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
			_executeBtn.Setup(OKvec,DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,Localize.Get("ui.popup.ok"),_OnExecuteExpand);
			
		}
		
		
		
		//ボタンに効果音を設定
		_executeBtn.playSEType = DalnomexButtonBase.ButtonSEType.OK;
	}


	#endregion This region is for public methods
}

/*
 * Builds a confirmation window for using one item: an ItemUseConfirmContent view, a cancel button
 * and, when the item has a use label, an orange use button. Create is an instance method, so it
 * runs on an existing component, and it must run before Open or Close because both use the window
 * it builds. The default handlers can be replaced per call or overridden in a subclass.
 */
using System;
using UnityEngine;
using Network;

public class ItemUseConfirmWindow : TalsaRa.MonoBehaviourExtend
{
	#region private member

	private DalnomexCommonWindowBase _window;
	private ItemUseConfirmContent _contents;

	#endregion private member

	public void Create(GameObject parent, UserItemInfo itemInfo, Action onUse = null, Action onClose = null)
	{
		// A null item or parent logs an error and returns before any window is built; Open and
		// Close would then find no window.
		if(itemInfo == null){
			Debug.LogError("not found ItemInfo");
			return;
		}
		if(parent == null){
			Debug.LogError("not found Parent");
			return;
		}

		this.AddChildWithLocalTransform(parent);
		this.SetLayer(parent.layer);

		// Holds the localized button text returned by GetButtonName. An empty value means no use
		// button is added.
		string useButtonLocalizeKey = this.GetButtonName(itemInfo);

		_window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
		_contents = ItemUseConfirmContent.Create(_window.baseSprite.gameObject);
		_contents.UpdateView(itemInfo);

		_window
			.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
			.SetTitle(Localize.Get("item_catalog.item_use_confirm_window.title"))
			.SetContentsAnchor(_contents.gameObject)
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, (onClose == null) ? this._OnClose : onClose);
			if(!string.IsNullOrEmpty(useButtonLocalizeKey)){
				_window.AddButton(this._CreateButton(_window, useButtonLocalizeKey, (onUse == null) ? this._OnUse : onUse));
			}
	}

	protected virtual void _OnClose()
	{
		this.Close();
	}
	
	// ボタンクリック時に処理しない
	protected virtual void _OnUse()
	{
	}

	public void Open()
	{
		_window.Open();
	}

	public void Close()
	{
		_window.Close();
	}

	private DalnomexWindowButton _CreateButton(DalnomexCommonWindowBase window, string useBtnName, Action onUse)
	{
		DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
		button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
		// Falls back to _OnUse again, so a null onUse is also handled here.
		button.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, useBtnName, (onUse == null) ? this._OnUse : onUse);
		return button;
	}

	/// <summary>
	/// Uses the same key-first category mapping as ItemUseConfirmContent.GetNoticeLocalize.
	/// Categories outside the switch return an empty string and so get no use button.
	/// </summary>
	private string GetButtonName(UserItemInfo itemInfo)
	{
		if(itemInfo.key != null){
			return Localize.Get("item_catalog.item_use_confirm_window.gate_key.btn_name");
		}else{
			switch(itemInfo.effect.category)
			{
				case GameEnum.ItemCategory.GACHA_TICKET:
					return Localize.Get("item_catalog.item_use_confirm_window.gacha.btn_name");

				case GameEnum.ItemCategory.LIMITBREAK_MATERIAL:
					return Localize.Get("item_catalog.item_use_confirm_window.limit_break.btn_name");

				case GameEnum.ItemCategory.CARD_EXP:
				case GameEnum.ItemCategory.SKILL_LEVEL:
					return Localize.Get("item_catalog.item_use_confirm_window.power_up.btn_name");

				case GameEnum.ItemCategory.EC_MATERIAL:
					return Localize.Get("item_catalog.item_use_confirm_window.ec_material.btn_name");

				case GameEnum.ItemCategory.EXCHANGE_TICKET:
					return Localize.Get("item_catalog.item_use_confirm_window.exchange_ticket.btn_name");

				case GameEnum.ItemCategory.ABILITY_RESET:
					return Localize.Get("item_catalog.item_use_confirm_window.ability_reset.btn_name");
			}
		}
		return string.Empty;
	}
}

/*
 * Builds a shop window that lists quartz purchase offers. On awake it creates the content view,
 * finds the scroll panel that holds the cells, and attaches a grid whose reposition callback sets
 * a flag. Callers add one cell per product; each cell's buy button passes the product id, bonus id
 * and bonus value to the caller's handler. GetActive uses the kept cell list and that flag to
 * report readiness.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Network;
using UnityEngine;

public class BuyQuartzWindow : DalnomexCommonWindowBase
{
	private BuyQuartzContent _content;
	private GameObject _quartzPanel;
	private UIGrid _quartzPanelGrid;
	private ContractWindow _contactWin;
	private bool _repositionDone;
	private List<BuyQuartzCell> _cellList = new List<BuyQuartzCell>();

	public static BuyQuartzWindow Create(GameObject parent)
	{
		return DalnomexCommonWindowBase.Create<BuyQuartzWindow>(parent);
	}

	/// <summary>
	/// True only when every added cell is active, the grid has repositioned and the scroll view is
	/// active; with no cells, only the last two checks count.
	/// </summary>
	public bool GetActive()
	{
		foreach (BuyQuartzCell cell in _cellList)
		{
			if (!NGUITools.GetActive(cell))
			{
				return false;
			}
		}
		if (!_repositionDone)
		{
			return false;
		}
		return _content.GetScrollActive();
	}

	public void ResetPosition()
	{
		_content.ResetPosition();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		_cellList.Clear();
		_content = BuyQuartzContent.Create(baseSprite.gameObject);
		_quartzPanel = _content.transform.Find("ScrollView/ShopQuartzPanel").gameObject;
		_quartzPanelGrid = MonoBehaviourExtend.WeakAddComponent<UIGrid>(_quartzPanel);
		// Nothing in this class clears the flag, so it stays true after the first reposition.
		_quartzPanelGrid.onReposition = delegate
		{
			_repositionDone = true;
		};
		_content.ButtonQuartzStatus.onClick = OnBtnQuartzStatusClick;
		SetWindowSize<BuyQuartzWindow>(WindowSize.SIZE_L, 850).SetTitle<BuyQuartzWindow>(Localize.Get("shop.buy_quartz.title")).SetContentsAnchor<BuyQuartzWindow>(_content.gameObject);
	}

	public void AddQuartzCell(ShopProduct_Item info, Action<string, string, int> onClickBuy, ChargeBonusInfo chargeBonus = null, int bonusValue = 0)
	{
		BuyQuartzCell buyQuartzCell;
		string empty = string.Empty;
		// Type 2 products get an IAP cell with a stock limit and end time. Other products show
		// paid plus additional amount, so 100 and 20 display as 120.
		if (info.type == 2)
		{
			buyQuartzCell = BuyQuartzCell.CreateIAP(_quartzPanel, info.set_id);
			empty = "禮包: " + string.Format(Localize.Get("common_coin.quantity"), 1);
			buyQuartzCell.TextLimit = string.Format(Localize.Get("exchange.stock"), " " + info.buy_limit + "個");
			buyQuartzCell.TextTime = info.end_time;
		}
		else
		{
			buyQuartzCell = BuyQuartzCell.Create(_quartzPanel);
			empty = Localize.Get("common_coin.name") + " " + string.Format(Localize.Get("common_coin.quantity"), (info.paid_amount + info.additionalAmount).ToString());
		}
		buyQuartzCell.TextAmount = empty;
		buyQuartzCell.TextPrice = string.Format(Localize.Get("common_coin.price"), info.product_price);
		buyQuartzCell.ButtonBuy.onClick = delegate
		{
			// Without a charge bonus, the bonus id is passed as null.
			onClickBuy(info.product_id, (chargeBonus != null) ? chargeBonus.chargeBonusId : null, bonusValue);
		};
		AddWindowButton(buyQuartzCell.ButtonBuy);
		_cellList.Add(buyQuartzCell);
	}

	private void OnBtnSettlementClick()
	{
		// Only one contract window opens at a time; OnCloseContactWindow clears the field so
		// another can open.
		if (!(_contactWin != null))
		{
			_contactWin = ContractWindow.OpenWindow(base.gameObject, OnCloseContactWindow, GameDefine.PAYMENT_SETTLEMENT_URL);
		}
	}

	private void OnBtnTransactionClick()
	{
		if (!(_contactWin != null))
		{
			_contactWin = ContractWindow.OpenWindow(base.gameObject, OnCloseContactWindow, GameDefine.PAYMENT_SPECIFIED_URL);
		}
	}

	private void OnBtnQuartzInfoClick()
	{
		if (!(_contactWin != null))
		{
			_contactWin = ContractWindow.OpenWindow(base.gameObject, OnCloseContactWindow, GameDefine.PAYMENT_PURCHASE_URL);
		}
	}

	private void OnCloseContactWindow()
	{
		if (_contactWin != null)
		{
			_contactWin = null;
		}
	}

	private void OnBtnQuartzStatusClick()
	{
		QuartzInfoWindow quartzInfoWindow = QuartzInfoWindow.Create(base.gameObject);
		UserQuartzInfo quartzInfo = DalnomexDataManager.GetUser().quartzInfo;
		quartzInfoWindow.SetQuartzInfo(quartzInfo.paid, quartzInfo.earned).Open();
	}

	public void CloseIAPTextButton()
	{
		foreach (BuyQuartzCell cell in _cellList)
		{
			cell.CloseIAPTextButton();
		}
	}
}

/*
 * Wraps BuyIAPConfirmContent in a medium common window. OnAwake creates the content and sets size,
 * title and anchor, so the content exists before SetPrice or SetNumber is called. Both setters
 * return the window so calls can be chained.
 */
using UnityEngine;

/// <summary>
/// ポップアップウィンドウ
/// </summary>
public class BuyIAPConfirmWindow : DalnomexCommonWindowBase 
{
	private BuyIAPConfirmContent _content;

	public BuyIAPConfirmWindow()
	{
	}
	
	/// <summary>
	/// ウィンドウを生成する
	/// </summary>
	public static BuyIAPConfirmWindow Create(GameObject parent)
	{
		return Create<BuyIAPConfirmWindow>(parent);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		
		_content = BuyIAPConfirmContent.Create(gameObject);
		
		SetWindowSize<BuyIAPConfirmWindow>(WindowSize.SIZE_M)
			.SetTitle<BuyIAPConfirmWindow>(Localize.Get("shop.buy_quartz_confirm.title"))
				.SetContentsAnchor<BuyIAPConfirmWindow>(_content.gameObject);
	}


	#region PUBLIC METHODS
	
	public BuyIAPConfirmWindow SetPrice(int price)
	{
		// The localized string serves as a format string, and price is its only argument.
		_content.Price = string.Format(Localize.Get("common_coin.price"), price);
		return this;
	}
	
	public BuyIAPConfirmWindow SetNumber(string number)
	{
		_content.Number = number;
		return this;
	}
	#endregion This region is for public methods
}

/*
 * Confirmation dialog shown before a non-IAP quartz purchase. On awake it builds its content
 * panel, then sizes and titles itself. Callers fill in the price and amount through chained
 * setters before opening it.
 */
using UnityEngine;

public class BuyQuartzConfirmWindow : DalnomexCommonWindowBase
{
    //--------------------------------------------------
	// 初期化 / 終了

	private BuyQuartzConfirmContent _content;

	// コンストラクタ
	public BuyQuartzConfirmWindow()
	{
	}

	// 生成
	public static BuyQuartzConfirmWindow Create( GameObject parent )
	{
 		return Create<BuyQuartzConfirmWindow>( parent );
	}

	// 初期化
	protected override void OnAwake()
	{
		base.OnAwake();

        // The content must exist before SetContentsAnchor, SetAmount and SetPrice, since all of
        // them write into it.
        _content = BuyQuartzConfirmContent.Create( gameObject );
        this.SetWindowSize( WindowSize.SIZE_S )
            .SetTitle( Localize.Get( "shop.buy_quartz_confirm.title" ) )
            .SetContentsAnchor( _content.gameObject );
	}

    //--------------------------------------------------
	// テキストの設定

	// クォーツ枚数設定
	public BuyQuartzConfirmWindow SetAmount( int amount, int bonus )
	{
        // A positive bonus hands both numbers to the content's bonus display. Zero or a negative
        // bonus shows only the base amount, using the localized quantity format.
        if (bonus > 0)
        {
            _content.SetBonus(amount, bonus);
        }
        else
        {
            _content.Amount = string.Format(Localize.Get("common_coin.quantity"), amount);
        }
		return this;
	}

	// 価格設定
    public BuyQuartzConfirmWindow SetPrice(int price)
	{
        _content.Price = string.Format(Localize.Get("common_coin.price"), price);
        return this;
	}
}

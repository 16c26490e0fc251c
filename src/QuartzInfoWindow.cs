/*
 * Small info dialog showing the user's paid and free quartz totals. On awake it attaches a
 * QuartzInfoContent under its base sprite and titles itself, and SetQuartzInfo then fills both
 * counts.
 */
using UnityEngine;

public class QuartzInfoWindow : DalnomexCommonWindowBase
{
    //--------------------------------------------------
	// 初期化 / 終了

	private QuartzInfoContent _content;

	// コンストラクタ
	public QuartzInfoWindow()
	{
	}

	// 生成
	public static QuartzInfoWindow Create( GameObject parent )
	{
 		return Create<QuartzInfoWindow>( parent );
	}

	// 初期化
	protected override void OnAwake()
	{
		base.OnAwake();

        // The content goes under baseSprite rather than the window's own object.
        _content = QuartzInfoContent.Create( baseSprite.gameObject );
        this.SetWindowSize( WindowSize.SIZE_S )
            .SetTitle( Localize.Get( "shop.quartz_status.title" ) )
            .SetContentsAnchor( _content.gameObject );
	}

    //--------------------------------------------------
	// テキストの設定

    public QuartzInfoWindow SetQuartzInfo(int paidQuartzNum, int freeQuartzNum)
	{
        // Both counts share one localized quantity format, so they display alike.
        _content.TextPaid = string.Format(Localize.Get("common_coin.quantity"), paidQuartzNum);
        _content.TextFree = string.Format(Localize.Get("common_coin.quantity"), freeQuartzNum);
        return this;
	}
}

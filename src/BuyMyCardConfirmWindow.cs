/*
 * Medium common window that creates BuyMyCardConfirmContent in OnAwake and anchors it, using a
 * fixed literal title instead of a localized key.
 */
using UnityEngine;

/// <summary>
/// MY CARD確認ウィンドウ
/// </summary>
public class BuyMyCardConfirmWindow : DalnomexCommonWindowBase
{
	BuyMyCardConfirmContent _content = null;

	public BuyMyCardConfirmWindow()
	{
	}

	/// <summary>
	/// ウィンドウを生成する
	/// </summary>
	public static BuyMyCardConfirmWindow Create(GameObject parent)
	{
		return Create<BuyMyCardConfirmWindow>(parent);
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		_content = BuyMyCardConfirmContent.Create(gameObject);

		SetWindowSize<BuyMyCardConfirmWindow>(WindowSize.SIZE_M)
			.SetTitle<BuyMyCardConfirmWindow>("MY CARD儲值")
			.SetContentsAnchor<BuyMyCardConfirmWindow>(_content.gameObject);
	}
}

/*
 * Builds a suspension or warning notice dialog. Create makes a holder object under the UI root and
 * puts a common window in it. It fills the window with a BanContent body for the given info and
 * adds a back-to-title button and an inquiry button. The window is returned unopened, so the
 * caller must call Open. Close only hides it, and Destroy removes the holder with everything in
 * it.
 */
using UnityEngine;
using System;
using Network;
using TalsaRa;

public class BanWindow : TalsaRa.MonoBehaviourExtend {

	/// <summary>
	/// 窓
	/// </summary>
	public DalnomexCommonWindowBase window;

	private BanContent _content;

	/// <summary>
	/// Never assigned.
	/// </summary>
	private static Action cyo;

	/// <summary>
    /// Banウィンドウ作成
    /// </summary>
	/// <param name="onTitleDisplay">タイトルに戻る時の処理</param>
    public static BanWindow Create(DalnomexConnectionError.BanInfo info, Action onTitleDisplay = null, Action onInquiry = null)
	{
		GameObject root = TalsaRa.ScreenManager.GetUIRootObject();
        GameObject windowGO = new GameObject(typeof(BanWindow).Name);
		BanWindow BanWindow = windowGO.AddComponent<BanWindow>();
		// Parenting under the UI root and copying its layer lets the UI camera draw the holder and
		// its children.
		BanWindow.AddChildWithLocalTransform(windowGO, root);
		BanWindow.SetLayer(root.layer);

		BanWindow.window = DalnomexCommonWindowBase.CreateCommonWindow(windowGO);
		// The body hangs off the window's base sprite. Info must not be null, since both the body
		// and the title below read it.
		BanWindow._content = BanContent.Create(BanWindow.window.baseSprite.gameObject, info);

		BanWindow.window.isShowCloseButton = false;
		BanWindow.window.SetPanelDepth(3000);
		// IsBan picks the title: false gives the warning title, true the suspension title.
		BanWindow.window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
			.SetTitle (!info.IsBan ? Localize.Get ("ban.warn.title") : Localize.Get ("ban.ban.title"))
			.SetContentsAnchor(BanWindow._content.gameObject)
			.AddButton(BanWindow._CreateButton(BanWindow.window,
												DalnomexWindowButton.ButtonSide.DOUBLE_LEFT,
												 Localize.Get("ban.left.button"),								// タイトルに戻る
												DalnomexWindowButton.ButtonColor.GRAY,
												() =>
												   {
													 // The callback runs before the window closes.
													 // Closing leaves the holder object alive.
													 if (onTitleDisplay != null) onTitleDisplay ();
													 BanWindow.Close();
											    }))
			.AddButton(BanWindow._CreateButton(BanWindow.window,
												DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
												 Localize.Get("ban.right.button"),								// お問い合わせ
												DalnomexWindowButton.ButtonColor.CYAN,
												() => {
													// The inquiry button opens the mail composer and
													// leaves the notice open.
													DalnomexMailHelper.ShowContractMailer(null, null);
			}));

		return BanWindow;
	}

	/// <summary>
	/// ウィンドウボタン作成
	/// </summary>
	/// <returns></returns>
	private DalnomexWindowButton _CreateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide pos, string btnName, DalnomexWindowButton.ButtonColor color, Action callback = null)
	{
		DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
		button.SetButtonColor(color);
		button.Setup(window.baseSprite.cachedTransform, pos, btnName, callback);
		return button;
	}

	/// <summary>
    /// ウィンドウを開く
    /// </summary>
	public void Open()
	{
		if (window != null)
			window.Open();
	}

	/// <summary>
    /// ウィンドウを閉じる
    /// </summary>
	public void Close()
	{
		if (window != null)
			window.Close();
	}


	/// <summary>
    /// ウィンドウ破棄
    /// </summary>
	public void Destroy()
	{
		// Destroying the holder also removes the window, the body and the buttons with their
		// callbacks.
		if (gameObjectSafe != null)
		{
			GameObject.Destroy(gameObjectSafe);
		}
	}
}

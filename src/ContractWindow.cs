/*
 * Opens a contract web page in a web view and anchors a contract menu onto the view's frame.
 * OpenWindow builds the window and creates the web view under the same parent. It wires both the
 * close button and load errors to CloseWindow, which runs the caller's callback, closes the view
 * and destroys the window.
 */
using TalsaRa;

using UnityEngine;

public class ContractWindow : PartsBase
{
	private static string CONTRACT_RESOURCE_PATH = "Prefabs/Window/Contract/ContractWindow";

	[SerializeField]
	private ContractMenu _menuPrefab;

	private ContractMenu _menuPanel;

	private DalnomexWebView _webView;

	public System.Action OnCloseWindow
	{
		get;
		set;
	}

	public static ContractWindow OpenWindow(GameObject parent, System.Action closeAction = null, string url = null)
	{
		if (parent == null)
		{
			Debug.LogError("need parent gameObject");
			return null;
		}
		ContractWindow contractWindow = PartsBase.CreateSimple<ContractWindow>(parent, ContractWindow.CONTRACT_RESOURCE_PATH);
		// A null or empty url falls back to the fixed contract address.
		string url2 = GameDefine.CONTRACT_URL;
		if (!string.IsNullOrEmpty(url))
		{
			url2 = url;
		}
		if (closeAction != null)
		{
			contractWindow.OnCloseWindow = closeAction;
		}
		contractWindow._webView = DalnomexWebView.Create(parent, url2);
		// Taking the next unused panel depth draws the web view above panels already open.
		contractWindow._webView.popupDepth = UIPanel.nextUnusedDepth;
		contractWindow._webView.SetTitle<DalnomexWebView>(Localize.Get("ui.menu.contact")).SetWebViewVerticalInset(72f, 186f).AddButton<DalnomexWebView>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, new System.Action(contractWindow.CloseWindow));
		contractWindow._webView.OnLoadError = new System.Action(contractWindow.CloseWindow);
		contractWindow._menuPanel = UnityEngine.Object.Instantiate(contractWindow._menuPrefab);
		// The menu is parented to the web view's frame and given the frame's layer.
		contractWindow.AddChildWithLocalTransform(contractWindow._menuPanel.gameObject, contractWindow._webView.baseSprite.gameObject);
		contractWindow.SetLayer(contractWindow._menuPanel.gameObject, contractWindow._webView.baseSprite.gameObject.layer);
		UIWidget uIWidget = contractWindow._menuPanel.WeakAddComponent<UIWidget>();
		// Anchors inset the menu 9 units from both side edges and span from 112 to 186 units above
		// the frame's bottom, a band 74 units high.
		uIWidget.leftAnchor.Set(contractWindow._webView.baseSprite.transform, 0f, 9f);
		uIWidget.rightAnchor.Set(contractWindow._webView.baseSprite.transform, 1f, -9f);
		uIWidget.bottomAnchor.Set(contractWindow._webView.baseSprite.transform, 0f, 112f);
		uIWidget.topAnchor.Set(contractWindow._webView.baseSprite.transform, 0f, 186f);
		uIWidget.ResetAndUpdateAnchors();
		contractWindow._webView.Open();
		return contractWindow;
	}

	private void CloseWindow()
	{
		if (this.OnCloseWindow != null)
		{
			this.OnCloseWindow();
		}
		this._webView.Close();
		this._webView = null;
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Closes the web view if the window is destroyed without CloseWindow; CloseWindow nulls the
	/// field, so the view is not closed twice.
	/// </summary>
	private void OnDestroy()
	{
		if (this._webView != null)
		{
			this._webView.Close();
			this._webView = null;
		}
	}
}

/*
 * Adapts a UniWebView component to the MultiPlatformWebView.IWebView interface. Awake adds the
 * UniWebView to the same GameObject and subscribes to its events; command methods such as Load,
 * Show and setMargin forward to it. Each UniWebView event is re-raised to the callbacks registered
 * through the Add methods, with this wrapper passed as the view. Awake must have run before any
 * call, because every method uses the inner view.
 */
using UnityEngine;

// UniWebViewを使用するラッパー.
public class UniWebViewWrapper : MonoBehaviour, MultiPlatformWebView.IWebView
{
	// メンバ変数.
	private UniWebView _webView = null;
	/// <summary>
	/// Read from the inner view, so it is valid only after Awake has created that view.
	/// </summary>
	public string currentUrl { get { return this._webView.currentUrl; } }

	// デリゲートイベント.
	private event MultiPlatformWebView.LoadBegin _loadBegin;
	private event MultiPlatformWebView.LoadComplete _loadComplete;
	private event MultiPlatformWebView.EvaluateJavaScriptFinished _evaluateJavaScriptFinished;
	private event MultiPlatformWebView.ReceivedMessage _receivedMessage;
	private event MultiPlatformWebView.WebViewShouldClose _webViewShouldClose;
	private event MultiPlatformWebView.ReceivedKeyCode _receivedKeyCode;


	// 初期化.
	private void Awake()
	{
		// The web view lives on the same GameObject as this wrapper, so destroying that object
		// removes both.
		this._webView = this.gameObject.AddComponent<UniWebView>();

		this._webView.OnLoadBegin += this.LoadBeginAction;
		this._webView.OnLoadComplete += this.LoadCompleteAction;
		this._webView.OnEvalJavaScriptFinished += this.EvaluateJavaScriptFinishedAction;
		this._webView.OnReceivedMessage += this.ReceivedMessageAction;
		this._webView.OnWebViewShouldClose += this.WebViewShouldCloseAction;
		this._webView.OnReceivedKeyCode += this.ReceivedKeyCodeAction;

		// Automatic loading is turned off, so a page loads only when Load is called.
		this._webView.loadOnStart = false;
	}

	// WebView読込開始.
	public void Load(string url)
	{
		this._webView.Load(url);
	}

	// WebViewリクエスト破棄.
	public void Stop()
	{
		this._webView.Stop();
	}

	// WebView表示.
	public void Show()
	{
		this._webView.Show(false);
	}

	// WebView非表示.
	public void Hide()
	{
		this._webView.Hide(false);
	}

	// JavaScript処理を実行.
	public void EvaluateJavaScript(string script)
	{
		// The script result arrives later through the inner view's OnEvalJavaScriptFinished event,
		// which EvaluateJavaScriptFinishedAction forwards.
		this._webView.EvaluatingJavaScript(script);
	}

	// 表示領域を設定.
	public void setMargin(int left, int top, int right, int bottom)
	{
		// The arguments are reordered for UniWebViewEdgeInsets: for example, setMargin(10, 20, 10,
		// 30) gives top 20, left 10, bottom 30 and right 10.
		this._webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
	}

	// ヘッダーを設定する.
	public void SetHeader(string key, string value)
	{
		this._webView.SetHeaderField(key, value);
	}


	// 縦スクロールバー表示を設定する.
	public void SetVerticalScrollBarShow(bool show)
	{
		this._webView.SetVerticalScrollBarShow(show);
	}

	// 横スクロールバー表示を設定する.
	public void SetHorizontalScrollBarShow(bool show)
	{
		this._webView.SetHorizontalScrollBarShow(show);
	}

	// ロード中インジケータを表示するかどうかを設定する.
	public void SetShowSpinnerWhenLoading(bool show)
	{
		this._webView.SetShowSpinnerWhenLoading(show);
	}

	// キャッシュを削除する.
	public void CleanCache()
	{
		this._webView.CleanCache();
	}


	// WebViewコントローラの状態が変化し始めて時コールバック追加.
	public void AddLoadBegin(MultiPlatformWebView.LoadBegin callback)
	{
		// The events are multicast, so a callback added twice runs twice for each event, and there
		// is no way here to remove a callback.
		this._loadBegin += callback;
	}

	// WebViewコントローラの状態が変化し終わった時コールバック追加.
	public void AddLoadComplete(MultiPlatformWebView.LoadComplete callback)
	{
		this._loadComplete += callback;
	}

	// WebViewコントローラの状態が異常終了時コールバック.
	public void AddLoadFailed(MultiPlatformWebView.LoadFailed callback)
	{
	}

	// EvaluateJavaScriptが呼ばれて、結果返却された時コールバック.
	public void AddEvaluateJavaScriptFinished(MultiPlatformWebView.EvaluateJavaScriptFinished callback)
	{
		this._evaluateJavaScriptFinished += callback;
	}

	// JSからobjective-Cへの橋渡し時コールバック.
	public void AddReceivedMessage(MultiPlatformWebView.ReceivedMessage callback)
	{
		this._receivedMessage += callback;
	}

	// WebViewコントローラを閉じる時コールバック.
	public void AddWebViewShouldClose(MultiPlatformWebView.WebViewShouldClose callback)
	{
		this._webViewShouldClose += callback;
	}

	// キーコードを受信した時コールバック.
	public void AddReceivedKeyCode(MultiPlatformWebView.ReceivedKeyCode callback)
	{
		this._receivedKeyCode += callback;
	}

	// 以下、コールバック処理.
	// WebViewコントローラの状態が変化し始めた時の処理.
	protected void LoadBeginAction(UniWebView webView, string loadingUrl)
	{
		if (this._loadBegin != null)
		{
			// The null check is needed because raising an event that has no subscribers would
			// throw.
			this._loadBegin(this, loadingUrl);
		}
	}

	// WebViewコントローラの状態が変化し終わった時の処理.
	protected void LoadCompleteAction(UniWebView webView, bool success, string errorMessage)
	{
		if (this._loadComplete != null)
		{
			// Failed loads also come through here, with success false and the error message, so
			// subscribers must check success.
			this._loadComplete(this, success, errorMessage);
		}
	}

	// EvaluateJavaScriptが呼ばれて、結果返却された時の処理.
	protected void EvaluateJavaScriptFinishedAction(UniWebView webView, string result)
	{
		if (this._evaluateJavaScriptFinished != null)
		{
			this._evaluateJavaScriptFinished(this, result);
		}
	}

	// JSからobjective-Cへの橋渡し関数.
	protected void ReceivedMessageAction(UniWebView webView, UniWebViewMessage message)
	{
		if (this._receivedMessage != null)
		{
			// path: ネイティブ側に処理をお願いするアクション名.
			// args: 引数リスト.
			this._receivedMessage(this, message.path, message.args);
		}
	}

	// WebViewコントローラを閉じる時の処理.
	protected bool WebViewShouldCloseAction(UniWebView webView)
	{
		if (this._webViewShouldClose != null)
		{
			this._webViewShouldClose(this);
		}

		// Returning false tells UniWebView not to close the view itself; closing is left to the
		// subscribers, and DalnomexWebView, for example, closes its window.
		return false;
	}

	// バックボタンを押下した場合の処理（Android）.
	protected void ReceivedKeyCodeAction(UniWebView webView, int keyCode)
	{
		if (this._receivedKeyCode != null)
		{
			// The key code is forwarded unchanged; DalnomexWebView treats code 4 as the back
			// button.
			this._receivedKeyCode(this, keyCode);
		}
	}
}

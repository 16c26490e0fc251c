#define UNITY_ANDROID
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;

public class DalnomexWebView : DalnomexCommonWindowBase
{
	public const float CONTENT_MARGIN_V = 18f;

	protected const int WEBVIEW_BACK_BUTTON_KEYCODE = 4;

	private MultiPlatformWebView.IWebView _webView = null;
	private Vector2 _webViewRatio = Vector2.zero;
	private string _rootUrl = null;
	private bool _isStandby = false;

	public string CurrentUrl
	{
		get { return this._webView != null ? this._webView.currentUrl : this._rootUrl; }
		set { this._rootUrl = value; }
	}

	private string xPlatform
	{
		get
		{
#if UNITY_ANDROID
			return "android";
#elif UNITY_IOS
			return "ios";
#endif
		}
	}

	public string ErrorMessage { get; private set; }
	public Action OnOpenAnmFinished { get; set; }
	public Action OnLoadSuccess { get; set; }
	public Action OnLoadError { get; set; }
	public Action<string> OnEvalJavaScriptFinished { get; set; }

	// 静的メソッド.
	public static DalnomexWebView Create(GameObject parent, string url)
	{
		DalnomexWebView instance = Create<DalnomexWebView>(parent);

		instance.CurrentUrl = url;
		instance.SetWindowSize(WindowSize.SIZE_WEB);

		return instance;
	}

	// 初期化.
	protected override void OnAwake()
	{
		this._isStandby = false;

		base.OnAwake();

		this.openEnd = this.OpenAnimFinished;

		// WebView座標補正の計算値
		this._webViewRatio = new Vector2(
			(float)DalnomexQualityManager.Instance.originWidth / TalsaRa.ScreenManager.ScreenSize.x,
			(float)DalnomexQualityManager.Instance.originHeight / TalsaRa.ScreenManager.ScreenSize.y);

		GameObject webView = new GameObject("DalnomexWebView");
		this.AddChildWithLocalTransform(webView, this.baseSprite.gameObject);
		this.SetLayer(webView, this.baseSprite.gameObject.layer);
		this._webView = webView.AddComponent<UniWebViewWrapper>();
		this._webView.SetHeader("x-platform", this.xPlatform);
		this._webView.SetHeader("x-app-version", ProjectDefine.BUNDLE_VERSION);
		this._webView.SetHeader("x-ticket", TalsaRa.ProteusData.AccessToken);

		this._webView.SetVerticalScrollBarShow(true);
		this._webView.SetHorizontalScrollBarShow(false);
		this._webView.SetShowSpinnerWhenLoading(true);
		this._webView.CleanCache();

		this._webView.AddLoadBegin(this.LoadBeginAction);
		this._webView.AddLoadComplete(this.LoadCompleteAction);
		this._webView.AddLoadFailed(this.LoadFailedAction);
		this._webView.AddEvaluateJavaScriptFinished(this.EvalJavaScriptFinished);
		this._webView.AddReceivedMessage(this.ReceivedMessageAction);
		this._webView.AddWebViewShouldClose(this.WebViewShouldClose);
		this._webView.AddReceivedKeyCode(this.ReceivedKeyCode);
	}

	// 後処理.
	protected override void PreDestroyWindow()
	{
		this._isStandby = false;

		DalnomexMailHelper.DestoryMailer();

		if (this._webView != null)
		{
			this._webView.Stop();
			this._webView.Hide();
			this._webView = null;
		}
	}


	// 破棄前に後処理を行う.
	private void OnDestroy()
	{
		if (this.gameObject != null)
		{
			UniWebViewPlugin.Destroy(this.gameObject.name);
		}
	}

	// WebViewの調整.
	public DalnomexWebView SetWebViewVerticalInset(float topInset, float bottomInset)
	{
		// WebViewを下に引っ張るとウィンドウに隙間が出来る為、周辺分のサイズを足して、ココにくるべき座標を上で計算しています。.
		int margin_x = Mathf.CeilToInt(((TalsaRa.ScreenManager.ScreenSize.x - this.baseSprite.width + DalnomexWebView.CONTENT_MARGIN_V) / 2) * this._webViewRatio.x);
		// タイトル表示部分はなるべく隠しすぎないようにしてあります。.
		float topY = this.baseSprite.transform.localPosition.y + this.baseSprite.height * 0.5f + TalsaRa.ScreenManager.ScreenHalfSize.y;
		float bottomY = this.baseSprite.transform.localPosition.y - this.baseSprite.height * 0.5f + TalsaRa.ScreenManager.ScreenHalfSize.y;
		this._webView.setMargin(
			margin_x,
			Mathf.CeilToInt((TalsaRa.ScreenManager.ScreenSize.y - topY + topInset) * this._webViewRatio.y),
			margin_x,
			Mathf.CeilToInt((bottomY + bottomInset) * this._webViewRatio.y));

		return this;
	}

	// WebViewの調整（デフォルト位置）.
	public DalnomexWebView SetWebViewVerticalInset()
	{
		return this.SetWebViewVerticalInset(72f, 112f);
	}

	// WebViewを再読込する.
	public void ReloadHTML(string url)
	{
		if (!this._isStandby)
		{
			return;
		}

		this._webView.Stop();
		this._rootUrl = url;
		this._webView.Load(this._rootUrl);
	}

	// 枠を閉じるアニメーション.
	protected override IEnumerator CloseAnimation()
	{
		this.PreDestroyWindow();

		yield return StartCoroutine(base.CloseAnimation());
	}

	// ポップアップアニメーション完了.
	protected virtual void OpenAnimFinished()
	{
		this._isStandby = true;

		if (this.OnOpenAnmFinished != null)
		{
			this.OnOpenAnmFinished();
		}

		this.ReloadHTML(this._rootUrl);
	}

	// WebViewコントローラの状態が変化し始めた時の処理.
	protected virtual void LoadBeginAction(MultiPlatformWebView.IWebView webView, string loadingUrl)
	{
		// ダミー表示にする.
		this._webView.Hide();
	}

	// WebViewコントローラの状態が変化し終わった時の処理.
	protected virtual void LoadCompleteAction(MultiPlatformWebView.IWebView webView, bool success, string errorMessage)
	{
		if (!this._isStandby)
		{
			return;
		}

		if (success)
		{
			if (this.OnLoadSuccess != null)
			{
				this.OnLoadSuccess();
			}

			// 通常表示にする.
			this._webView.EvaluateJavaScript("dalnomex.common.getPageParams()");
			this._webView.Show();
			return;
		}

		this.ErrorMessage = errorMessage;
		this.LoadFailedAction(webView);
	}

	// WebViewコントローラの状態が異常終了時.
	protected virtual void LoadFailedAction(MultiPlatformWebView.IWebView webView)
	{
		this.PreDestroyWindow();
		DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject)
			.SetWindowSize(WindowSize.SIZE_S)
			.SetTitle(Localize.Get("error_connect.title"))
			.SetMessage(Localize.Get("error_connect.message"))
			.AddButton(ButtonType.SINGLE_CLOSE, () =>
			{
				if (this.OnLoadError != null)
				{
					this.OnLoadError();
				}

				this.Close();
			})
			.Open();
	}

	// EvaluateJavaScriptが呼ばれて、結果返却された時.
	protected virtual void EvalJavaScriptFinished(MultiPlatformWebView.IWebView webView, string result)
	{
		if (!this._isStandby)
		{
			return;
		}

		if (this.OnEvalJavaScriptFinished != null)
		{
			this.OnEvalJavaScriptFinished(result);
		}
	}

	// JSからobjective-Cへの橋渡し関数.
	protected virtual void ReceivedMessageAction(MultiPlatformWebView.IWebView webView, string path, Dictionary<string, string> args)
	{
		if (!this._isStandby)
		{
			return;
		}

		if (string.Equals(path, "browser"))
		{
			UnityEngine.Application.OpenURL(args["url"]);
			return;
		}

		if (string.Equals(path, "mailto"))
		{
			DalnomexMailHelper.ShowContractMailer();
			return;
		}

		if (string.Equals(path, "move"))
		{
			this._webView.Load(this._getUrlString(args));
			return;
		}
	}

	// WebViewコントローラを閉じる時の処理.
	protected virtual void WebViewShouldClose(MultiPlatformWebView.IWebView webView)
	{
		this.Close();
	}

	// キーコードを受信した時の処理（Androidのバックボタン）.
	protected virtual void ReceivedKeyCode(MultiPlatformWebView.IWebView webView, int keyCode)
	{
		if (keyCode == DalnomexWebView.WEBVIEW_BACK_BUTTON_KEYCODE)
		{
			DalnomexKeyBinding[] btns = this.GetComponentsInChildrenSafe<DalnomexKeyBinding>(false);
			if (btns == null)
			{
				return;
			}

			for (int i = 0; i < btns.Length; ++i)
			{
				DalnomexKeyBinding bindingTarget = btns[i];

				bindingTarget.ExecuteForceBindingPress(true);
				bindingTarget.ExecuteForceBindingClick();
				TalsaRa.DelayCaller.DelayCall(0.1f, () => { bindingTarget.ExecuteForceBindingPress(false); });
			}
		}
	}

	private string _getUrlString(Dictionary<string, string> args)
	{
		string url = GameDefine.MakeHtmlUrl(args["page"]);
		string value = string.Empty;
		if (args.TryGetValue("pid", out value))
		{
			url = url + "/" + value;
		}

		return url;
	}
}

namespace MultiPlatformWebView
{
    /// <summary>
    /// WebViewインターフェース
    /// </summary>
    public interface IWebView
    {
        /// <summary>
        /// 現在表示中のURL
        /// </summary>
        string currentUrl { get; }

        /// <summary>
        /// URLを読み込む
        /// </summary>
        void Load(string url);

        /// <summary>
        /// 読み込みを停止する
        /// </summary>
        void Stop();

        /// <summary>
        /// 表示する
        /// </summary>
        void Show();

        /// <summary>
        /// 非表示にする
        /// </summary>
        void Hide();

        /// <summary>
        /// JavaScriptを実行する
        /// </summary>
        void EvaluateJavaScript(string script);

        /// <summary>
        /// 表示領域の余白を設定する
        /// </summary>
        void setMargin(int left, int top, int right, int bottom);

        /// <summary>
        /// リクエストヘッダーを設定する
        /// </summary>
        void SetHeader(string key, string value);

        /// <summary>
        /// 縦スクロールバーの表示設定
        /// </summary>
        void SetVerticalScrollBarShow(bool show);

        /// <summary>
        /// 横スクロールバーの表示設定
        /// </summary>
        void SetHorizontalScrollBarShow(bool show);

        /// <summary>
        /// 読み込み中にスピナーを表示するかの設定
        /// </summary>
        void SetShowSpinnerWhenLoading(bool show);

        /// <summary>
        /// キャッシュを削除する
        /// </summary>
        void CleanCache();

        /// <summary>
        /// 読み込み開始イベントを登録する
        /// </summary>
        void AddLoadBegin(LoadBegin callback);

        /// <summary>
        /// 読み込み完了イベントを登録する
        /// </summary>
        void AddLoadComplete(LoadComplete callback);

        /// <summary>
        /// 読み込み失敗イベントを登録する
        /// </summary>
        void AddLoadFailed(LoadFailed callback);

        /// <summary>
        /// JavaScript実行完了イベントを登録する
        /// </summary>
        void AddEvaluateJavaScriptFinished(EvaluateJavaScriptFinished callback);

        /// <summary>
        /// メッセージ受信イベントを登録する
        /// </summary>
        void AddReceivedMessage(ReceivedMessage callback);

        /// <summary>
        /// WebViewを閉じる要求イベントを登録する
        /// </summary>
        void AddWebViewShouldClose(WebViewShouldClose callback);

        /// <summary>
        /// キーコード受信イベントを登録する
        /// </summary>
        void AddReceivedKeyCode(ReceivedKeyCode callback);
    }
}

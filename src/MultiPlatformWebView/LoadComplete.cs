namespace MultiPlatformWebView
{
    /// <summary>
    /// 読み込み完了時のコールバック
    /// </summary>
    public delegate void LoadComplete(IWebView webView, bool success, string errorMessage);
}

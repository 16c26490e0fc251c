namespace MultiPlatformWebView
{
    /// <summary>
    /// 読み込み失敗時のコールバック
    /// </summary>
    public delegate void LoadFailed(IWebView webView);
}

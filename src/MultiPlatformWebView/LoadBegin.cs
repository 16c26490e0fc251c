namespace MultiPlatformWebView
{
    /// <summary>
    /// 読み込み開始時のコールバック
    /// </summary>
    public delegate void LoadBegin(IWebView webView, string loadingUrl);
}

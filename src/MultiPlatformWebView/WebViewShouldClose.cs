namespace MultiPlatformWebView
{
    /// <summary>
    /// WebViewを閉じる要求時のコールバック
    /// </summary>
    public delegate void WebViewShouldClose(IWebView webView);
}

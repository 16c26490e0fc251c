namespace MultiPlatformWebView
{
    /// <summary>
    /// キーコード受信時のコールバック
    /// </summary>
    public delegate void ReceivedKeyCode(IWebView webView, int keyCode);
}

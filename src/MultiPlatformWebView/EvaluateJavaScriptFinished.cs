namespace MultiPlatformWebView
{
    /// <summary>
    /// JavaScript実行完了時のコールバック
    /// </summary>
    public delegate void EvaluateJavaScriptFinished(IWebView webView, string result);
}

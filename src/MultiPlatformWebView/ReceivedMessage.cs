using System.Collections.Generic;

namespace MultiPlatformWebView
{
    /// <summary>
    /// メッセージ受信時のコールバック
    /// </summary>
    public delegate void ReceivedMessage(IWebView webView, string path, Dictionary<string, string> args);
}

// Stands in for the UniWebView web view plug-in, as the device's web view would load a page: Load reports the load as
// begun, fetches the address over HTTP (GET, with the header fields set) and, on the frame after the answer, reports it
// complete (a 2xx answer) or failed (no answer, or an error status, with its message); the page's own scripts run in a
// JavaScript interpreter (Jint), so EvaluatingJavaScript answers what the page's script returns. Nothing is drawn: the
// shown page's title, address and links are kept (PageTitle, currentUrl, Links). A finger on a link (TapLink) follows it:
// a link of the app's scheme ("uniwebview://path?key=value") goes to the app as the page's message (ReceiveMessage),
// another loads in the view.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

/// <summary>A message from a page: scheme://path?arg=value&amp;...</summary>
public struct UniWebViewMessage
{
    public string rawMessage;
    public string scheme;
    public string path;
    public Dictionary<string, string> args;

    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        scheme = string.Empty;
        path = string.Empty;
        args = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(rawMessage)) return;
        string rest = rawMessage;
        int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            scheme = rest.Substring(0, schemeEnd);
            rest = rest.Substring(schemeEnd + 3);
        }
        int q = rest.IndexOf('?');
        path = Uri.UnescapeDataString(q >= 0 ? rest.Substring(0, q) : rest);
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            string value = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
            args[key] = value;
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    public string url;
    public bool loadOnStart;
    public bool autoShowWhenLoadComplete;
    public UniWebViewEdgeInsets insets;

    static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    readonly Dictionary<string, string> headers = new Dictionary<string, string>();
    readonly Queue<Action> pending = new Queue<Action>();
    string current;
    Task<(bool ok, string error, string html)> loading;
    CancellationTokenSource cancel;
    Jint.Engine page;

    public string currentUrl { get { return current; } }
    /// <summary>The title of the page loaded last (its &lt;title&gt;), null before a page loads.</summary>
    public string PageTitle { get; private set; }
    /// <summary>The links of the page loaded last (each its text and address, as the page's HTML gives them).</summary>
    public List<KeyValuePair<string, string>> Links { get; } = new List<KeyValuePair<string, string>>();
    public bool isShowing { get; private set; }
    public bool verticalScrollBarShown { get; private set; } = true;
    public bool horizontalScrollBarShown { get; private set; } = true;
    public bool spinnerShownWhenLoading { get; private set; } = true;
    public IDictionary<string, string> HeaderFields { get { return headers; } }

    void Start()
    {
        if (loadOnStart) Load();
    }

    void Update()
    {
        int n = pending.Count;
        for (int i = 0; i < n && pending.Count > 0; i++) pending.Dequeue()();
        if (loading != null && loading.IsCompleted)
        {
            var result = loading.Result;
            loading = null;
            if (result.ok) OpenPage(result.html);
            if (OnLoadComplete != null) OnLoadComplete(this, result.ok, result.error);
            if (result.ok && autoShowWhenLoadComplete) Show(false);
        }
    }

    public void Load() { Load(url); }

    /// <summary>Starts loading an address: OnLoadBegin now, then the page is fetched; OnLoadComplete comes on the frame
    /// after its answer.</summary>
    public void Load(string aUrl)
    {
        Stop();
        url = aUrl;
        current = aUrl;
        if (OnLoadBegin != null) OnLoadBegin(this, aUrl);
        var request = new HttpRequestMessage(HttpMethod.Get, aUrl);
        foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
        cancel = new CancellationTokenSource();
        loading = Fetch(request, cancel.Token);
    }

    static async Task<(bool, string, string)> Fetch(HttpRequestMessage request, CancellationToken token)
    {
        try
        {
            using (var response = await s_Http.SendAsync(request, token))
            {
                string body = await response.Content.ReadAsStringAsync(token);
                if (!response.IsSuccessStatusCode) return (false, "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase, null);
                return (true, null, body);
            }
        }
        catch (Exception e) when (!(e is OperationCanceledException && token.IsCancellationRequested))
        {
            return (false, e.Message, null);
        }
    }

    // The loaded page: its title, and its inline scripts run in a fresh interpreter (a script that fails is left off, as
    // a browser goes on past it).
    void OpenPage(string html)
    {
        var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        PageTitle = title.Success ? System.Net.WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : string.Empty;
        Links.Clear();
        foreach (Match a in Regex.Matches(html, "<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            Links.Add(new KeyValuePair<string, string>(System.Net.WebUtility.HtmlDecode(Regex.Replace(a.Groups[2].Value, "<[^>]*>", "").Trim()), System.Net.WebUtility.HtmlDecode(a.Groups[1].Value)));
        page = new Jint.Engine();
        page.Execute("var window = this;");
        foreach (Match script in Regex.Matches(html, "<script[^>]*>(.*?)</script>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            try { page.Execute(script.Groups[1].Value); }
            catch (Exception e) { Debug.LogWarning("UniWebView: a script of " + current + " fails: " + e.Message); }
        }
    }

    /// <summary>Stops the load in progress (it reports nothing more).</summary>
    public void Stop()
    {
        pending.Clear();
        if (cancel != null) cancel.Cancel();
        cancel = null;
        loading = null;
    }

    public void Show(bool fade) { isShowing = true; }
    public void Hide(bool fade) { isShowing = false; }

    /// <summary>Runs a script in the page; its result (as text, empty for none, a failing script or no page) comes on the
    /// next frame.</summary>
    public void EvaluatingJavaScript(string javaScript)
    {
        string result = string.Empty;
        if (page != null)
        {
            try
            {
                var value = page.Evaluate(javaScript);
                result = value.IsUndefined() || value.IsNull() ? string.Empty : value.ToString();
            }
            catch (Exception e) { Debug.LogWarning("UniWebView: " + javaScript + " fails: " + e.Message); }
        }
        pending.Enqueue(() => { if (OnEvalJavaScriptFinished != null) OnEvalJavaScriptFinished(this, result); });
    }

    public void SetHeaderField(string key, string value)
    {
        if (key == null) return;
        if (value == null) headers.Remove(key); else headers[key] = value;
    }

    public void SetVerticalScrollBarShow(bool show) { verticalScrollBarShown = show; }
    public void SetHorizontalScrollBarShow(bool show) { horizontalScrollBarShown = show; }
    public void SetShowSpinnerWhenLoading(bool show) { spinnerShownWhenLoading = show; }
    public void CleanCache() { }

    /// <summary>A page sends the app a message (as a link with the app's scheme would).</summary>
    public void ReceiveMessage(string rawMessage)
    {
        if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
    }

    /// <summary>A finger on the page's link of this text or address: one of the app's scheme goes to the app as the page's
    /// message (on the next frame, as the native view sends it); another loads in the view (an address relative to the
    /// page's). False if the page has no such link.</summary>
    public bool TapLink(string link)
    {
        int i = Links.FindIndex(l => l.Key == link || l.Value == link);
        if (i < 0) return false;
        string href = Links[i].Value;
        if (href.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase)) pending.Enqueue(() => ReceiveMessage(href));
        else Load(new Uri(new Uri(current), href).ToString());
        return true;
    }

    /// <summary>The user asks to close the view (e.g. the back key); it hides unless a listener says no.</summary>
    public void RequestClose()
    {
        bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
        if (close) Hide(false);
    }

    public void ReceiveKeyCode(int keyCode)
    {
        if (OnReceivedKeyCode != null) OnReceivedKeyCode(this, keyCode);
    }
}

/// <summary>The plug-in's native side, reached by the name of the object that holds the view.</summary>
public static class UniWebViewPlugin
{
    /// <summary>Destroys the native view of the named object: its UniWebView components go.</summary>
    public static void Destroy(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return;
        foreach (UniWebView view in go.GetComponents<UniWebView>()) UnityEngine.Object.Destroy(view);
    }
}

// Stands in for the UniWebView web view plug-in. No page is fetched or shown: Load records the address and
// reports the load as begun and, on the next frame, as complete; pages' messages to the app
// ("uniwebview://path?key=value") can be handed in with ReceiveMessage.
using System;
using System.Collections.Generic;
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

    readonly Dictionary<string, string> headers = new Dictionary<string, string>();
    readonly Queue<Action> pending = new Queue<Action>();
    string current;

    public string currentUrl { get { return current; } }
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
    }

    public void Load() { Load(url); }

    /// <summary>Starts loading an address: OnLoadBegin now, OnLoadComplete (success) on the next frame.</summary>
    public void Load(string aUrl)
    {
        url = aUrl;
        current = aUrl;
        if (OnLoadBegin != null) OnLoadBegin(this, aUrl);
        pending.Enqueue(() =>
        {
            if (OnLoadComplete != null) OnLoadComplete(this, true, null);
            if (autoShowWhenLoadComplete) Show(false);
        });
    }

    public void Stop() { pending.Clear(); }

    public void Show(bool fade) { isShowing = true; }
    public void Hide(bool fade) { isShowing = false; }

    /// <summary>Runs a script in the page; with no page engine the result (on the next frame) is empty.</summary>
    public void EvaluatingJavaScript(string javaScript)
    {
        pending.Enqueue(() => { if (OnEvalJavaScriptFinished != null) OnEvalJavaScriptFinished(this, string.Empty); });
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

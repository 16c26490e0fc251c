/*
 * Opens a help page in an in-game web view and closes it again. Both public OpenWindow overloads
 * turn a category and an optional sub-path into a URL through ConvertURL. _OpenWindow then builds
 * the help window and a titled web view whose single close button calls CloseWindow. The web view
 * reference in _webView is the shared state that CloseWindow and OnDestroy both release.
 */
using UnityEngine;
using System;
using Network;

public class HelpWindow : PartsBase
{
	public enum HelpCategory
	{
		TOP,
		LIST,
		DETAIL,
	}
	
    public Action OnCloseWindow { get; set; }
    
	private DalnomexWebView _webView;

	static string HELP_RESOURCE_PATH = "Prefabs/Window/Help/HelpWindow";

	public static HelpWindow OpenWindow(GameObject parent)
	{
		// TOP ignores the sub-path, so the empty string here does not affect the URL.
		return OpenWindow(parent, HelpWindow.HelpCategory.TOP, string.Empty);
	}
	
	public static HelpWindow OpenWindow(GameObject parent, HelpWindow.HelpCategory category, string subPath="")
	{
		return _OpenWindow(parent, ConvertURL(category, subPath));
	}
	
	private static HelpWindow _OpenWindow(GameObject parent, string url)
	{
		// Without a parent nothing is created, and the caller receives null.
		if (parent == null)
		{
			Debug.LogError("need parent gameObject");
			return null;
		}
		
		var helpWindow = CreateSimple<HelpWindow>(parent, HELP_RESOURCE_PATH);
		helpWindow._webView = DalnomexWebView.Create(parent, url);
		helpWindow._webView.SetTitle<DalnomexWebView>(Localize.Get("ui.menu.help"))
		           .SetWebViewVerticalInset().AddButton<DalnomexWebView>(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, helpWindow.CloseWindow)
                   .Open();
        return helpWindow;
	}

	/// <summary>
	/// LIST and DETAIL append the sub-path after a slash. For example, DETAIL with "gacha_lucky"
	/// gives HELP_DETAIL_URL + "/gacha_lucky", and an empty sub-path leaves a trailing slash.
	/// Values outside the enum fall back to the top page.
	/// </summary>
	public static string ConvertURL(HelpCategory category, string subPath)
	{
		switch(category)
		{
		case HelpWindow.HelpCategory.TOP:
			return GameDefine.HELP_TOP_URL;
		case HelpWindow.HelpCategory.LIST:
			return string.Format("{0}/{1}", GameDefine.HELP_LIST_URL, subPath);
		case HelpWindow.HelpCategory.DETAIL:
			return string.Format("{0}/{1}", GameDefine.HELP_DETAIL_URL, subPath);
		default:
			return GameDefine.HELP_TOP_URL;
		}
	}

	private void CloseWindow()
	{
        // The close callback runs before the web view is closed and the window is destroyed.
        if (OnCloseWindow != null)
        {
            OnCloseWindow();
        }
        _webView.Close();
        // Clearing the field before Destroy makes OnDestroy skip a second Close.
        _webView = null;
        Destroy(gameObject);
	}

	private void OnDestroy()
	{
        if (_webView != null)
        {
            _webView.Close();
            _webView = null;
        }
	}
}

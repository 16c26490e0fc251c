/*
 * Each method passes its arguments unchanged to the window's generic method of the same name, with
 * T taken from the variable's own type, so a chain of calls keeps the caller's concrete window
 * type. No method adds any logic of its own.
 */
using System;
using UnityEngine;

/// <summary>
/// DalnomexCommonWindowBaseの組み立て用メソッドを、型引数を書かずに呼べるようにする拡張.
/// 受け取ったウィンドウの型をそのまま返すので、続けて呼び出せる.
/// </summary>
public static class DalnomexCommonWindowExtension
{
	public static T AddButton<T>(this T window, DalnomexWindowButton.ButtonSide side, string label, Action clickAction) where T : DalnomexCommonWindowBase
	{
		// In C# an applicable instance method wins over an extension method, so this call binds to
		// DalnomexCommonWindowBase's own generic AddButton. If the base no longer had a matching
		// method, the call would bind back to this extension and recurse without end. The same
		// holds for every method in this class.
		return window.AddButton<T>(side, label, clickAction);
	}

	public static T AddButton<T>(this T window, DalnomexWindowButton.ButtonSide side, DalnomexWindowButton.ButtonColor buttonColor, string label, Action clickAction, bool attachKeyBinding = false) where T : DalnomexCommonWindowBase
	{
		return window.AddButton<T>(side, buttonColor, label, clickAction, attachKeyBinding);
	}

	public static T AddButton<T>(this T window, DalnomexCommonWindowBase.ButtonType type, Action clickAction) where T : DalnomexCommonWindowBase
	{
		return window.AddButton<T>(type, clickAction);
	}

	public static T AddButton<T>(this T window, DalnomexButtonBase btnObj) where T : DalnomexCommonWindowBase
	{
		return window.AddButton<T>(btnObj);
	}

	public static T AddContents<T>(this T window, GameObject contents) where T : DalnomexCommonWindowBase
	{
		return window.AddContents<T>(contents);
	}

	public static T SetContentsAnchor<T>(this T window, GameObject contents) where T : DalnomexCommonWindowBase
	{
		return window.SetContentsAnchor<T>(contents);
	}

	public static T SetWindowSize<T>(this T window, int width, int height) where T : DalnomexCommonWindowBase
	{
		return window.SetWindowSize<T>(width, height);
	}

	public static T SetWindowSize<T>(this T window, DalnomexCommonWindowBase.WindowSize windowSize, int height) where T : DalnomexCommonWindowBase
	{
		return window.SetWindowSize<T>(windowSize, height);
	}

	public static T SetWindowSize<T>(this T window, DalnomexCommonWindowBase.WindowSize windowSize) where T : DalnomexCommonWindowBase
	{
		return window.SetWindowSize<T>(windowSize);
	}

	public static T SetTitle<T>(this T window, string titleText) where T : DalnomexCommonWindowBase
	{
		return window.SetTitle<T>(titleText);
	}

	public static T SetMessage<T>(this T window, string messageText) where T : DalnomexCommonWindowBase
	{
		return window.SetMessage<T>(messageText);
	}

	public static T SetMessage<T>(this T window, string messageText, Color labelColor) where T : DalnomexCommonWindowBase
	{
		return window.SetMessage<T>(messageText, labelColor);
	}
}

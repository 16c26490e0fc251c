/*
 * Keeps one shared registry of popup windows, keyed by popup name and holding each popup's depth,
 * and tracks the largest depth in use so overlay windows can be stacked above everything already
 * registered. The static register and remove methods all work on the singleton instance and refuse
 * any window once the application has started quitting. A name can be registered only once until
 * it is removed, and removing a window recomputes the largest depth from the windows that remain.
 */
using UnityEngine;
using System.Collections.Generic;

using TalsaRa;

/// <summary>
/// ウィンドウマネージャ.
///
///	1. グループ
///		１グループに対して、１つ画面表示可能.
/// </summary>
public class DalnomexWindowManager : MonoBehaviourSingleton<DalnomexWindowManager>
{
	// 深度設定の初期値
	private const int _DEPTH_START = 500;
	// ポップアップの深度加算値
	private const int _DEPTH_ADD = 100;

	// 動的生成したウィンドウを管理
	private Dictionary<string, int> _windowList = null;

	// 最大の深度を設定する
	private int _maxDepth = 0;

	/// <summary>
	/// Set in OnApplicationQuit and never cleared, so from then on every register or remove call
	/// returns false without touching the singleton instance.
	/// </summary>
	private static bool isShuttingDown = false;

	/// <summary>
	/// 管理しているウィンドウ数
	/// </summary>
	public int Count { get { return this._windowList.Count; } }

	/// <summary>
	/// アプリケーションが終了
	/// </summary>
	private void OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	/// <summary>
	/// 初期化時に呼び出されます。
	/// </summary>
	protected override void OnAwake()
	{
		// Keeps the manager and its registry alive across scene loads, so windows registered in
		// one scene stay tracked after a scene change.
		Object.DontDestroyOnLoad(this.gameObject);

		// Created here, so Count and the static methods depend on OnAwake having run; before that,
		// the dictionary is null.
		this._windowList = new Dictionary<string, int>();
	}

	/// <summary>
	/// ウィンドウを登録する
	/// </summary>
	public static bool RegistWindow<T>(T window) where T : CommonWindowBase, IDalnomexWindowManager
	{
		IDalnomexWindowManager dalnomexWindow = window as IDalnomexWindowManager;

		if (dalnomexWindow == null)
			return false;

		if (isShuttingDown)
			return false;

		// Registering a name that is already present is refused and logged, and neither the
		// registry nor _maxDepth changes.
		if (MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.ContainsKey(dalnomexWindow.popupName) == true)
		{
			Debug.LogError("Regist Popup failed: Duplicate");
			return false;
		}

		MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.Add(dalnomexWindow.popupName, dalnomexWindow.popupDepth);
		// _maxDepth only ever rises here; registering a lower depth leaves it unchanged.
		if (dalnomexWindow.popupDepth > MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth)
			MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth = dalnomexWindow.popupDepth;

		return true;
	}

	/// <summary>
	/// 別ウィンドウを重ねて登録する（アップデートやJS）
	/// </summary>
	public static bool RegistWindowOverlay<T>(T window) where T : CommonWindowBase, IDalnomexWindowManager
	{
		IDalnomexWindowManager dalnomexWindow = window as IDalnomexWindowManager;

		if (dalnomexWindow == null)
			return false;

		if (isShuttingDown)
			return false;

		// Example: with _maxDepth 0, an overlay at depth 0 is moved to 500; a second overlay at
		// depth 0 then gets 600. An overlay whose depth is already above the maximum keeps its own
		// depth and becomes the new maximum.
		if (dalnomexWindow.popupDepth <= MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth)
		{
			// 現在の渡す深度が自身の使用深度を超えた場合の対処
			if (MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth < _DEPTH_START)
			{
				MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth = _DEPTH_START;
			}
			else
			{
				MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth += _DEPTH_ADD;
			}

			dalnomexWindow.popupDepth = MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth;
		}
		else
		{
			MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth = dalnomexWindow.popupDepth;
		}

		if (MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.ContainsKey(dalnomexWindow.popupName) == true)
		{
			Debug.LogError("Regist Popup failed: Duplicate");
			return false;
		}

		MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.Add(dalnomexWindow.popupName, dalnomexWindow.popupDepth);

		return true;
	}

	/// <summary>
	/// ウィンドウを登録解除する
	/// </summary>
	public static bool RemoveWindow<T>(T window) where T : CommonWindowBase, IDalnomexWindowManager
	{
		IDalnomexWindowManager dalnomexWindow = window as IDalnomexWindowManager;
		if (dalnomexWindow == null)
			return false;

		if (isShuttingDown)
			return false;

		bool ret = MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.Remove(dalnomexWindow.popupName);

		// 最大深度を再計算する
		MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth = 0;
		// Rescanning the remaining depths lowers the maximum when the deepest window is removed;
		// if the registry becomes empty, the maximum is 0 and the next overlay starts again at
		// 500.
		foreach (var depth in MonoBehaviourSingleton<DalnomexWindowManager>.Instance._windowList.Values)
		{
			if (depth > MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth)
				MonoBehaviourSingleton<DalnomexWindowManager>.Instance._maxDepth = depth;
		}

		return true;
	}
}

/*
 * Extends NGUI's UIKeyBinding so that when several bindings are live, only the one with the
 * highest depth fires its click. Enabled instances register in a static list. A click checks the
 * instance's own visibility, skips while input is held or when the same key already fired this
 * frame, and then compares depth against every other active instance. Static helpers add Escape
 * bindings, switch between the two bindings with the highest raycast depth, and disable all
 * bindings while remembering one to restore. A lock flag makes these helpers leave bindings
 * disabled until it is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(UIWidget))]
public class DalnomexKeyBinding : UIKeyBinding
{
	/// <summary>
	/// This is the registry of currently enabled instances, maintained by OnEnable and OnDisable
	/// and scanned by _CheckTopDepth.
	/// </summary>
	private static List<DalnomexKeyBinding> mList = new List<DalnomexKeyBinding>();

	// 一時的に無効にするためのフラグ達
	private static DalnomexKeyBinding lastEnabledKeyBinding = null;
	/// <summary>
	/// This is set by LockKeyBindingEnabled. While it is true, newly added bindings stay disabled,
	/// and AllDisable and EnabledLast return without acting.
	/// </summary>
	private static bool dontEnabledKeyBinding = false;

	//直近で追加されたキーバインディング
	private static DalnomexKeyBinding lastAddedKeyBinding = null;

	/// <summary>
	/// This value is shared by all instances. It is set when a binding fires and reset in
	/// LateUpdate, so one key fires at most one binding per frame even though every instance
	/// receives OnBindingClick.
	/// </summary>
	private static KeyCode lastClickedKey = KeyCode.None;

	/// <summary>
	/// A higher value wins. If another active binding has an equal depth, both are blocked and a
	/// warning is logged.
	/// </summary>
	public int depth;

	private Collider _col;
	private UIWidget _widget;

	protected override void Start()
	{
		// These are cached in Start, so before Start runs CheckActive sees null and the binding
		// never fires.
		_col = GetComponent<Collider>();
		_widget = GetComponent<UIWidget>();
	}

	protected override void OnEnable()
	{
		mList.Add(this);
		base.OnEnable ();
	}

	protected override void OnDisable()
	{
		mList.Remove (this);
		base.OnDisable ();
	}

	/// <summary>
	/// Press events are deliberately ignored, and only the click path can fire this binding.
	/// </summary>
	protected override void OnBindingPress(bool press)
	{
	}

	protected override void OnBindingClick()
	{
		if (!CheckActive() || TalsaRa.InputManager.isDown)
		{
			return;
		}

		if(lastClickedKey == keyCode)
		{
			return;
		}

		if (_CheckTopDepth())
		{
			// This sends an OnClick message to this object's components. In
			// DalnomexAndroidBackKey, that object also carries the DalnomexButtonBase.
			UICamera.Notify(gameObject, "OnClick", null);
			lastClickedKey = keyCode;
		}
	}

	private void LateUpdate()
	{
		lastClickedKey = KeyCode.None;
	}

	/// <summary>
	/// This returns true only if no other active instance has a depth at or above this one. For
	/// example, at depth 2 with active others at 1 and 3, the 3 blocks it; with only a 1 active, it
	/// fires.
	/// </summary>
	private bool _CheckTopDepth()
	{
		if(mList != null)
		{
			for(int i = 0; i < mList.Count; ++i)
			{
				DalnomexKeyBinding keyBinding = mList[i];
				if(keyBinding == null || keyBinding == this)
				{
					continue;
				}

				if(!keyBinding.CheckActive())
				{
					continue;
				}

				int bindingDepth = keyBinding.depth;

				if(depth == bindingDepth)
				{
					Debug.LogWarningFormat(gameObject, "同じdepthのObjectが存在しています. : {0}, {1}", name, keyBinding.name);
				}

				if(depth <= bindingDepth)
				{
					return false;
				}
			}
		}

		return true;
	}

	private bool CheckActive()
	{
		// The check uses activeSelf rather than activeInHierarchy, so a parent being inactive is
		// not detected here. A widget or panel alpha of exactly 0 counts as hidden.
		if (_col == null || !_col.gameObject.activeSelf || !_col.enabled)
		{
			return false;
		}

		if (_widget == null || _widget.alpha == 0f || _widget.panel.alpha == 0f)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// This is only updated when AddAndroidBackKeyBinding creates a new component, not when it
	/// reuses an existing one.
	/// </summary>
	public static DalnomexKeyBinding GetLastAddedKeyBinding()
	{
		return lastAddedKeyBinding;
	}

	/// <summary>
	/// キーバインドのボタンを強制的に実行するのに使います.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public void ExecuteForceBindingClick()
	{
		// A forced click still passes through every check in OnBindingClick, including the depth
		// and same-frame checks.
		OnBindingClick();
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public void ExecuteForceBindingPress(bool pressed)
	{
		OnBindingPress(pressed);
	}

	/// <summary>
	/// デフォルトのAndroidBackKeyを追加します.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void AddAndroidBackKeyBinding(GameObject go, int depth)
	{
		// An existing component is reused, and only a new one gets PressAndClick and Escape. The
		// depth is overwritten in both cases.
		DalnomexKeyBinding keyBinding = go.GetComponent<DalnomexKeyBinding>();
		if (keyBinding == null)
		{
			keyBinding = go.AddComponent<DalnomexKeyBinding>();
			keyBinding.action = Action.PressAndClick;
			keyBinding.keyCode = KeyCode.Escape;
			lastAddedKeyBinding = keyBinding;
		}
		keyBinding.depth = depth;

		// While locked, the binding is left disabled and remembered, so
		// EnabledLastEnabledKeyBinding can restore it after unlocking.
		if (dontEnabledKeyBinding)
		{
			keyBinding.enabled = false;
			lastEnabledKeyBinding = keyBinding;

		}
		else
		{
			keyBinding.enabled = true;
		}
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void DisableAndroidBackKeyBinding(GameObject go)
	{
		// This binding, found on go or its children, only decides which of the top two bindings
		// stays enabled. It may be null.
		DalnomexKeyBinding keyBinding = go.GetComponent<DalnomexKeyBinding>();
		if(keyBinding == null)
		{
		    keyBinding = go.GetComponentInChildren<DalnomexKeyBinding>();
		}



		// The scan covers the whole NGUI root and ranks bindings by NGUI raycast depth, not by
		// their depth field.
		DalnomexKeyBinding[] keyBindings = NGUITools.GetRoot(go).GetComponentsInChildren<DalnomexKeyBinding>();
		if(keyBindings == null || keyBindings.Length < 1)
		{
			return;
		}

		// depth値が一番高いものと二番目に高いものを探す
		DalnomexKeyBinding topDepthBinding = null;
		DalnomexKeyBinding secondDepthBinding = null;
		int topDepth = -1;
		int secondDepth = -1;
		// For example, raycast depths 5, 8 and 3 give top 8 and second 5. A later 8 that ties the
		// top is not greater, so it becomes the second.
		foreach (DalnomexKeyBinding binding in keyBindings)
		{
			int depth = NGUITools.CalculateRaycastDepth(binding.gameObject);

			if (topDepth < depth)
			{
				secondDepthBinding = topDepthBinding;
				secondDepth = topDepth;

				topDepth = depth;
				topDepthBinding = binding;
			}
			else
			{
				if(secondDepth < depth)
				{
					secondDepthBinding = binding;
					secondDepth = depth;
				}
			}
		}

		// While locked, only the top binding is recorded for later restoring, and no enabled state
		// changes.
		if (dontEnabledKeyBinding)
		{
			lastEnabledKeyBinding = topDepthBinding;
			return;
		}

		// With a single binding, it is enabled only when go has no binding of its own.
		if(keyBindings.Length == 1)
		{

			keyBindings[0].enabled = keyBinding == null;
			if(keyBinding == null)
			{
				lastEnabledKeyBinding = null;
			}
			return;
		}

		// If go owns the top binding, that one is turned off and the second takes over. Otherwise
		// the top is enabled and the second is disabled.
		if(keyBinding != null && keyBinding.gameObject.Equals(topDepthBinding.gameObject))
		{
			topDepthBinding.enabled = false;
			secondDepthBinding.enabled = true;
		}
		else
		{
			topDepthBinding.enabled = true;
			secondDepthBinding.enabled = false;
		}

		lastEnabledKeyBinding = null;
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void AllDisableAndroidBackKeyBinding()
	{
		if(dontEnabledKeyBinding)
		{
			return;
		}
		lastEnabledKeyBinding = null;

		// Only the last enabled binding in the order FindObjectsOfType returns is remembered,
		// although every enabled one is disabled.
		DalnomexKeyBinding[] backKeys = FindObjectsOfType<DalnomexKeyBinding>();
		if(backKeys == null || backKeys.Length < 1)
		{
			return;
		}

		foreach(var backKey in backKeys)
		{
			if(backKey.enabled)
			{
				lastEnabledKeyBinding = backKey;
				backKey.enabled = false;
			}
		}
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void EnabledLastEnabledKeyBinding()
	{
		if(dontEnabledKeyBinding)
		{
			return;
		}

		// This restores the single remembered binding and clears the record, so a second call does
		// nothing.
		if(lastEnabledKeyBinding != null)
		{
			lastEnabledKeyBinding.enabled = true;
			lastEnabledKeyBinding = null;
		}
	}

	/// <summary>
	/// 全部止める
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void LockKeyBindingEnabled()
	{
		
		// The order matters here. AllDisable returns early once the lock flag is set, so it must
		// run before the flag is set.
		AllDisableAndroidBackKeyBinding();
		dontEnabledKeyBinding = true;
	}

	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	public static void UnLockKeyBindingEnabled()
	{
		// Unlocking re-enables nothing itself. EnabledLastEnabledKeyBinding can then restore the
		// binding remembered while locked.
		dontEnabledKeyBinding = false;
	}
}

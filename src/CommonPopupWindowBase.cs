/*
 * Base popup window that adds a one-time Init step, anchor setup, a delayed close button and
 * optional closing on background tap on top of the common window. Subclasses must call Init before
 * the open or close coroutines run; otherwise CheckInit logs an error and those coroutines stop at
 * once.
 */
using UnityEngine;
using System.Collections;

public class CommonPopupWindowBase : TalsaRa.CommonWindowBase
{
	protected UIAnchor _anchor;
	private bool _isInit = false;

	protected bool _isCloseStart = false;

	private bool _isBgTapClose = true;
	private bool _isShowCloseButton = true;

	public bool isShowCloseButton
	{
		set { _isShowCloseButton = value; }
	}

	public bool isBgTapClose
	{
		set { _isBgTapClose = value; }
	}


	private void OnDestroy()
	{
		_OnDestroy();
	}


	/// <summary>
	/// A second call does nothing. An existing UIAnchor is reused; otherwise one is added.
	/// </summary>
	protected void Init()
	{
		if (!_isInit)
		{
			//初期化
			//frontHitAreaの初期化
			SetFrontHitArea(true, -100f);

			_isInit = true;

			_anchor = GetComponent<UIAnchor>();
			if (_anchor == null)
			{
				_anchor = gameObject.AddComponent<UIAnchor>();
			}
		}
	}

	protected override IEnumerator OpenAnimation()
	{
		if (!CheckInit()) yield break;

		_anchor.relativeOffset = Vector2.zero;

		// The base animation is started but not awaited, so the steps below run at once.
		StartCoroutine(base.OpenAnimation());

		if (_isShowCloseButton)
		{
			StartCoroutine(ShowCloseButtonCoroutine(0.2f));//ボタンを遅らせて出す	
		}


		SetFrontHitArea(false); //前面を隠す
		// The setters take effect only if used before opening, because the flags are read only
		// here.
		if(_isBgTapClose) backClick = () => { Close(); };
	}

	public IEnumerator ShowCloseButtonCoroutine(float delay)
	{
		yield break;
	}

	// ウインドウ閉じるアニメーション
	protected override IEnumerator CloseAnimation()
	{
		if (!CheckInit()) yield break;
		// _isCloseStart is never cleared, so only the first close call gets past this check.
		if (_isCloseStart) yield break;

		_isCloseStart = true;
	}

	protected bool CheckInit()
	{
		if (!_isInit)
		{
			Debug.LogError("no init");
			return false;
		}

		return true;
	}

	protected virtual void _OnDestroy()
	{
	}
}

/*
 * Turns a group of UI widgets into a button that tints them while held, plays a release sound
 * effect, and reports click, press, release and long press through assignable callbacks. The base
 * class calls Press, Release, Click and OnUpdate. Press arms a long-press timer, and OnUpdate
 * fires it once after the threshold or cancels it on drag. Firing it blocks the Click that
 * follows. Colour and alpha fades share one DOTween sequence, and each widget's earlier value is
 * saved per widget so ResetColor and ResetAlpha can restore it.
 */
using UnityEngine;
using DG.Tweening;
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using System.Collections.Generic;

/// <summary>
/// ボタン操作時、押した相手の色を変える。長押しコールバックもある。
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class DalnomexButtonBase : UIButtonCore
{
	/// <summary>
	/// 長押しの初期しきい値時間
	/// </summary>
	public const float DEFAULT_LONG_PRESS_THRESHOLD_TIME = 1f;
	
	/// <summary>
	/// 長押し遷移の許容値
	/// </summary>
	public const float LONG_PRESS_DELTA_LENGTH = 10.0f;
	
	// ================================================================================= //	
	// private properties
	// ================================================================================= //	
	protected Dictionary<UIWidget, float> _originalAlphaDic = null;
	/// <summary>
	/// Keyed by widget and filled by SetColor; ResetColor and OnDisable look up the same widgets to
	/// restore their colours.
	/// </summary>
	protected Dictionary<UIWidget, Color> _originalColorDic = null;

	// ================================================================================= //	
	// callback
	// ================================================================================= //	
	/// <summary>
	/// クリック時のコールバック
	/// </summary>
	protected Action _onClick = null;
	/// <summary>
	/// プレス時のコールバック
	/// </summary>
	protected Action _onPress = null;
	/// <summary>
	/// リリース時のコールバック
	/// </summary>
	protected Action _onRelease = null;
	/// <summary>
	/// 長押し時のコールバック
	/// </summary>
	protected Action _onLongPress = null;

	/// <summary>
	/// SE再生タイプ
	/// </summary>
	public ButtonSEType playSEType = ButtonSEType.OK;
	
	/// <summary>
	/// ボタン(コライダー)の個別のリリース処理が有効か無効かを設定する
	/// 遷移直後SE2度 等防止
	/// </summary>
	private bool _enabledCollider = true;
	/// <summary>
	/// ボタン(コライダー)の有効無効を設定する
	/// </summary>
	public bool enabledCollider
	{
		get{
			return _enabledCollider;
		}
		set{
			// Besides calling the base Enabled or Disable, this flag gates Click and Press.
			if (value) {
				Enabled ();
				_enabledCollider = true;
			} else {
				Disable ();
				_enabledCollider = false;
			}
		}
	}

	/// <summary>
	/// Widget参照を返す。
	/// </summary>
	private UIWidget _widget = null;
	public UIWidget widget
	{
		get {
			// Looked up once and cached; if no UIWidget is found, this stays null and the lookup
			// runs again on every get.
			if (_widget == null) {
				this._widget = this.GetComponent<UIWidget> ();
			}
			return this._widget;
		}
	}

	// ================================================================================= //	

	/// <summary>
	/// ボタン通常時の色。
	/// </summary>
	private Color _color = Color.white;
	/// <summary>
	/// ボタン通常時の色。
	/// </summary>
	public Color BaseColor
	{
		get {
			return _color;
		}

		set {
			_color = value;
			// Applied at once to every widget in _ui, with no tween.
			foreach (var target in _ui) {
				target.color = _color;
			}
		}
	}

    /// <summary>
    /// ボタン押下時の色。
    /// </summary>
    private Color _PRESS_UI_COLOR = new Color(148/255f, 148/255f, 148/255f);
	/// <summary>
	/// SetColor multiplies this into each widget's current colour, so 148/255 (about 0.58) darkens
	/// a white widget to about (0.58, 0.58, 0.58).
	/// </summary>
	protected virtual Color PRESS_UI_COLOR{
		get{
			return this._PRESS_UI_COLOR;
		}
	}

	/// <summary>
	/// ボタン押下時の色に変更するか
	/// </summary>
	protected virtual bool isPressChangeColor {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// 長押しの閾値時間
	/// </summary>
	protected float _longPressThresholdTime = DEFAULT_LONG_PRESS_THRESHOLD_TIME;
	/// <summary>
	/// 長押しの閾値時間
	/// </summary>
	public float longPressThresholdTime
	{
		get {
			return _longPressThresholdTime;
		}
		set {
			_longPressThresholdTime = value;
		}
	}
	
	/// <summary>
	/// 長押し時のクリック可否
	/// </summary>
	private bool _isClickable = true;

	protected override void OnAwake()
	{
		_enabledCollider = true;
	}
	
	/// <summary>
	/// 初期化。
	/// </summary>
	protected override void OnStart()
	{
		// colliderのサイズ補正。
		BoxCollider collider = this.GetComponent<BoxCollider>();
		// A collider left at exactly one unit on each axis is treated as unsized and fitted to the
		// widget's bounds.
		if (collider != null && collider.size == Vector3.one && widget != null) {
			widget.autoResizeBoxCollider = true;
			widget.ResizeCollider();
		}
	}
	
	protected override void OnUpdate()
	{
		if ( _isLongPress )
		{
			// Example: with the default 1 second threshold, holding still for 1 second fires the
			// long press, while a total drag of 10 or more first cancels it. Either branch clears
			// _isLongPress, so it fires at most once per press.
			if( InputManager.pressRealTime >= _longPressThresholdTime )
			{
				OnLongPressPreTask();
				if (_onLongPress != null)
				{
					// The click after release is suppressed only when a handler is assigned, and
					// the flag stays false until the next Press.
					_isClickable = false;
					this._onLongPress.InvokeSafe();
				}
				_isLongPress = false;
			}
			else if( InputManager.totalDelta.magnitude >= LONG_PRESS_DELTA_LENGTH )
			{
				_isLongPress = false;
			}
		}
	}

	public Action onClick{
		set {this._onClick = value;}
	}

	public Action onPress{
		set {this._onPress = value;}
	}

	public Action onRelease{
		set {this._onRelease = value;}
	}

	public Action onLongPress{
		set {this._onLongPress = value;}
	}

	
	protected override void DestroyContent()
	{
		base.DestroyContent();
		ClearTweens();
	}

	private bool _isLongPress;
	protected sealed override void Click()
	{
		if (!_enabledCollider) {
			return;
		}
		
		if (this._isClickable)
		{
			OnClickPreTask();
			this._onClick.InvokeSafe();
		}
	}
	
	protected sealed override void Press()
	{
		if (!_enabledCollider) {
			return;
		}
		
		if (isPressChangeColor) { 
			SetColor(PRESS_UI_COLOR);
		}
		OnPressPreTask();
		this._onPress.InvokeSafe();
		// Re-arms both flags on each press, so a long press from the previous press no longer
		// blocks clicks.
		_isLongPress = _isClickable = true;
	}
	
	protected sealed override void Release()
	{
		// Release does not check _enabledCollider, so the colour reset, sound and release callback
		// still run.
		if (isPressChangeColor) { 
			ResetColor();
		}
		PlaySERelease();
		OnReleasePreTask();
		this._onRelease.InvokeSafe();
		_isLongPress = false;
	}
	protected virtual void OnClickPreTask(){}
	protected virtual void OnPressPreTask(){}
	protected virtual void OnReleasePreTask(){}
	protected virtual void OnLongPressPreTask(){}

	protected void PlaySERelease()
	{
		string seName = this.GetSEName();
		
		// Types mapped to no sound, such as NONE, return here silently.
		if (string.IsNullOrEmpty (seName)) {
			return;
		}

		SoundManager.PlaySE (DalnomexResourceDefine.SE.Common.GROUP_NAME, seName, 9);
	}

	protected Sequence _seq = null;
	protected virtual void SetColor(Color color)
	{
		if (_ui == null)
		{
			return;
		}
		
		if (_originalColorDic == null)
		{
			_originalColorDic = new Dictionary<UIWidget, Color>();
		}
		
		// Kill(true) completes any running tween first, so the colours recorded below are finished
		// values rather than mid-fade ones.
		ClearTweens();
		Array.ForEach(_ui, ui => {
			this._originalColorDic[ui] = ui.color;
			// All widgets fade together over 0.16 seconds, joined into one sequence by
			// RegisterTween.
			RegisterTween(DOTween.To(() => ui.color, val => ui.color = val, color * ui.color, 0.16f).SetEase(Ease.OutCubic));
		});
		_seq.Play();
	}
	
	// 元の色に戻すアニメーションを追加。
	protected virtual void ResetColor()
	{
		if (_ui == null)
		{
			return;
		}

		// Completes any unfinished press tint, then fades each widget back to the colour SetColor
		// saved.
		ClearTweens();
		if (this._originalColorDic != null)
		{
			Array.ForEach(_ui, ui => {
				Color originalColor = this._originalColorDic[ui];
				RegisterTween(DOTween.To(() => ui.color, val => ui.color = val, originalColor, 0.16f).SetEase(Ease.OutCubic));
			});
			_seq.Play();
		}
	}
	
	protected void SetAlpha(float alpha)
	{
		if (_originalAlphaDic == null)
		{
			_originalAlphaDic = new Dictionary<UIWidget, float>();
		}
		
		if (_ui == null)
		{
			return;
		}
		
		ClearTweens();
		Array.ForEach(_ui, ui => {
			// Each call overwrites the saved alpha, so ResetAlpha restores the value seen by the
			// most recent SetAlpha.
			this._originalAlphaDic[ui] = ui.alpha;
			RegisterTween(DOTween.To(() => ui.alpha, val => ui.alpha = val, alpha, 0.16f).SetEase(Ease.OutCubic));
		});
		_seq.Play();
	}
	
	protected void RegisterTween(Tween tw)
	{
		if (_seq == null) {
			this._seq = DOTween.Sequence();
			// The first tween starts a new sequence that ignores Time.timeScale; later tweens are
			// joined so they run in parallel rather than one after another.
			this._seq.Append(tw)
				.SetUpdate(UpdateType.Normal, true);
		} else {
			this._seq.Join(tw);
		}      
	}
	
	protected void ClearTweens()
	{
		if(this._seq != null){
			// Passing true snaps tweens to their end values before killing them, so widgets are
			// not left mid-fade.
			this._seq.Kill(true);
			this._seq = null;
		}
	}
	
	protected void ResetAlpha()
	{
		if (_ui == null)
		{
			return;
		}

		this.ClearTweens();
		
		// Unlike the colour restore, alpha is set at once with no tween. Null widgets are skipped,
		// and a missing dictionary logs one error per widget.
		for (int i = 0; i < _ui.Length; i++)
		{
			if (_originalAlphaDic != null)
			{
				if (_ui[i] == null) {
					continue;
				}

				float originalAlpha = this._originalAlphaDic[_ui[i]];
				this._ui[i].alpha = originalAlpha;
			}
			else
			{
				Debug.LogError("Non Original Alpha Dictionary.");
			}
		}
	}
	
	/// <summary>
	/// プレハブかぶせ時などでウィジェット深度を後から調整するときに使う
	/// </summary>
	public virtual void AddDepth(int depth)
	{
		// Adds an offset rather than setting depth, so an offset of 2 moves widgets at depths 5
		// and 7 to 7 and 9.
		Array.ForEach(_ui, ui => ui.depth += depth);
	}
	
	/// <summary>
	/// SE名を取得。
	/// </summary>
	public string GetSEName()
	{
		switch (playSEType)
		{
		// OK and NEXT share one sound; NONE falls to default and yields null.
		case ButtonSEType.OK:
		case ButtonSEType.NEXT:
			return DalnomexResourceDefine.SE.Common.OK;

		case ButtonSEType.BACK:
			return DalnomexResourceDefine.SE.Common.BACK;
			
		case ButtonSEType.ERROR:
			return DalnomexResourceDefine.SE.Common.ERROR;
			
		case ButtonSEType.SWITCH:
			return DalnomexResourceDefine.SE.Common.CHANGE;

		case ButtonSEType.POPUP:
			return DalnomexResourceDefine.SE.Common.POPUP;

		default:
			return null;
		}
	}

	/// <summary>
	/// ボタンの個別無効化処理
	/// </summary>
	public void SetActiveCollider(bool active) {
		if (active) {
			// Changes only the base state and leaves _enabledCollider as it is.
			Enabled ();
		} else {
			Disable ();
		}
	}
	
	#region SEタイプ
	public enum ButtonSEType
	{
		OK,
		BACK,
		NEXT,
		ERROR,
		SWITCH,
		POPUP,
		NONE,
	}

	#endregion
	#region Unity

	/// <summary>
	/// ボタン無効化時の処理
	/// </summary>
	void OnDisable() {
		// Kill without completion leaves the tint where it stopped, so the colours saved by
		// SetColor are written back directly.
		if (this._seq != null) {
			// 強制終了時にDestroyしてくれないので強制Destroy
			this._seq.Kill();
			this._seq = null;
			// 色だけ戻す
			if (_originalColorDic != null)
			{
				Array.ForEach(_ui, ui => {
					ui.color = _originalColorDic[ui];
				});
				_seq.Play();
			}
		}
	}

	#endregion
}

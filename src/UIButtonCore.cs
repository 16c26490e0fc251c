/*
 * Base for NGUI buttons: Unity's Awake, Start, Update and OnDestroy are kept private here and
 * forward to the virtual OnAwake, OnStart, OnUpdate and DestroyContent, so subclasses hook in
 * through those. Awake fills _ui before calling OnAwake, so a subclass can already use the widget
 * list there.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// ボタンの土台. NGUIのタッチ通知(OnPress/OnClick)を受けて、押下・解放・クリックを派生クラスに渡す.
/// ボタンの有効・無効はコライダーのオン・オフで切り替える(無効の間はタッチが届かない).
/// </summary>
public abstract class UIButtonCore : MonoBehaviourExtend
{
	/// <summary>
	/// 押下時の色変えなどの対象にするウィジェット. 未設定なら自分と子のウィジェットを使う.
	/// </summary>
	[SerializeField]
	protected UIWidget[] _ui;

	private Collider _buttonCollider;

	protected Collider buttonCollider
	{
		get
		{
			if (_buttonCollider == null)
			{
				_buttonCollider = GetComponent<Collider>();
			}
			return _buttonCollider;
		}
	}

	private void Awake()
	{
		// A list set in the inspector is kept; only a missing or empty one is replaced, and
		// passing true also collects widgets on inactive children and on this object itself.
		if (_ui == null || _ui.Length == 0)
		{
			UpdateUIWidgetList();
		}
		OnAwake();
	}

	/// <summary>
	/// 対象ウィジェットを自分と子のウィジェットで取り直す(子にウィジェットが増えた時に呼ぶ)
	/// </summary>
	public void UpdateUIWidgetList()
	{
		_ui = GetComponentsInChildren<UIWidget>(true);
	}

	private void Start()
	{
		OnStart();
	}

	private void Update()
	{
		OnUpdate();
	}

	private void OnDestroy()
	{
		DestroyContent();
	}

	/// <summary>
	/// NGUIから押下・解放時に呼ばれる
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			Press();
		}
		else
		{
			Release();
		}
	}

	/// <summary>
	/// NGUIからクリック時に呼ばれる
	/// </summary>
	private void OnClick()
	{
		Click();
	}

	protected virtual void OnAwake() {}
	protected virtual void OnStart() {}
	protected virtual void OnUpdate() {}
	protected virtual void DestroyContent() {}

	protected abstract void Click();
	protected abstract void Press();
	protected abstract void Release();

	/// <summary>
	/// ボタンを押せるようにする
	/// </summary>
	public virtual void Enabled()
	{
		// Without a Collider both Enabled and Disable do nothing; the lookup is cached once a
		// collider is found.
		if (buttonCollider != null)
		{
			buttonCollider.enabled = true;
		}
	}

	/// <summary>
	/// ボタンを押せないようにする
	/// </summary>
	public virtual void Disable()
	{
		if (buttonCollider != null)
		{
			buttonCollider.enabled = false;
		}
	}
}

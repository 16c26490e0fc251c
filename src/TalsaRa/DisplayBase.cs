/*
 * DisplayChangeParameter carries the runtime type of the display being left, plus an optional
 * payload. DisplayBase is the base for screens swapped by DisplayChanger. Each display keeps its
 * own GameObject active and is placed through a UIAnchor. The change logics move the anchor's
 * relativeOffset between 0 (on screen) and values such as ±1 or 2 (off screen). They call the
 * Disable hooks on the old display and the Enable hooks on the new one, setting Parameter just
 * before the new one's OnEnableStartCoroutine.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;

namespace TalsaRa
{
    /// <summary>
    /// シーン変更ロジックの引数となるクラスです。内部でも外部からも値の参照のみが可能です。参照先でダウンキャストして使って下さい。
    /// 
    /// 参照先クラスの実装は下記を参考にしてください。
    /// public class HogeChangeParameter : IDisplayChangeParameter
    /// {
    ///     public HogeChangeParameter(引数)
    ///     {
    ///     }
    /// }
    /// 
    /// 使用例
    /// (to class).OnEnableStart()
    /// {
    ///     var hogeParameter = (HogeChangeParameter)Parameter.parameter;
    /// }
    /// 
    /// </summary>
    public class DisplayChangeParameter
    {

        public DisplayChangeParameter(System.Type type, IDisplayChangeParameter parameter)
        {
            fromDisplayType = type;
            this.parameter = parameter;
        }

        /// <summary>
        /// Filled from the from display's GetType(), so it holds the concrete subclass of the
        /// screen being left.
        /// </summary>
        public System.Type fromDisplayType { get; private set; }

        /// <summary>
        /// 参照先でダウンキャストを行って、各種引数として使って下さい。
        /// </summary>
        public IDisplayChangeParameter parameter { get; private set; }
    }
}

/// <summary>
/// ビューの構成単位です。
/// 消去可能な画面を切り替えを伴って構成してください。
/// シーンの変更が必要な場合は、このクラスをベースに改築してください。
/// 
/// このクラスのままだとキャラ設定やランキングなどの特定のボックス同士の切り替えに利用してください。
///
/// 注)このアプリでは、タブ切り替え以外のこのクラス包含の画面遷移は禁止です。もしどうしてもタブ以外で行きたくなったら上位層でやりましょう。
///
/// 初期化段階でOnAwake(), OnStart()のタイミングはとれます。
/// 表示状態変更の際には、OnEnableStart(), OnEnableComplete(), OnDisableStart(), OnDisableComplete()を条件に応じてオーバーライドしてください。
/// OnUpdateは、ゲームループでのupdateタイミングで呼ばれる可能性があります。可能な限り使用しないで下さい。
/// 
/// public virtual System.Collections.IEnumerator OnEnableStartCoroutine()
/// public virtual IEnumerator OnDisableStartCoroutine()
/// もオーバーライドできます。オーバーライドしない場合は、それぞれOnEnableStart(), OnDisableStart()が呼ばれます。
/// </summary>
public abstract class DisplayBase : MonoBehaviourExtend
{

    #region Anchor

    /// <summary>
    /// Cached by the first InitAnchor call, so later calls reuse the same anchor.
    /// </summary>
    private UIAnchor _displayAnchor;

    public UIAnchor GetDisplayAnchor()
    {
        InitAnchor();
        return _displayAnchor;
    }

    private void InitAnchor()
    {
        if (_displayAnchor == null)
        {
            _displayAnchor = GetComponent<UIAnchor>();
            if (_displayAnchor == null)
            {
                _displayAnchor = gameObject.AddComponent<UIAnchor>();
            }
            // runOnlyOnce false keeps the anchor reapplying its offset, so later changes to
            // relativeOffset, including the change logics' tweens, actually move the display.
            _displayAnchor.runOnlyOnce = false;

            int displayLayer = MonoBehaviourSingleton<ScreenManager>.Instance.uiLayer.value;
            // Picks the lowest set bit of the UI layer mask. For example, a mask value of 0x20
            // gives i = 5 and the camera for layer 5. With an empty mask no camera is assigned.
            for (int i = 0; i < 32; i++)
            {
                if ((displayLayer & (1 << i)) != 0)
                {
                    _displayAnchor.uiCamera = NGUITools.FindCameraForLayer(i);
                    break;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The public setter lets change logics hand in the wrapped parameter before
    /// OnEnableStartCoroutine; only subclasses can read it.
    /// </summary>
    public DisplayChangeParameter Parameter { protected get; set; }

    private UIPanel _panel;

    /// <summary>
    /// Activeの有無はこれを参照して下さい。
    /// </summary>
    public bool DisplayActive { get; private set; }

    private void Awake()
    {
        UIAnchor anchor = GetDisplayAnchor();
        // Starts two container widths to the right, off screen, until a change logic moves the
        // offset to zero.
        anchor.relativeOffset = new Vector2(2f, 0f);
        OnAwake();
    }

    private void Start()
    {
        OnStart();
    }

    private void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// このオブジェクト自体はアクティブにしたまま、子の表示状態を切り替えます。
    /// </summary>
    public void SetActive(bool active)
    {
        //panelの状態変更はRendererへのenableのみを行う
        if (_panel == null)
        {
            _panel = GetComponent<UIPanel>();
        }
        if (_panel != null)
        {
            _panel.enabled = active;
        }

        // The object itself stays active so this component, and coroutines the change logics start
        // on it, keep running. Only direct children are toggled.
        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(active);
        }

        //DisplayActiveの切り替えを最後に行う
        DisplayActive = active;
    }


    #region Override(as event)
    /// <summary>
    /// 本クラス生成時(Awake)に自動呼び出し。
    /// このコンテンツ全体を初期化するときのみ呼び出します。
    /// 通常の切り替えで呼ばれるタイミングではありませんので注意して下さい。
    /// このコンテンツのためにインスタンスを新たに生成する必要があるならば、上位シーンでインスタンスを生成してください。
    /// </summary>
    public virtual void OnAwake()
    {
    }

    /// <summary>
    /// 本クラス生成時(Start)に自動呼び出し。
    /// このコンテンツ全体を初期化するときのみ呼び出します。
    /// 通常の切り替えで呼ばれるタイミングではありませんので注意して下さい。
    /// </summary>
    public virtual void OnStart()
    {
    }

    /// <summary>
    /// Unityのゲームループで確実に使用する更新メソッド。
    /// できる限り使用しないよう、Enable周りの処理で使うのを義務とします。
    /// </summary>
    public virtual void OnUpdate()
    {
    }

    /// <summary>
    /// シーンチェンジが始まったタイミングで呼ばれます。
    /// </summary>
    public virtual void OnEnableStart()
    {
    }

    public virtual IEnumerator OnEnableStartCoroutine()
    {
        // By default this runs the plain hook and finishes at once, so a changer waiting on it
        // continues in the same frame.
        OnEnableStart();
        yield break;
    }

    /// <summary>
    /// シーンチェンジが完了したタイミングで呼ばれます。
    /// </summary>
    public virtual void OnEnableComplete()
    {
    }

    /// <summary>
    /// シーンチェンジ開始のタイミングで前のシーンに送られるメッセージです。
    /// </summary>
    public virtual void OnDisableStart()
    {
    }

    public virtual IEnumerator OnDisableStartCoroutine()
    {
        OnDisableStart();
        yield break;
    }

    /// <summary>
    /// シーンチェンジ完了のタイミングで前のシーンに送られるメッセージです。
    /// </summary>
    public virtual void OnDisableComplete()
    {
    }
    #endregion
}

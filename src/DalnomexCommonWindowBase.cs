/*
 * Builds the common popup window from one shared prefab and drives it from setup through opening
 * to closing. On wake the window starts fully transparent, registers itself with
 * DalnomexWindowManager, finds its base sprite, title, message and bottom border children, and
 * creates a background under its root object. Callers then chain AddButton, AddContents, SetTitle,
 * SetMessage and SetWindowSize, each of which returns the same window cast to T. Opening runs
 * SetupWindow first: it hides an empty title or message, adds a default close button unless a
 * typed button was added, and shifts child panel depths by popupDepth, before the fade-zoom plays.
 * Closing turns off button colliders before fading out, and OnCloseAction is invoked from the
 * closeEnd callback set on wake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

public class DalnomexCommonWindowBase : CommonWindowBase, IDalnomexWindowManager {
    //!! Please do not update the size directly.
    public const int WINDOW_L_WIDTH   = 524;
    public const int WINDOW_L_HEIGHT  = 820;
    public const int WINDOW_M_WIDTH   = 524;
    /// <summary>
    /// The M and S heights are only used as the height given by the one-argument SetWindowSize.
    /// </summary>
    public const int WINDOW_M_MIN_HEIGHT = 506;
    public const int WINDOW_S_WIDTH   = 398;
    public const int WINDOW_S_MIN_HEIGHT = 348;
    
    /// <summary>
    /// SIZE_BILLING has no width case in SetWindowSize, so only its height changes (800 + 15 + 4 =
    /// 819) and the width stays as the prefab has it.
    /// </summary>
    public enum WindowSize {
        SIZE_S,
        SIZE_M,    //This is basic size anime window
        SIZE_L,    //This is special size anime window
        SIZE_WEB,  //This is set window by web frame
        SIZE_BILLING, //課金ポップアップ専用
    }

    /// <summary>
    /// Both CreateCommonWindow and Create&lt;T&gt; load this path, so subclasses share the same
    /// prefab.
    /// </summary>
    private const string WINDOW_BASE_PREFAB = "Prefabs/Window/DalnomexCommonWindow/DalnomexCommonWindowBase";

    public const int WINDOW_SIMPLE_HEIGHT = 184;
    /// <summary>
    /// Applied to the base sprite only for SIZE_WEB.
    /// </summary>
    public static readonly Vector3 WINDOW_WEB_POSITION = new Vector3(0, -4, 0);
    /// <summary>
    /// x and y are added to the content width, z and w to the content height.
    /// </summary>
    private static readonly Vector4 WINDOW_DECORATION = new Vector4(9, 9, 15, 4);
    /// <summary>
    /// x and y are the left and right content anchor offsets, z the bottom and w the top; bottom
    /// 112 leaves room for buttons, which sit 22 to 96 above the bottom.
    /// </summary>
    private static readonly Vector4 CONTENT_MARGIN = new Vector4(9, -9, 112, -72);

    public UISprite baseSprite;
    protected WindowTitle _windowTitle;
    protected UILabel _windowMessage;
    protected UISprite _bottomBorder;
    protected DalnomexWindowBackGround _bgSprite;
    /// <summary>
    /// Holds every button added through any AddWindowButton overload; ButtonEnabled and CloseWindow
    /// walk it.
    /// </summary>
    private List<DalnomexButtonBase> _buttonList;
    public Action OnCloseAction = null;
    /// <summary>
    /// Cleared by the ButtonType overload of AddWindowButton; while still true, SetupWindow adds a
    /// SINGLE_CLOSE button.
    /// </summary>
    protected bool _isShowCloseButton = true;

    /// <summary>
    /// Write-only; enables or disables each listed button, and does nothing before OnAwake has
    /// created the list.
    /// </summary>
    public bool ButtonEnabled
    {
        set
        {
            if (_buttonList != null)
            {
                foreach (var btn in _buttonList)
                {
                    if (value)
                    {
                        btn.Enabled();
                    }
                    else
                    {
                        btn.Disable();
                    }
                }
            }
        }
    }
    
    public enum ButtonType {
        CLOSE,
        SINGLE_CLOSE,
        SINGLE_OK,
        SINGLE_YES,
        SINGLE_NO,
        DOUBLE_CANCEL,
        DOUBLE_OK,
        DOUBLE_YES,
        DOUBLE_NO,
    }


    //
    // Static Function
    //
    public static DalnomexCommonWindowBase CreateCommonWindow(GameObject parent)
    {
        return CreateSimple<DalnomexCommonWindowBase>(parent, WINDOW_BASE_PREFAB);
    }
    
    /// <summary>
    /// Lets a subclass create itself from the shared base prefab as its own type.
    /// </summary>
    protected static T Create<T>(GameObject parent) where T :DalnomexCommonWindowBase
    {
        return CreateSimple<T>(parent, WINDOW_BASE_PREFAB);
    }

    protected override void OnAwake() {
        // Starts invisible so nothing shows before FadeZoomIn plays in OpenWindow.
        panel.alpha = 0;

        // Matched by RemoveWindow in OnDestroy.
        DalnomexWindowManager.RegistWindowOverlay<DalnomexCommonWindowBase>(this);
        _buttonList = new List<DalnomexButtonBase>();
        closeEnd = _OnCloseEnd;

        // These child paths must exist in the prefab, or GetComponent is called on a null
        // Transform and throws.
        baseSprite = transform.Find ("WindowBase").GetComponent<UISprite>();
        _windowTitle = transform.Find ("WindowBase/WindowTitle").GetComponent<WindowTitle>();
        _windowMessage = transform.Find ("WindowBase/WindowMessage").GetComponent<UILabel>();
        _bottomBorder = transform.Find ("WindowBase/BorderBottom").GetComponent<UISprite>();

        // Waits in OpenAnimation and CloseAnimation also use real time.
        SetIgnoreTimeScale<DalnomexCommonWindowBase>(true);
        _bgSprite = DalnomexWindowBackGround.Create(rootObject);
    }

    void OnDestroy()
    {
        // The subclass hook runs before the manager forgets the window; removal is skipped once
        // the manager no longer has an instance.
        PreDestroyWindow();

        if (DalnomexWindowManager.HasInstance)
        {
            DalnomexWindowManager.RemoveWindow<DalnomexCommonWindowBase>(this);
        }
    }

    // Window削除時のコールバック
    protected virtual void PreDestroyWindow(){}

    void _OnCloseEnd() {
        if (OnCloseAction != null) {
            OnCloseAction();
        }
    }
    

    /// ====================================================
    /// Window Functions
    /// ====================================================
    #region public DalnomexCommonWindowBase function

    public virtual DalnomexWindowButton AddWindowButton(DalnomexWindowButton.ButtonSide side, string label, Action clickAction)
    {
        // Keeps the prefab's color, registers no back key binding and leaves _isShowCloseButton as
        // it is; the button is parented to this object but anchored to baseSprite.
        DalnomexWindowButton btn = DalnomexWindowButton.CreateWindowButton(gameObject);
        btn.Setup(baseSprite.cachedTransform, side, label, clickAction);
        
        _buttonList.Add(btn);

        return btn;
    }

    public virtual DalnomexWindowButton AddWindowButton(DalnomexWindowButton.ButtonSide side, DalnomexWindowButton.ButtonColor buttonColor, string label, Action clickAction, bool attachKeyBinding = false)
    {
        DalnomexWindowButton btn = DalnomexWindowButton.CreateWindowButton(gameObject);
        btn.SetButtonColor(buttonColor);
        btn.Setup(baseSprite.cachedTransform, side, label, clickAction);

        // The binding is made at the current popupDepth, so the depth must be set before buttons
        // are added.
        if(attachKeyBinding)
        {
            //android戻るボタン押下時の為に登録
            DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
        }

        _buttonList.Add(btn);

        return btn;
    }

    /// <summary>
    /// Chooses color, side, localized label and sound from the type, then clears _isShowCloseButton
    /// so no default close button is added.
    /// </summary>
    public virtual DalnomexWindowButton AddWindowButton(ButtonType type, Action clickAction)
    {
        Transform          window = baseSprite.cachedTransform;
        DalnomexWindowButton   btn    = DalnomexWindowButton.CreateWindowButton(gameObject);
        // A value without a case, such as CLOSE, gets no Setup, so the button keeps its prefab
        // label and has no click action, yet it is still listed and still suppresses the default
        // close button.
        switch (type)
        {
            case ButtonType.SINGLE_CLOSE:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, Localize.Get("ui.popup.close"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.BACK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;

            case ButtonType.SINGLE_OK:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, Localize.Get("ui.popup.ok"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.OK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;

            case ButtonType.SINGLE_YES:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, Localize.Get("ui.popup.yes"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.OK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;

            case ButtonType.SINGLE_NO:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, Localize.Get("ui.popup.no"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.BACK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;

            case ButtonType.DOUBLE_CANCEL:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, Localize.Get("ui.popup.cancel"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.BACK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;

            // DOUBLE_OK and DOUBLE_YES register no back key binding, leaving the back key to the
            // left button of the pair.
            case ButtonType.DOUBLE_OK:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("ui.popup.ok"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.OK;
                break;

            case ButtonType.DOUBLE_YES:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("ui.popup.yes"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.OK;
                break;

            case ButtonType.DOUBLE_NO:
                btn.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
                btn.Setup(window, DalnomexWindowButton.ButtonSide.DOUBLE_LEFT, Localize.Get("ui.popup.no"), clickAction);
                btn.playSEType = DalnomexButtonBase.ButtonSEType.BACK;

                //android戻るボタン押下時の為に登録
                DalnomexKeyBinding.AddAndroidBackKeyBinding(btn.gameObject, popupDepth);
                break;
        }

        _buttonList.Add(btn);
        _isShowCloseButton = false;

        return btn;
    }

    /// <summary>
    /// Only lists the button; it is not positioned, colored or bound to the back key here.
    /// </summary>
    public virtual void AddWindowButton(DalnomexButtonBase btnObj)
    {
        _buttonList.Add(btnObj);
    }
    /// <summary>
    /// The AddButton&lt;T&gt; overloads drop the created button and return the window for chaining;
    /// "as T" gives null when the window is not a T.
    /// </summary>
    public T AddButton<T>(DalnomexWindowButton.ButtonSide side,  string label, Action clickAction) where T : DalnomexCommonWindowBase
    {
        AddWindowButton(side, label, clickAction);

        return this as T;
    }

    public T AddButton<T>(DalnomexWindowButton.ButtonSide side, DalnomexWindowButton.ButtonColor buttonColor, string label, Action clickAction, bool attachKeyBinding = false) where T : DalnomexCommonWindowBase
    {
        AddWindowButton(side, buttonColor, label, clickAction, attachKeyBinding);

        return this as T;
    }

    public T AddButton<T>(ButtonType type, Action clickAction) where T : DalnomexCommonWindowBase
    {
        AddWindowButton(type, clickAction);

        return this as T;
    }
    public T AddButton<T>(DalnomexButtonBase btnObj) where T : DalnomexCommonWindowBase
    {
        AddWindowButton(btnObj);
        return this as T;
    }

    public T AddContents<T>(GameObject contents) where T : DalnomexCommonWindowBase
    {
        // Contents become children of the base sprite and take its layer, so the anchors below are
        // measured against the window frame.
        AddChildWithLocalTransform(contents, baseSprite.gameObject);
        SetLayer(contents, baseSprite.gameObject.layer);

        _SetContentsAnchor(contents, CONTENT_MARGIN.w, CONTENT_MARGIN.z);

        return this as T;
    }

    /// <summary>
    /// For contents that are already parented under the window.
    /// </summary>
    public T SetContentsAnchor<T>(GameObject contents) where T : DalnomexCommonWindowBase
    {
        _SetContentsAnchor(contents, CONTENT_MARGIN.w, CONTENT_MARGIN.z);

        return this as T;
    }

    void _SetContentsAnchor(GameObject contents, float topMargin, float bottomMargin)
    {
        // Each edge is tied to the base sprite. Under SIZE_M, with a base of 542 x 525, the
        // contents are 542 - 9 - 9 = 524 wide, matching WINDOW_M_WIDTH, and 525 - 112 - 72 = 341
        // high.
        UIWidget widget = MonoBehaviourExtend.WeakAddComponent<UIWidget>(contents);

        widget.leftAnchor.Set  (baseSprite.transform, 0, CONTENT_MARGIN.x);
        widget.rightAnchor.Set (baseSprite.transform, 1, CONTENT_MARGIN.y);
        widget.bottomAnchor.Set(baseSprite.transform, 0, bottomMargin);
        widget.topAnchor.Set   (baseSprite.transform, 1, topMargin);
        widget.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Adds the decoration to both sides: 400 x 300 becomes 418 x 319.
    /// </summary>
    [Obsolete("use SetWindowSize<T> (WindowSize windowSize, int heigth)")]
    public virtual T SetWindowSize<T>(int width, int height) where T : DalnomexCommonWindowBase
    {
        baseSprite.width  = Mathf.CeilToInt(WINDOW_DECORATION.x + WINDOW_DECORATION.y + width);
        baseSprite.height = Mathf.CeilToInt(WINDOW_DECORATION.z + WINDOW_DECORATION.w + height);
        return this as T;
    }

    public virtual T SetWindowSize<T>(WindowSize windowSize, int height) where T : DalnomexCommonWindowBase
    {
        // Height is set first; SIZE_WEB then overwrites it with the screen height, which is why
        // the one-argument overload passes 0 for it.
        baseSprite.height = Mathf.CeilToInt(WINDOW_DECORATION.z + WINDOW_DECORATION.w + height);

        switch (windowSize)
        {
            case WindowSize.SIZE_L:
                baseSprite.width = Mathf.CeilToInt(WINDOW_DECORATION.x + WINDOW_DECORATION.y + WINDOW_L_WIDTH);
                // The border is only hidden here and never shown again by this class.
                _bottomBorder.gameObject.SetActive(false);
                break;
            case WindowSize.SIZE_M:
                baseSprite.width = Mathf.CeilToInt(WINDOW_DECORATION.x + WINDOW_DECORATION.y + WINDOW_M_WIDTH);
                break;
            case WindowSize.SIZE_S:
                baseSprite.width = Mathf.CeilToInt(WINDOW_DECORATION.x + WINDOW_DECORATION.y + WINDOW_S_WIDTH);
                break;
            case WindowSize.SIZE_WEB:
                baseSprite.width = Mathf.CeilToInt(ScreenManager.ScreenSize.x);
                baseSprite.height = Mathf.CeilToInt(ScreenManager.ScreenSize.y);
                baseSprite.transform.localPosition = WINDOW_WEB_POSITION;
                break;
        }
        return this as T;
    }

    /// <summary>
    /// Maps each size to its default content height, for example SIZE_S gives 348 + 19 = 367 high
    /// and 398 + 18 = 416 wide; any other value is logged and the window is left unchanged.
    /// </summary>
    public virtual T SetWindowSize<T>(WindowSize windowSize) where T : DalnomexCommonWindowBase
    {
        switch (windowSize)
        {
            case WindowSize.SIZE_BILLING:
                return SetWindowSize<T>(windowSize, 800);
            case WindowSize.SIZE_L:
                return SetWindowSize<T>(windowSize, WINDOW_L_HEIGHT);
            case WindowSize.SIZE_M:
                return SetWindowSize<T>(windowSize, WINDOW_M_MIN_HEIGHT);
            case WindowSize.SIZE_S:
                return SetWindowSize<T>(windowSize, WINDOW_S_MIN_HEIGHT);
            case WindowSize.SIZE_WEB:
                return SetWindowSize<T>(windowSize, 0);
            default:
                Debug.LogError("unsupported windowSize: " + windowSize);
                return this as T;
        }
    }

    public virtual T SetTitle<T>(string titleText) where T : DalnomexCommonWindowBase
    {
        // WindowTitle.SetTitle itself hides the title when the text is empty.
        if (_windowTitle != null)
        {
            _windowTitle.SetTitle(titleText);
        }

        return this as T;
    }

    public virtual T SetTitleAlign<T>(WindowTitle.LabelAlign align) where T : DalnomexCommonWindowBase
    {
        if (_windowTitle != null)
        {
            _windowTitle.align = align;
        }

        return this as T;
    }
    
    public virtual T SetMessage<T>(string messageText) where T : DalnomexCommonWindowBase
    {
        // Unlike SetTitle this has no null check on the label.
        _windowMessage.text = messageText;

        return this as T;
    }

    public virtual T SetMessage<T>(string messageText, Color labelColor) where T : DalnomexCommonWindowBase
    {
        _windowMessage.text = messageText;
        _windowMessage.color = labelColor;

        return this as T;
    }

    public T SetIgnoreTimeScale<T>(bool ignoreTimeScale) where T : DalnomexCommonWindowBase
    {
        this.ignoreTimeScale = ignoreTimeScale;
        return this as T;
    }

    #endregion public DalnomexCommonWindowBase function

    /// <summary>
    /// Runs once per opening from OpenAnimation; a second call would add popupDepth to the child
    /// panels again.
    /// </summary>
    public virtual void SetupWindow()
    {
        // Visibility follows the text read back from the labels, whatever SetActive calls came
        // earlier.
        if (string.IsNullOrEmpty(_windowTitle.title))
        {
            _windowTitle.gameObject.SetActive(false);
        }
        else
        {
            _windowTitle.gameObject.SetActive(true);
        }

        if (string.IsNullOrEmpty(_windowMessage.text))
        {
            _windowMessage.gameObject.SetActive(false);
        }
        else
        {
            _windowMessage.gameObject.SetActive(true);
        }


        if (_isShowCloseButton)
        {
            AddWindowButton(ButtonType.SINGLE_CLOSE, () => {
                Close();
            });
        }

        // Moves every other child panel from its prefab-relative depth up by popupDepth and puts
        // the background just under it: with popupDepth 100, a child at depth 2 becomes 102 and
        // the background 99.
        if( popupDepth >= 0){
            UIPanel[] panelArray = this.GetComponentsInChildren<UIPanel>();
            foreach(var p in panelArray){
                if(p != panel){
                    p.depth += popupDepth;
                }
            }
            _bgSprite.SetPanelDepth(popupDepth - 1);
        }
    }

    protected override IEnumerator OpenAnimation()
    {
        SetupWindow();

        // Real-time waits let the popup open while the time scale is zero.
        yield return new TalsaRa.WaitForSecondsRealtime(0.1f);

        SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.POPUP, 10);
        yield return StartCoroutine(OpenWindow());

        yield return new TalsaRa.WaitForSecondsRealtime(0.1f);
    }

    protected override IEnumerator CloseAnimation()
    {
        yield return StartCoroutine(CloseWindow());

        yield return new TalsaRa.WaitForSecondsRealtime(0.1f);
    }

    protected virtual IEnumerator OpenWindow()
    {
        Sequence seq;

        seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(panel);
        seq = SetupUpdateType(seq);
        seq.Play();

        yield return seq.WaitForCompletion();
    }

    protected virtual IEnumerator CloseWindow()
    {
        // Colliders go off first so no button can be pressed again during the fade out.
        if (_buttonList != null)
        {
            foreach (var btn in _buttonList)
            {
                btn.enabledCollider = false;
            }
        }
        
        Sequence seq;

        seq = DalnomexCommonAnimation.CommonTransition.FadeZoomOut(panel);
        seq = SetupUpdateType(seq);
        seq.Play();

        yield return seq.WaitForCompletion();
    }

    public List<DalnomexButtonBase> ButtonList
    {
        get
        {
            return _buttonList;
        }
    }
    
    /// <summary>
    /// Reads and writes the window's own panel depth; the back key bindings read it when a button
    /// is added.
    /// </summary>
    public int popupDepth
    {
        get
        {
            return panel.depth;
        }

        set
        {
            SetPanelDepth(value);
        }
    }

    public float popupZ
    {
        get
        {
            return rootObject.transform.localPosition.z;
        }

        set
        {
            SetPanelZ(value);
        }
    }
    
    public string popupName
    {
        get
        {
            // Appends the instance ID so two windows with the same object name still get different
            // names, for example "Popup" and 1234 give "Popup1234".
            return rootObject.name + rootObject.GetInstanceID();
        }
    }

    /// <summary>
    /// Write-only; false suppresses the default close button even when no typed button was added.
    /// </summary>
    public bool isShowCloseButton
    {
        set
        {
            _isShowCloseButton = value;
        }
    }
      
    void cze(){ Close();}

}

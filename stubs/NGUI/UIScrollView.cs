// Stands in for NGUI's UIScrollView, UIDragScrollView, SpringPanel and UICenterOnChild: content under a clipped
// panel that moves by drags (given through UICamera) and by code; the clip offset moves against the content so
// the visible window stays in place. Springs move it over frames.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public bool smoothDragStart = true;
    public bool iOSDragEmulation = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    [System.NonSerialized] protected Transform mTrans;
    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected bool mPressed;
    [System.NonSerialized] protected Vector3 mMomentum = Vector3.zero;
    [System.NonSerialized] protected bool mShouldMove;
    [System.NonSerialized] protected bool mDragStarted;
    [System.NonSerialized] protected bool mIgnoreCallbacks;
    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public bool isDragging { get { return mPressed && mDragStarted; } }
    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

    /// <summary>Bounds of the widgets under the scroll view, in its own space.</summary>
    public virtual Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(cachedTrans, cachedTrans); }
    }

    Transform cachedTrans { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    /// <summary>Whether the content is larger than the visible area along a direction it may move.</summary>
    public virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            if (panel == null) return false;
            Vector4 clip = panel.finalClipRegion;
            Bounds b = bounds;
            float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
            if (canMoveHorizontally && (b.min.x < clip.x - hx || b.max.x > clip.x + hx)) return true;
            if (canMoveVertically && (b.min.y < clip.y - hy || b.max.y > clip.y + hy)) return true;
            return false;
        }
    }

    protected virtual void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        // As NGUI's does: a scroll view's panel at least constrains, so its clip region (the window) keeps its place while
        // MoveRelative and the springs move the content and the clip offset against it.
        if (mPanel.clipping == UIDrawCall.Clipping.None) mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
    }

    /// <summary>Moves the content and the clip offset against it, so the window stays where it is.</summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        cachedTrans.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
        UpdateScrollbars(false);
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = cachedTrans.InverseTransformPoint(absolute);
        Vector3 b = cachedTrans.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    /// <summary>Scrolls to the given amounts: x 0 = left edge of the content, 1 = right; y 0 = top, 1 = bottom.</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = clip.x - hx, top = clip.y + hy;

        float newLeft = Mathf.Lerp(b.min.x, b.max.x - clip.z, x);
        float newTop = Mathf.Lerp(b.max.y, b.min.y + clip.w, y);
        if (b.size.x <= clip.z) newLeft = b.min.x;
        if (b.size.y <= clip.w) newTop = b.max.y;

        Vector3 move = Vector3.zero;
        if (canMoveHorizontally) move.x = left - newLeft;
        if (canMoveVertically) move.y = top - newTop;
        mIgnoreCallbacks = !updateScrollbars;
        MoveRelative(move);
        mIgnoreCallbacks = false;
    }

    /// <summary>Brings the content back to its start (the content pivot's corner at the window's).</summary>
    [ContextMenu("Reset Clipping Position")]
    public void ResetPosition()
    {
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    /// <summary>Moves the scroll bars to match where the content is.</summary>
    public void UpdatePosition()
    {
        UpdateScrollbars(true);
    }

    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        // The recalculateBounds argument is ignored here, since bounds are always measured anew.
        // showScrollBars is never read either, so the bars are never faded in or out as NGUI's
        // scroll view does each frame.
        if (mIgnoreCallbacks || panel == null) return;
        if (horizontalScrollBar == null && verticalScrollBar == null) return;
        Bounds b = bounds;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        if (horizontalScrollBar != null && b.size.x > clip.z)
        {
            float range = b.size.x - clip.z;
            SetBar(horizontalScrollBar, ((clip.x - hx) - b.min.x) / range, clip.z / b.size.x);
        }
        if (verticalScrollBar != null && b.size.y > clip.w)
        {
            float range = b.size.y - clip.w;
            SetBar(verticalScrollBar, (b.max.y - (clip.y + hy)) / range, clip.w / b.size.y);
        }
    }

    void SetBar(UIProgressBar bar, float value, float size)
    {
        mIgnoreCallbacks = true;
        bar.value = Mathf.Clamp01(value);
        UIScrollBar sb = bar as UIScrollBar;
        if (sb != null) sb.barSize = Mathf.Clamp01(size);
        mIgnoreCallbacks = false;
    }

    /// <summary>Moves the content back inside the window (with a spring unless instant). Returns whether it had to move.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        if (panel == null) return false;
        Bounds b = bounds;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        Vector3 constraint = NGUIMath.ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y),
            new Vector2(clip.x - hx, clip.y - hy), new Vector2(clip.x + hx, clip.y + hy));
        if (!horizontal || !canMoveHorizontally) constraint.x = 0f;
        if (!vertical || !canMoveVertically) constraint.y = 0f;
        if (constraint.sqrMagnitude <= 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            Vector3 pos = cachedTrans.localPosition + constraint;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            SpringPanel.Begin(panel.gameObject, pos, 8f);
        }
        else
        {
            MoveRelative(constraint);
            mMomentum = Vector3.zero;
        }
        return true;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>
    /// Empty because the bounds property recomputes the widgets' bounds on every read here. NGUI's
    /// scroll view caches them until this is called.
    /// </summary>
    public void InvalidateBounds() { }

    /// <summary>A touch on the content goes down or up (sent on by UIDragScrollView).</summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (pressed)
        {
            mShouldMove = shouldMove;
            if (!mShouldMove) return;
            mPressed = true;
            mDragStarted = false;
            mMomentum = Vector3.zero;
            DisableSpring();
        }
        else if (mPressed)
        {
            mPressed = false;
            if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring) RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
            if (mDragStarted && onDragFinished != null) onDragFinished();
            if (!mShouldMove && onStoppedMoving != null) onStoppedMoving();
            mDragStarted = false;
        }
    }

    /// <summary>The touch moved by the current touch's delta (screen pixels): the content follows along the axes it may move.</summary>
    public void Drag()
    {
        if (!enabled || !gameObject.activeInHierarchy || !mShouldMove || !mPressed) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector2 delta = UICamera.currentTouch != null ? UICamera.currentTouch.delta : Vector2.zero;
        UIRoot root = GetComponentInParent<UIRoot>();
        float scale = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 offset = new Vector3(delta.x * scale, delta.y * scale, 0f);
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
        // The last drag step is stored as momentum, but nothing in this stub applies it after
        // release. NGUI's scroll view keeps the content moving and fades the momentum out frame by
        // frame, calling onMomentumMove and onStoppedMoving. smoothDragStart and iOSDragEmulation
        // are also never read here.
        mMomentum = offset;
        MoveRelative(offset);
        if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }

    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        DisableSpring();
        mShouldMove = shouldMove;
        if (!mShouldMove) return;
        // The wheel moves the content at once by delta times scrollWheelFactor times 100. NGUI's
        // scroll view adds the wheel to a scroll amount spent over later frames.
        Vector3 offset = canMoveVertically ? new Vector3(0f, -delta * scrollWheelFactor * 100f, 0f) : new Vector3(-delta * scrollWheelFactor * 100f, 0f, 0f);
        MoveRelative(offset);
        if (restrictWithinPanel) RestrictWithinBounds(true);
    }
}

/// <summary>Sends the touches on this object to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
    }

    void OnPress(bool pressed)
    {
        if (scrollView != null && enabled && NGUITools.GetActive(gameObject)) scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null && NGUITools.GetActive(this)) scrollView.Drag();
    }

    void OnScroll(float delta)
    {
        if (scrollView != null && NGUITools.GetActive(this)) scrollView.Scroll(delta);
    }
}

/// <summary>Moves a panel (and its clip offset against it) towards a target position over frames.</summary>
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    [System.NonSerialized] UIPanel mPanel;
    [System.NonSerialized] UIScrollView mDrag;
    void Start()
    {
        mPanel = GetComponent<UIPanel>();
        mDrag = GetComponent<UIScrollView>();
    }

    void Update()
    {
        AdvanceTowardsPosition();
    }

    protected virtual void AdvanceTowardsPosition()
    {
        if (mPanel == null) Start();
        float delta = Time.unscaledDeltaTime;
        bool trigger = false;
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        t.localPosition = after;
        Vector3 offset = after - before;
        if (mPanel != null)
        {
            Vector2 co = mPanel.clipOffset;
            co.x -= offset.x;
            co.y -= offset.y;
            mPanel.clipOffset = co;
        }
        if (mDrag != null) mDrag.UpdateScrollbars(false);
        if (trigger && onFinished != null)
        {
            current = this;
            onFinished();
            current = null;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Brings the child nearest the middle of the scroll view's window to the middle.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    /// <summary>
    /// Never read in this stub. NGUI's UICenterOnChild uses it to move on to the next child after a
    /// drag that was fast enough.
    /// </summary>
    public float nextPageThreshold;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    [System.NonSerialized] UIScrollView mScrollView;
    [System.NonSerialized] GameObject mCenteredObject;
    public GameObject centeredObject { get { return mCenteredObject; } }

    void Start() { Recenter(); }

    void OnEnable()
    {
        if (mScrollView != null) mScrollView.onDragFinished = OnDragFinished;
    }

    void OnDragFinished()
    {
        if (enabled) Recenter();
    }

    /// <summary>Finds the child closest to the window's middle and centres on it.</summary>
    [ContextMenu("Execute")]
    public void Recenter()
    {
        if (mScrollView == null)
        {
            mScrollView = GetComponentInParent<UIScrollView>();
            if (mScrollView == null) return;
            mScrollView.onDragFinished = OnDragFinished;
        }
        UIPanel panel = mScrollView.panel;
        if (panel == null) return;
        Transform trans = transform;
        if (trans.childCount == 0) return;

        Vector3[] corners = panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float sqr = (t.position - panelCenter).sqrMagnitude;
            if (sqr < min)
            {
                min = sqr;
                closest = t;
            }
        }
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target == null || mScrollView == null || mScrollView.panel == null) return;
        Transform panelTrans = mScrollView.panel.cachedTransform;
        mCenteredObject = target.gameObject;
        Vector3 cp = panelTrans.InverseTransformPoint(target.position);
        Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 localOffset = cp - cc;
        if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
        if (!mScrollView.canMoveVertically) localOffset.y = 0f;
        localOffset.z = 0f;
        SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        if (onCenter != null) onCenter(mCenteredObject);
    }

    public void CenterOn(Transform target)
    {
        if (mScrollView == null) mScrollView = GetComponentInParent<UIScrollView>();
        if (mScrollView == null || mScrollView.panel == null) return;
        Vector3[] corners = mScrollView.panel.worldCorners;
        CenterOn(target, (corners[2] + corners[0]) * 0.5f);
    }
}

// Stands in for NGUI's UIDragDropItem: an item that can be pressed and dragged; on release it is dropped on the
// object under it (the surface), told through OnDragDropRelease.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;
    public float pressAndHoldDelay = 1f;
    public bool interactable = true;

    [System.NonSerialized] protected Transform mTrans;
    [System.NonSerialized] protected Transform mParent;
    [System.NonSerialized] protected Collider mCollider;
    [System.NonSerialized] protected UIRoot mRoot;
    [System.NonSerialized] protected UIGrid mGrid;
    [System.NonSerialized] protected float mDragStartTime;
    [System.NonSerialized] protected UIDragScrollView mDragScrollView;
    [System.NonSerialized] protected bool mPressed;
    [System.NonSerialized] protected bool mDragging;
    [System.NonSerialized] protected UICamera.MouseOrTouch mTouch;

    /// <summary>The object the item would be dropped on when released (set by the one who moves it).</summary>
    public static GameObject dropSurface;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { if (mDragging) StopDragging(null); }

    protected virtual void Start()
    {
        mDragScrollView = GetComponent<UIDragScrollView>();
        mRoot = GetComponentInParent<UIRoot>();
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!interactable) return;
        if (isPressed)
        {
            mTouch = UICamera.currentTouch;
            mDragStartTime = Time.realtimeSinceStartup + pressAndHoldDelay;
            mPressed = true;
        }
        else
        {
            mPressed = false;
            mTouch = null;
        }
    }

    protected virtual void OnDragStart()
    {
        if (!interactable || !enabled || mTouch != UICamera.currentTouch && mTouch != null) return;
        if (restriction != Restriction.None)
        {
            Vector2 delta = UICamera.currentTouch != null ? UICamera.currentTouch.totalDelta : Vector2.zero;
            if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
            if (restriction == Restriction.Vertical && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) return;
            if (restriction == Restriction.PressAndHold && mDragStartTime > Time.realtimeSinceStartup) return;
        }
        StartDragging();
    }

    public virtual void StartDragging()
    {
        if (!interactable || mDragging) return;
        mDragging = true;
        mParent = mTrans.parent;
        mGrid = mParent != null ? mParent.GetComponent<UIGrid>() : null;
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!interactable || !mDragging || !enabled) return;
        OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
    }

    protected virtual void OnDragEnd()
    {
        if (!interactable || !enabled) return;
        // The item is dropped on the static dropSurface; NGUI's UIDragDropItem drops it on
        // UICamera.hoveredObject instead.
        StopDragging(dropSurface);
    }

    /// <summary>Ends the drag, dropping the item on the surface.</summary>
    public void StopDragging(GameObject go)
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(go);
    }

    protected virtual void OnDragDropStart()
    {
        // cloneOnDrag is never read and the item stays under its parent; NGUI clones it when asked
        // and moves it under a drag-and-drop root while it is dragged.
        if (mCollider != null) mCollider.enabled = false;
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        mTrans.localPosition += (Vector3)delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (mCollider != null) mCollider.enabled = true;
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        // No container is looked up on the surface, so the item never moves to it; NGUI reparents
        // the item to a UIDragDropContainer found on the surface.
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd() { }
}

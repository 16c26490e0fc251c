// Stands in for NGUI's UIPanel: the container of widgets with its own alpha, depth, sorting order and clip region.
// It keeps the widgets under it and their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }
    public delegate void OnClippingMoved(UIPanel panel);

    public static List<UIPanel> list = new List<UIPanel>();

    public OnClippingMoved onClipMove;
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;
    public bool widgetsAreStatic;
    public bool cullWhileDragging = true;
    public bool alwaysOnScreen;
    public bool anchorOffset;
    public bool softBorderPadding = true;
    [System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();
    [System.NonSerialized] public List<UIDrawCall> drawCalls = new List<UIDrawCall>();

    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] int mDepth;
    [SerializeField] int mSortingOrder;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [System.NonSerialized] bool mRebuild;
    [System.NonSerialized] Vector3[] mCorners = new Vector3[4];
    /// <summary>One above the highest depth of any panel.</summary>
    public static int nextUnusedDepth
    {
        get
        {
            int highest = int.MinValue;
            foreach (UIPanel p in list) highest = Mathf.Max(highest, p.depth);
            return highest == int.MinValue ? 0 : highest + 1;
        }
    }

    public override float alpha
    {
        get { return mAlpha; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mAlpha != v) { mAlpha = v; SetDirty(); }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth == value) return;
            mDepth = value;
            list.Sort(CompareFunc);
        }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { if (mSortingOrder != value) { mSortingOrder = value; SetDirty(); } }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { if (mClipping != value) { mClipping = value; SetDirty(); } }
    }

    public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
    /// <summary>
    /// Looks only at this panel's own clipping; NGUI's UIPanel also counts clipping panels above
    /// it.
    /// </summary>
    public bool hasCumulativeClipping { get { return hasClipping; } }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    /// <summary>Centre (x, y) and size (z, w) of the clipped area, before the clip offset.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            if (mClipRange == value) return;
            mClipRange = value;
            SetDirty();
            if (onClipMove != null) onClipMove(this);
        }
    }

    [System.Obsolete("Use baseClipRegion")]
    public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }

    /// <summary>The clipped area with the clip offset applied; without clipping, the screen's size.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        UIRoot r = root;
        float h = r != null ? r.activeHeight : Screen.height;
        float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
        return new Vector2(w, h);
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z, y1 = y0 + cr.w;
            mCorners[0] = new Vector3(x0, y0);
            mCorners[1] = new Vector3(x0, y1);
            mCorners[2] = new Vector3(x1, y1);
            mCorners[3] = new Vector3(x1, y0);
            return mCorners;
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] local = localCorners;
            Vector3[] world = new Vector3[4];
            for (int i = 0; i < 4; i++) world[i] = cachedTransform.TransformPoint(local[i]);
            return world;
        }
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        finalAlpha = p != null ? p.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
        return finalAlpha;
    }

    public static int CompareFunc(UIPanel a, UIPanel b)
    {
        if (a == b) return 0;
        if (a == null) return 1;
        if (b == null) return -1;
        return a.mDepth.CompareTo(b.mDepth);
    }

    /// <summary>The panel a widget under t belongs to: the nearest one on t or above it.</summary>
    public static UIPanel Find(Transform trans)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null) return p;
        }
        return null;
    }

    /// <summary>
    /// Only asks the widget's isVisible; NGUI's UIPanel also tests the widget's corners against the
    /// clip region.
    /// </summary>
    public bool IsVisible(UIWidget w)
    {
        return w != null && w.isVisible;
    }

    public void AddWidget(UIWidget w)
    {
        if (w != null && !widgets.Contains(w)) { widgets.Add(w); mRebuild = true; }
    }

    public void RemoveWidget(UIWidget w)
    {
        if (widgets.Remove(w)) mRebuild = true;
    }

    public void SetDirty() { mRebuild = true; }
    public void Refresh() { mRebuild = true; }
    /// <summary>
    /// Only clears the rebuild flag, so no UIDrawCall is ever made and drawCalls stays empty; NGUI
    /// batches the widgets into draw calls here.
    /// </summary>
    public void RebuildAllDrawCalls() { mRebuild = false; }
    public void SortWidgets() { widgets.Sort((a, b) => a.depth.CompareTo(b.depth)); }

    public void SetRect(float x, float y, float width, float height)
    {
        baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
    }

    /// <summary>
    /// Empty here; NGUI's UIPanel moves its clip region to follow its anchors.
    /// </summary>
    protected override void OnAnchor() { }
    protected override void OnStart() { }

    protected override void OnEnable()
    {
        if (!list.Contains(this)) { list.Add(this); list.Sort(CompareFunc); }
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        list.Remove(this);
        base.OnDisable();
    }
}

/// <summary>Stands in for NGUI's UIDrawCall: what a batch of widgets would be drawn with. Nothing is drawn.</summary>
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

    public Material baseMaterial;
    public Texture mainTexture;
    public Shader shader;
    public int renderQueue;
    public UIPanel panel;
    [System.NonSerialized] public Material dynamicMaterial;
}

// Stands in for NGUI's UIWidget: a rectangle of a given size, pivot, colour, alpha and depth under a panel.
// Nothing is drawn; the values are kept and the geometry (vertices) can be filled for whoever asks.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);
    public delegate bool HitCheck(Vector3 worldPos);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public OnDimensionsChanged onChange;
    public OnPostFillCallback onPostFill;
    public HitCheck hitCheck;
    public bool autoResizeBoxCollider;
    public bool hideIfOffScreen;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    [System.NonSerialized] public UIPanel panel;
    [System.NonSerialized] public UIDrawCall drawCall;
    [System.NonSerialized] public bool mChanged = true;

    [System.NonSerialized] protected Vector3[] mCorners = new Vector3[4];
    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Color color
    {
        get { return mColor; }
        set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
    }

    public bool isVisible { get { return enabled && cachedGameObject.activeInHierarchy && CalculateFinalAlpha(0) > 0.001f; } }

    /// <summary>
    /// Always false in this stub, which builds no geometry. NGUI's widget reports whether its
    /// geometry holds any vertices.
    /// </summary>
    public bool hasVertices { get { return false; } }

    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }

    /// <summary>Changing the pivot keeps the rectangle where it is and moves the position to the new pivot point.</summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = localCorners[0];
            mPivot = value;
            Vector3 after = localCorners[0];
            Transform t = cachedTransform;
            Vector3 p = t.localPosition;
            p.x += before.x - after.x;
            p.y += before.y - after.y;
            t.localPosition = p;
            MarkAsChanged();
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth == value) return;
            mDepth = value;
            if (panel != null) panel.SetDirty();
        }
    }

    public int raycastDepth
    {
        get
        {
            if (panel == null) CreatePanel();
            return panel != null ? mDepth + panel.depth * 1000 : mDepth;
        }
    }

    /// <summary>Where the pivot lies inside the rectangle, (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }
    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    /// <summary>
    /// In this stub the material, mainTexture and shader setters of the base widget do nothing.
    /// NGUI's UIWidget throws NotImplementedException from them.
    /// </summary>
    public virtual Material material { get { return null; } set { } }
    public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }
    public virtual Shader shader { get { Material m = material; return m != null ? m.shader : null; } set { } }

    public Vector3 localCenter
    {
        get { Vector3[] c = localCorners; return Vector3.Lerp(c[0], c[2], 0.5f); }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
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
            Transform t = cachedTransform;
            for (int i = 0; i < 4; i++) world[i] = t.TransformPoint(local[i]);
            return world;
        }
    }

    public Vector3 worldCenter { get { return cachedTransform.TransformPoint(localCenter); } }

    /// <summary>The drawn area in local space: left, bottom, right, top.</summary>
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        finalAlpha = p != null ? p.CalculateFinalAlpha(frameID) * mColor.a : mColor.a;
        return finalAlpha;
    }

    public void SetDimensions(int w, int h)
    {
        w = Mathf.Max(w, minWidth);
        h = Mathf.Max(h, minHeight);
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
        if (mWidth == w && mHeight == h) return;
        mWidth = w;
        mHeight = h;
        if (autoResizeBoxCollider) ResizeCollider();
        MarkAsChanged();
        if (onChange != null) onChange();
    }

    /// <summary>Places the widget so that its rectangle covers (x, y, w, h) in the parent's space.</summary>
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = pivotOffset;
        float fx = Mathf.Lerp(x, x + w, po.x);
        float fy = Mathf.Lerp(y, y + h, po.y);
        int finalWidth = Mathf.FloorToInt(w + 0.5f);
        int finalHeight = Mathf.FloorToInt(h + 0.5f);
        cachedTransform.localPosition = new Vector3(Mathf.Floor(fx + 0.5f), Mathf.Floor(fy + 0.5f), cachedTransform.localPosition.z);
        SetDimensions(finalWidth, finalHeight);
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector4 d = drawingDimensions;
        box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
        box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
    }

    public virtual void MarkAsChanged()
    {
        mChanged = true;
        if (panel != null) panel.SetDirty();
    }

    /// <summary>Rounds the position to whole pixels and evens the size where the pivot sits in the middle.</summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 p = t.localPosition;
        p.x = Mathf.Round(p.x);
        p.y = Mathf.Round(p.y);
        p.z = Mathf.Round(p.z);
        t.localPosition = p;
        Vector3 s = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }

    public UIPanel CreatePanel()
    {
        if (panel == null && cachedTransform != null)
        {
            panel = UIPanel.Find(cachedTransform);
            if (panel != null) panel.AddWidget(this);
        }
        return panel;
    }

    public void RemoveFromPanel()
    {
        if (panel != null) panel.RemoveWidget(this);
        panel = null;
    }

    /// <summary>
    /// Empty in this stub. NGUI's CheckLayer logs a warning and moves the widget to its panel's
    /// layer when the two layers differ.
    /// </summary>
    public void CheckLayer() { }

    public override void ParentHasChanged()
    {
        base.ParentHasChanged();
        if (panel != null)
        {
            UIPanel p = UIPanel.Find(cachedTransform);
            if (p != panel)
            {
                RemoveFromPanel();
                CreatePanel();
            }
        }
    }

    /// <summary>Adds the widget's vertices, texture coordinates and colours to the buffers.</summary>
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }

    protected override void OnAnchor()
    {
        Transform t = cachedTransform;
        Transform parentT = t.parent;
        Vector3 pos = t.localPosition;
        Vector2 pvt = pivotOffset;

        float lt = pos.x - pvt.x * mWidth;
        float rt = lt + mWidth;
        float bt = pos.y - pvt.y * mHeight;
        float tt = bt + mHeight;

        if (leftAnchor.target)
        {
            Vector3[] s = GetTargetSides(leftAnchor, parentT);
            lt = Mathf.Lerp(s[0].x, s[2].x, leftAnchor.relative) + leftAnchor.absolute;
        }
        if (rightAnchor.target)
        {
            Vector3[] s = GetTargetSides(rightAnchor, parentT);
            rt = Mathf.Lerp(s[0].x, s[2].x, rightAnchor.relative) + rightAnchor.absolute;
        }
        if (bottomAnchor.target)
        {
            Vector3[] s = GetTargetSides(bottomAnchor, parentT);
            bt = Mathf.Lerp(s[3].y, s[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
        }
        if (topAnchor.target)
        {
            Vector3[] s = GetTargetSides(topAnchor, parentT);
            tt = Mathf.Lerp(s[3].y, s[1].y, topAnchor.relative) + topAnchor.absolute;
        }

        Vector3 newPos = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
        newPos.x = Mathf.Round(newPos.x);
        newPos.y = Mathf.Round(newPos.y);
        if (t.localPosition != newPos) t.localPosition = newPos;
        SetDimensions(Mathf.FloorToInt(rt - lt + 0.5f), Mathf.FloorToInt(tt - bt + 0.5f));
    }

    protected override void OnStart() { CreatePanel(); }

    protected override void OnInit()
    {
        base.OnInit();
        RemoveFromPanel();
        CreatePanel();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (panel == null) CreatePanel();
    }

    protected override void OnDisable()
    {
        RemoveFromPanel();
        base.OnDisable();
    }

    protected virtual void OnDestroy()
    {
        RemoveFromPanel();
    }
}

// Stands in for NGUI's UIBasicSprite: the shared part of sprites and textures — type, fill, flip — and the quad
// geometry they fill (a plain quad over the drawn area, flipped and cut by the fill amount).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [Range(0f, 1f)] [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    [SerializeField] protected bool mApplyGradient;
    [SerializeField] protected Color mGradientTop = Color.white;
    [SerializeField] protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
    public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
    public FillDirection fillDirection { get { return mFillDirection; } set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } } }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); }
        }
    }

    public bool invert { get { return mInvert; } set { if (mInvert != value) { mInvert = value; MarkAsChanged(); } } }

    public bool applyGradient { get { return mApplyGradient; } set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } } }
    public Color gradientTop { get { return mGradientTop; } set { if (mGradientTop != value) { mGradientTop = value; MarkAsChanged(); } } }
    public Color gradientBottom { get { return mGradientBottom; } set { if (mGradientBottom != value) { mGradientBottom = value; MarkAsChanged(); } } }

    public virtual float pixelSize { get { return 1f; } }

    protected Color32 drawingColor
    {
        get
        {
            // Only alpha is set here; NGUI's drawingColor also premultiplies alpha when the
            // material needs it and converts the colour to linear space in linear-colour projects.
            Color c = mColor;
            c.a = finalAlpha;
            return c;
        }
    }

    /// <summary>Adds one quad over drawingDimensions with texture coordinates from outer (flipped as set), cut by the fill amount for Filled sprites.</summary>
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
    {
        Vector4 v = drawingDimensions;
        float u0 = outer.xMin, u1 = outer.xMax, v0 = outer.yMin, v1 = outer.yMax;
        if (mFlip == Flip.Horizontally || mFlip == Flip.Both) { float t = u0; u0 = u1; u1 = t; }
        if (mFlip == Flip.Vertically || mFlip == Flip.Both) { float t = v0; v0 = v1; v1 = t; }

        // Only Horizontal and Vertical fills are cut here, so the radial directions draw the whole
        // quad. Because inner is never read, Sliced, Tiled and Advanced sprites also come out as
        // Simple ones, where NGUI builds radial, nine-slice and tiled geometry.
        if (mType == Type.Filled && mFillAmount < 1f)
        {
            if (mFillDirection == FillDirection.Horizontal)
            {
                if (mInvert) { v.x = v.z - (v.z - v.x) * mFillAmount; u0 = u1 - (u1 - u0) * mFillAmount; }
                else { v.z = v.x + (v.z - v.x) * mFillAmount; u1 = u0 + (u1 - u0) * mFillAmount; }
            }
            else if (mFillDirection == FillDirection.Vertical)
            {
                if (mInvert) { v.y = v.w - (v.w - v.y) * mFillAmount; v0 = v1 - (v1 - v0) * mFillAmount; }
                else { v.w = v.y + (v.w - v.y) * mFillAmount; v1 = v0 + (v1 - v0) * mFillAmount; }
            }
            if (mFillAmount < 0.001f) return;
        }

        Color32 c = drawingColor;
        Color32 top = c, bottom = c;
        if (mApplyGradient)
        {
            Color dc = c;
            top = dc * mGradientTop;
            bottom = dc * mGradientBottom;
        }
        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));
        uvs.Add(new Vector2(u0, v0));
        uvs.Add(new Vector2(u0, v1));
        uvs.Add(new Vector2(u1, v1));
        uvs.Add(new Vector2(u1, v0));
        cols.Add(bottom);
        cols.Add(top);
        cols.Add(top);
        cols.Add(bottom);
    }
}

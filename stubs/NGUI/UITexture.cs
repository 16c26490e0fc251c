// Stands in for NGUI's UITexture: a widget showing a whole texture (or a part given by uvRect).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Shader mShader;
    [SerializeField] Vector4 mBorder = Vector4.zero;
    [System.NonSerialized] int mPMA = -1;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            return mMat != null ? mMat.mainTexture : null;
        }
        set
        {
            if (mTexture == value) return;
            mTexture = value;
            MarkAsChanged();
        }
    }

    public override Material material
    {
        get { return mMat; }
        set { if (mMat != value) { mMat = value; mPMA = -1; MarkAsChanged(); } }
    }

    public override Shader shader
    {
        get { return mMat != null ? mMat.shader : mShader; }
        set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
    }

    public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

    /// <summary>Sizes the widget to the texture's size, then rounds the position.</summary>
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null && (type == Type.Simple || type == Type.Filled))
        {
            int w = Mathf.RoundToInt(tex.width * mRect.width);
            int h = Mathf.RoundToInt(tex.height * mRect.height);
            if ((w & 1) == 1) ++w;
            if ((h & 1) == 1) ++h;
            width = w;
            height = h;
        }
        base.MakePixelPerfect();
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex == null) return;
        int offset = verts.size;
        // This stub ignores the border and passes uvRect as both the outer and the inner
        // rectangle. NGUI's UITexture shrinks the inner rectangle by the border, so sliced
        // textures keep their edges.
        Fill(verts, uvs, cols, mRect, mRect);
        if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
    }
}

// Stands in for NGUI's UISprite, UISpriteData and UIAtlas: a sprite names a region of an atlas texture; an atlas of
// blank art (no sprites listed) has every sprite, blank.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;

    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
    public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }

    public void SetRect(int x, int y, int width, int height)
    {
        this.x = x; this.y = y; this.width = width; this.height = height;
    }

    public void CopyFrom(UISpriteData sd)
    {
        name = sd.name;
        x = sd.x; y = sd.y; width = sd.width; height = sd.height;
        borderLeft = sd.borderLeft; borderRight = sd.borderRight; borderTop = sd.borderTop; borderBottom = sd.borderBottom;
        paddingLeft = sd.paddingLeft; paddingRight = sd.paddingRight; paddingTop = sd.paddingTop; paddingBottom = sd.paddingBottom;
    }
}

/// <summary>A texture cut into named sprites.</summary>
public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;
    [SerializeField] UIAtlas mReplacement;

    public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : material; } set { material = value; } }
    public Texture texture { get { Material m = spriteMaterial; return m != null ? m.mainTexture : null; } }
    public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }
    public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value; } }

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set { mSprites = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in mSprites) if (s.name == name) return s;
        // An atlas of blank art (no sprites listed) has each sprite asked for, blank: no size, no border.
        if (mSprites.Count > 0) return null;
        // NGUI's GetSprite gives null for any name the atlas lacks. Only this stub makes blank
        // entries, and only for an atlas with no listed sprites. It caches them by name, so asking
        // for the same name again returns the same object.
        if (mBlank == null) mBlank = new Dictionary<string, UISpriteData>();
        if (!mBlank.TryGetValue(name, out UISpriteData blank)) mBlank[name] = blank = new UISpriteData { name = name };
        return blank;
    }
    [System.NonSerialized] Dictionary<string, UISpriteData> mBlank;

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> names = new BetterList<string>();
        foreach (UISpriteData s in spriteList) names.Add(s.name);
        return names;
    }

    /// <summary>
    /// Empty in this stub. In NGUI, UIAtlas.MarkAsChanged makes the sprites that use this atlas
    /// refresh.
    /// </summary>
    public void MarkAsChanged() { }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [System.NonSerialized] protected UISpriteData mSprite;
    [System.NonSerialized] bool mSpriteSet;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value) return;
            mAtlas = value;
            mSpriteSet = false;
            mSprite = null;
            MarkAsChanged();
        }
    }

    /// <summary>The name of the sprite in the atlas; kept as set even when the atlas lacks it.</summary>
    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            mSprite = null;
            mSpriteSet = false;
            MarkAsChanged();
        }
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
    public override Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }
    public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null) return base.border;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
        set { }
    }

    public override int minWidth
    {
        get
        {
            if (type == Type.Sliced || type == Type.Advanced)
            {
                Vector4 b = border * pixelSize;
                int min = Mathf.RoundToInt(b.x + b.z);
                return Mathf.Max(base.minWidth, (min & 1) == 1 ? min + 1 : min);
            }
            return base.minWidth;
        }
    }

    public override int minHeight
    {
        get
        {
            if (type == Type.Sliced || type == Type.Advanced)
            {
                Vector4 b = border * pixelSize;
                int min = Mathf.RoundToInt(b.y + b.w);
                return Mathf.Max(base.minHeight, (min & 1) == 1 ? min + 1 : min);
            }
            return base.minHeight;
        }
    }

    public UISpriteData GetAtlasSprite()
    {
        if (!mSpriteSet) mSprite = null;
        // With an empty sprite name this stub returns null. NGUI's UISprite instead takes the
        // atlas's first listed sprite and adopts that sprite's name.
        if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
        {
            mSprite = mAtlas.GetSprite(mSpriteName);
            mSpriteSet = mSprite != null;
        }
        return mSprite;
    }

    /// <summary>Sizes the widget to the sprite's own size (when the sprite is known), then rounds the position.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (type == Type.Simple || type == Type.Filled || !sp.hasBorder))
        {
            float ps = pixelSize;
            int w = Mathf.RoundToInt(ps * (sp.width + sp.paddingLeft + sp.paddingRight));
            int h = Mathf.RoundToInt(ps * (sp.height + sp.paddingTop + sp.paddingBottom));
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
        if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
        if (mSprite == null) return;
        Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
            mSprite.width - mSprite.borderLeft - mSprite.borderRight, mSprite.height - mSprite.borderBottom - mSprite.borderTop);
        outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
        inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
        int offset = verts.size;
        Fill(verts, uvs, cols, outer, inner);
        if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
    }
}

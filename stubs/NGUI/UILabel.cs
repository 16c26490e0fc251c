// Stands in for NGUI's UILabel, UIFont and NGUIText: a label keeps its text, font, size, colours and effect;
// its printed size is measured from the text (wide characters a full font size, narrow ones half), without drawing.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
    public enum SymbolStyle { None, Normal, Colored }

    static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?|c|/c)\]");

    /// <summary>The text without its colour and style tags.</summary>
    public static string StripSymbols(string text)
    {
        return string.IsNullOrEmpty(text) ? text : Markup.Replace(text, string.Empty);
    }

    /// <summary>Width of one character at a font size: ASCII and half-width forms are half as wide as the size.</summary>
    public static float CharWidth(char c, int fontSize)
    {
        bool narrow = c < 0x1100 || (c >= 0xFF61 && c <= 0xFFDC);
        return narrow ? fontSize * 0.5f : fontSize;
    }

    public static string EncodeColor(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }
}

/// <summary>A bitmap font: its size and the atlas its glyphs come from.</summary>
public class UIFont : MonoBehaviour
{
    [SerializeField] Material mMat;
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] UIFont mReplacement;
    [SerializeField] int mSize = 16;
    [SerializeField] Font mDynamicFont;

    public int defaultSize { get { return mReplacement != null ? mReplacement.defaultSize : mSize; } set { mSize = value; } }
    public UIAtlas atlas { get { return mReplacement != null ? mReplacement.atlas : mAtlas; } set { mAtlas = value; } }
    public Material material { get { return mReplacement != null ? mReplacement.material : mMat; } set { mMat = value; } }
    public Texture texture { get { Material m = material; return m != null ? m.mainTexture : null; } }
    public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
    public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
    public bool isDynamic { get { return mDynamicFont != null; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeHeight, ResizeFreely }
    public enum Crispness { Never, OnDesktop, Always }

    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    [SerializeField] Font mTrueTypeFont;
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] bool mEncoding = true;
    [SerializeField] int mMaxLineCount;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
    [SerializeField] Vector2 mEffectDistance = Vector2.one;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] bool mApplyGradient;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] int mSpacingX;
    [SerializeField] int mSpacingY;
    [SerializeField] bool mUseFloatSpacing;
    [SerializeField] float mFloatSpacingX;
    [SerializeField] float mFloatSpacingY;
    [SerializeField] bool mMultiline = true;

    [System.NonSerialized] Vector2 mCalculatedSize = Vector2.zero;
    [System.NonSerialized] string mProcessedText;
    [System.NonSerialized] bool mShouldBeProcessed = true;
    [System.NonSerialized] bool mTruncated;
    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value) return;
            mText = value ?? "";
            MarkAsChanged();
            ProcessAndRequest();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; mShouldBeProcessed = true; ProcessAndRequest(); } }
    }

    public int defaultFontSize { get { return mFont != null ? mFont.defaultSize : mFontSize; } }

    public FontStyle fontStyle { get { return mFontStyle; } set { if (mFontStyle != value) { mFontStyle = value; mShouldBeProcessed = true; } } }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont != null ? mTrueTypeFont : (mFont != null ? mFont.dynamicFont : null); }
        set { if (mTrueTypeFont != value) { mTrueTypeFont = value; mFont = null; mShouldBeProcessed = true; MarkAsChanged(); } }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set { if (mFont != value) { mFont = value; mTrueTypeFont = null; mShouldBeProcessed = true; MarkAsChanged(); } }
    }

    public Object ambigiousFont
    {
        get { return mFont != null ? (Object)mFont : mTrueTypeFont; }
        set { if (value is UIFont f) bitmapFont = f; else trueTypeFont = value as Font; }
    }

    public NGUIText.Alignment alignment { get { return mAlignment; } set { if (mAlignment != value) { mAlignment = value; MarkAsChanged(); } } }
    public bool supportEncoding { get { return mEncoding; } set { if (mEncoding != value) { mEncoding = value; mShouldBeProcessed = true; } } }
    public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; mShouldBeProcessed = true; ProcessAndRequest(); } } }
    public bool multiLine { get { return mMultiline; } set { if (mMultiline != value) { mMultiline = value; mShouldBeProcessed = true; } } }
    public int maxLineCount { get { return mMaxLineCount; } set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); mShouldBeProcessed = true; } } }

    public bool applyGradient { get { return mApplyGradient; } set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } } }
    public Color gradientTop { get { return mGradientTop; } set { if (mGradientTop != value) { mGradientTop = value; MarkAsChanged(); } } }
    public Color gradientBottom { get { return mGradientBottom; } set { if (mGradientBottom != value) { mGradientBottom = value; MarkAsChanged(); } } }

    public int spacingX { get { return mSpacingX; } set { if (mSpacingX != value) { mSpacingX = value; mShouldBeProcessed = true; } } }
    public int spacingY { get { return mSpacingY; } set { if (mSpacingY != value) { mSpacingY = value; mShouldBeProcessed = true; } } }
    public bool useFloatSpacing { get { return mUseFloatSpacing; } set { mUseFloatSpacing = value; mShouldBeProcessed = true; } }
    public float floatSpacingX { get { return mFloatSpacingX; } set { mFloatSpacingX = value; mShouldBeProcessed = true; } }
    public float floatSpacingY { get { return mFloatSpacingY; } set { mFloatSpacingY = value; mShouldBeProcessed = true; } }
    float effectiveSpacingX { get { return mUseFloatSpacing ? mFloatSpacingX : mSpacingX; } }
    float effectiveSpacingY { get { return mUseFloatSpacing ? mFloatSpacingY : mSpacingY; } }

    public Effect effectStyle { get { return mEffectStyle; } set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } } }
    public Color effectColor { get { return mEffectColor; } set { if (mEffectColor != value) { mEffectColor = value; MarkAsChanged(); } } }
    public Vector2 effectDistance { get { return mEffectDistance; } set { if (mEffectDistance != value) { mEffectDistance = value; MarkAsChanged(); } } }

    public override Material material
    {
        get { return mFont != null ? mFont.material : (mTrueTypeFont != null ? mTrueTypeFont.material : null); }
        // Assignments are dropped, so the material always comes from the font; NGUI's UILabel
        // keeps an assigned material and uses it ahead of the font's.
        set { }
    }

    public override Texture mainTexture
    {
        get { Material m = material; return m != null ? m.mainTexture : null; }
        set { }
    }

    /// <summary>The text as it is printed: tags stripped when encoding is on, cut to the line limit.</summary>
    public string processedText
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mProcessedText;
        }
    }

    /// <summary>Size the text takes when printed, in pixels.</summary>
    public Vector2 printedSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mCalculatedSize;
        }
    }

    public override Vector4 drawingDimensions
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return base.drawingDimensions;
        }
    }

    public override void MarkAsChanged()
    {
        mShouldBeProcessed = true;
        base.MarkAsChanged();
    }

    void ProcessAndRequest()
    {
        mShouldBeProcessed = true;
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
    }

    /// <summary>
    /// Does nothing here; NGUI's UILabel copies its font, size, style, spacing and region into
    /// NGUIText's shared fields here before any printing or wrapping.
    /// </summary>
    public void UpdateNGUIText() { }

    /// <summary>Measures the text: wraps lines at the widget's width (unless it resizes freely) and, for resizing labels, sizes the widget to it.</summary>
    public void ProcessText()
    {
        mShouldBeProcessed = false;
        string plain = mEncoding ? NGUIText.StripSymbols(mText) : mText;
        plain = plain ?? "";
        int size = mFont != null && mTrueTypeFont == null && mFontSize <= 0 ? mFont.defaultSize : mFontSize;
        // Unlike NGUI, ShrinkContent never lowers the font size to make the text fit, and
        // ClampContent never drops lines below the widget's height; only maxLineCount cuts text,
        // and height is counted as lines times the font size. Example: "ab\ncd" at size 16 with no
        // spacing gives two lines, each 8 + 8 = 16 wide, so the printed size is 16 by 32.
        float maxWidth = (mOverflow == Overflow.ResizeFreely || !mMultiline) ? float.MaxValue : Mathf.Max(1, mWidth);

        StringBuilder output = new StringBuilder();
        float widest = 0f, lineWidth = 0f;
        int lines = 1;
        mTruncated = false;
        foreach (char c in plain)
        {
            if (c == '\n')
            {
                if (!mMultiline) continue;
                if (mMaxLineCount > 0 && lines >= mMaxLineCount) { mTruncated = true; break; }
                widest = Mathf.Max(widest, lineWidth);
                lineWidth = 0f;
                lines++;
                output.Append(c);
                continue;
            }
            float cw = NGUIText.CharWidth(c, size) + effectiveSpacingX;
            if (lineWidth > 0f && lineWidth + cw > maxWidth)
            {
                if (mMaxLineCount > 0 && lines >= mMaxLineCount) { mTruncated = true; break; }
                widest = Mathf.Max(widest, lineWidth);
                lineWidth = 0f;
                lines++;
                output.Append('\n');
            }
            lineWidth += cw;
            output.Append(c);
        }
        widest = Mathf.Max(widest, lineWidth);
        float height = plain.Length == 0 ? 0f : lines * size + (lines - 1) * effectiveSpacingY;
        mProcessedText = output.ToString();
        mCalculatedSize = new Vector2(Mathf.Ceil(widest), Mathf.Ceil(height));

        if (mOverflow == Overflow.ResizeFreely)
        {
            SetDimensions(Mathf.RoundToInt(mCalculatedSize.x), Mathf.RoundToInt(mCalculatedSize.y));
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            SetDimensions(mWidth, Mathf.RoundToInt(mCalculatedSize.y));
        }
        mShouldBeProcessed = false;
    }

    /// <summary>Resizing labels take the printed size; others only round their position.</summary>
    public override void MakePixelPerfect()
    {
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
        base.MakePixelPerfect();
    }

    /// <summary>Whether the whole text fits in the label; final holds what fits.</summary>
    public bool Wrap(string text, out string final)
    {
        string saved = mText;
        mText = text ?? "";
        ProcessText();
        final = mProcessedText;
        bool fits = !mTruncated;
        mText = saved;
        mShouldBeProcessed = true;
        return fits;
    }

}

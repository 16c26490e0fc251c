// Stands in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value 0..1 (optionally in steps) shown by a
// foreground widget; changes run the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing here moves the value from input: the stub has no drag, key or background handling.
/// NGUI's UIProgressBar sets the value from where its foreground or background is pressed and
/// dragged.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public Transform thumb;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

    public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }
    public UIWidget backgroundWidget { get { return mBG; } set { if (mBG != value) { mBG = value; ForceUpdate(); } } }
    public FillDirection fillDirection { get { return mFill; } set { if (mFill != value) { mFill = value; ForceUpdate(); } } }

    /// <summary>The value 0..1; with steps it snaps to the nearest step.</summary>
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { Set(value, true); }
    }

    public float alpha
    {
        get
        {
            if (mFG != null) return mFG.alpha;
            if (mBG != null) return mBG.alpha;
            return 1f;
        }
        set
        {
            if (mFG != null) mFG.alpha = value;
            if (mBG != null) mBG.alpha = value;
        }
    }

    protected void Set(float input, bool notify)
    {
        float val = Mathf.Clamp01(input);
        if (mValue == val) return;
        float before = value;
        mValue = val;
        if (before == value) return;
        ForceUpdate();
        if (notify && current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>Shows the value on the foreground: fill amount for filled sprites, else the width or height as a share of the background.</summary>
    public virtual void ForceUpdate()
    {
        if (mFG == null) return;
        float v = value;
        UIBasicSprite sprite = mFG as UIBasicSprite;
        bool horizontal = mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft;
        bool inverted = mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
            {
                sprite.fillDirection = horizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
                sprite.invert = inverted;
            }
            sprite.fillAmount = v;
        }
        else if (mBG != null)
        {
            if (horizontal) mFG.width = Mathf.RoundToInt(mBG.width * v);
            else mFG.height = Mathf.RoundToInt(mBG.height * v);
        }
        if (thumb != null && mBG != null)
        {
            Vector3[] c = mBG.localCorners;
            Vector3 p = horizontal
                ? new Vector3(Mathf.Lerp(c[0].x, c[2].x, inverted ? 1f - v : v), (c[0].y + c[1].y) * 0.5f, 0f)
                : new Vector3((c[0].x + c[2].x) * 0.5f, Mathf.Lerp(c[0].y, c[1].y, inverted ? 1f - v : v), 0f);
            thumb.position = mBG.cachedTransform.TransformPoint(p);
        }
    }

    protected virtual void Start() { ForceUpdate(); }
}

public class UISlider : UIProgressBar
{
    [System.Obsolete("Use 'value' instead")]
    public float sliderValue { get { return value; } set { this.value = value; } }

    /// <summary>A press on the slider ends with onDragFinished.</summary>
    protected void OnPress(bool isPressed)
    {
        if (!isPressed && onDragFinished != null) onDragFinished();
    }
}

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mSize == val) return;
            mSize = val;
            // barSize is only stored here, because ForceUpdate is still the progress bar's and
            // shows the value as a fill or a width. NGUI's UIScrollBar draws a handle of this size
            // at the value's place.
            ForceUpdate();
        }
    }
}

// Stands in for NGUI's UIPopupList: a list of items; a click opens a drop-down ("Drop-down List") with one label
// per item; a click on an item's label picks it as the value (running onChange) and closes the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
    public enum Position { Auto, Above, Below }
    public enum OpenOn { ClickOrTap, RightClick, DoubleClick, Manual }

    public static UIPopupList current;
    static GameObject mChild;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public Position position = Position.Auto;
    public OpenOn openOn = OpenOn.ClickOrTap;
    public UIAtlas atlas;
    public UIFont bitmapFont;
    public Font trueTypeFont;
    public int fontSize = 16;
    public FontStyle fontStyle = FontStyle.Normal;
    public string backgroundSprite;
    public string highlightSprite;
    public Color textColor = Color.white;
    public Color backgroundColor = Color.white;
    public Color highlightColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public bool isAnimated = true;
    public bool isLocalized;
    public Vector2 padding = new Vector2(4f, 4f);
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected UISprite mBackground;
    [System.NonSerialized] protected UISprite mHighlight;
    [System.NonSerialized] protected UILabel mHighlightedLabel;
    [System.NonSerialized] protected List<UILabel> mLabelList = new List<UILabel>();
    [SerializeField] protected string mSelectedItem;

    /// <summary>Whether a drop-down list is open now.</summary>
    public static bool isOpen { get { return current != null && mChild != null; } }

    public virtual string value
    {
        get { return mSelectedItem; }
        set { Set(value); }
    }

    public virtual object data
    {
        get
        {
            int index = items.IndexOf(mSelectedItem);
            return index >= 0 && index < itemData.Count ? itemData[index] : null;
        }
    }

    public bool isColliderEnabled
    {
        get { Collider c = GetComponent<Collider>(); return c == null || c.enabled; }
    }

    protected void Set(string value, bool notify = true)
    {
        if (mSelectedItem == value) return;
        mSelectedItem = value;
        if (notify) TriggerCallbacks();
    }

    protected void TriggerCallbacks()
    {
        UIPopupList old = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = old; }
    }

    public virtual void Clear()
    {
        items.Clear();
        itemData.Clear();
    }

    public virtual void AddItem(string text)
    {
        items.Add(text);
        itemData.Add(null);
    }

    public virtual void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }

    public virtual void RemoveItem(string text)
    {
        int index = items.IndexOf(text);
        if (index < 0) return;
        items.RemoveAt(index);
        if (index < itemData.Count) itemData.RemoveAt(index);
    }

    /// <summary>Builds the drop-down under the popup's panel: a background, a highlight and one label (named after its item) per item.</summary>
    public virtual void Show()
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || mChild != null || items.Count == 0) return;
        mLabelList.Clear();
        if (mPanel == null) mPanel = UIPanel.Find(transform);
        // Neither position nor isAnimated is read, so the list always opens downward from the
        // popup and appears at once. NGUI's UIPopupList places the list above the popup when asked
        // to, or when it would run off screen, and animates it in when isAnimated is set.
        Transform parentT = mPanel != null ? mPanel.cachedTransform : transform;

        mChild = new GameObject("Drop-down List");
        mChild.layer = gameObject.layer;
        current = this;
        Transform t = mChild.transform;
        t.parent = parentT;
        t.localPosition = parentT.InverseTransformPoint(transform.position);
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;

        GameObject bg = new GameObject("Background");
        bg.transform.parent = t;
        bg.transform.localPosition = Vector3.zero;
        bg.transform.localScale = Vector3.one;
        mBackground = bg.AddComponent<UISprite>();
        mBackground.pivot = UIWidget.Pivot.TopLeft;
        mBackground.atlas = atlas;
        mBackground.spriteName = backgroundSprite;
        mBackground.color = backgroundColor;

        GameObject hl = new GameObject("Highlight");
        hl.transform.parent = t;
        hl.transform.localScale = Vector3.one;
        mHighlight = hl.AddComponent<UISprite>();
        mHighlight.pivot = UIWidget.Pivot.TopLeft;
        mHighlight.atlas = atlas;
        mHighlight.spriteName = highlightSprite;
        mHighlight.color = highlightColor;

        float y = -padding.y;
        float widest = 0f;
        UILabel selected = null;
        for (int i = 0; i < items.Count; i++)
        {
            string s = items[i];
            GameObject lgo = new GameObject(s);
            lgo.layer = mChild.layer;
            lgo.transform.parent = t;
            lgo.transform.localScale = Vector3.one;
            UILabel lbl = lgo.AddComponent<UILabel>();
            lbl.pivot = UIWidget.Pivot.TopLeft;
            lbl.bitmapFont = bitmapFont;
            if (trueTypeFont != null) lbl.trueTypeFont = trueTypeFont;
            lbl.fontSize = fontSize;
            lbl.fontStyle = fontStyle;
            lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
            lbl.text = isLocalized ? (Localization.Get(s) ?? s) : s;
            lbl.color = textColor;
            lbl.cachedTransform.localPosition = new Vector3(padding.x, y, -1f);
            lbl.height = Mathf.Max(lbl.height, fontSize);
            y -= lbl.height + padding.y;
            widest = Mathf.Max(widest, lbl.printedSize.x);

            UIEventListener listener = UIEventListener.Get(lgo);
            listener.onHover = OnItemHover;
            listener.onClick = OnItemClick;
            listener.parameter = s;
            BoxCollider box = lgo.AddComponent<BoxCollider>();
            box.size = new Vector3(lbl.width, lbl.height, 1f);
            if (s == mSelectedItem || (selected == null && i == 0)) selected = lbl;
            mLabelList.Add(lbl);
        }
        mBackground.width = Mathf.RoundToInt(widest + padding.x * 2f);
        mBackground.height = Mathf.RoundToInt(-y);
        Highlight(selected, true);
    }

    /// <summary>Closes the drop-down; returns whether it was open.</summary>
    public virtual void CloseSelf()
    {
        if (mChild == null || current != this) return;
        UnityEngine.Object.Destroy(mChild);
        mChild = null;
        mBackground = null;
        mHighlight = null;
        mHighlightedLabel = null;
        mLabelList.Clear();
    }

    public static void Close()
    {
        if (current != null)
        {
            current.CloseSelf();
            current = null;
        }
    }

    protected virtual void OnItemHover(GameObject go, bool isOver)
    {
        if (isOver)
        {
            UILabel lbl = go.GetComponent<UILabel>();
            Highlight(lbl, false);
        }
    }

    protected virtual void OnItemClick(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        string item = listener != null ? listener.parameter as string : go.name;
        Select(go.GetComponent<UILabel>(), true);
        Set(item);
        CloseSelf();
        if (current == this) current = null;
    }

    protected virtual void Select(UILabel lbl, bool instant)
    {
        Highlight(lbl, instant);
    }

    /// <summary>Moves the highlight to the label.</summary>
    protected virtual void Highlight(UILabel lbl, bool instant)
    {
        // The instant flag is ignored and the highlight jumps to the label; NGUI slides it there
        // when the list is animated and the move is not instant.
        if (mHighlight == null || lbl == null) return;
        mHighlightedLabel = lbl;
        mHighlight.cachedTransform.localPosition = GetHighlightPosition();
    }

    protected virtual Vector3 GetHighlightPosition()
    {
        if (mHighlightedLabel == null || mHighlight == null) return Vector3.zero;
        Vector3 p = mHighlightedLabel.cachedTransform.localPosition;
        return new Vector3(p.x - padding.x * 0.5f, p.y + padding.y * 0.5f, 0f);
    }

    protected virtual void OnClick()
    {
        // Only ClickOrTap opens the list here; NGUI's popup also opens on a right click for
        // RightClick and on a double click for DoubleClick.
        if (openOn != OpenOn.ClickOrTap) return;
        if (mChild == null) Show();
        else if (current == this) { CloseSelf(); current = null; }
    }

    protected virtual void OnDisable() { CloseSelf(); }
}

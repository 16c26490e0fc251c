/*
 * Controls a window's title bar: its text, its alignment and its vertical place. Awake takes the
 * UISprite on the same object, which SetTopMargin and titleTotalHeight use through its anchors. An
 * empty title hides the bar, and any other title shows it.
 */
using TalsaRa;
using UnityEngine;

public class WindowTitle : MonoBehaviourExtend
{
    public enum LabelAlign
    {
        LEFT,
        CENTER,
    }

    const int POPUP_TITLE_HIGHT = 36;

    [SerializeField]
    UILabel _titleText;
    UISprite _baseSprite;

    public string title
    {
        get { return _titleText.text; }
    }

    public LabelAlign align { set { SetAlign(value); }}

    public int titleTotalHeight
    {
        // Gives the distance from the anchor's top to the bar's bottom: after SetTopMargin(20) the
        // bottom offset is -56, so this returns 56.
        get { return Mathf.Abs(_baseSprite.bottomAnchor.absolute); }
    }

    void Awake()
    {
        _baseSprite = transform.GetComponent<UISprite>();
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetTitle(string title)
    {
        // 指定されたタイトル文字列が""の場合は
        // タイトルを描画しない
        if(string.IsNullOrEmpty(title))
        {
            SetActive(false);
            return;
        }
        
        _titleText.text = title;
        SetActive(true);
    }

    public void SetTopMargin(int vMargin)
    {
        _baseSprite.topAnchor.absolute = vMargin * -1;
        // Keeps the bar 36 high: a margin of 20 puts the top at -20 and the bottom at -56.
        _baseSprite.bottomAnchor.absolute = (vMargin + POPUP_TITLE_HIGHT) * -1;
    }

    void SetAlign(LabelAlign align)
    {
        // Only LEFT changes anything; CENTER leaves the label as the prefab has it.
        if (align == LabelAlign.LEFT)
        {
            _titleText.alignment = NGUIText.Alignment.Left;
            _titleText.leftAnchor.Set(transform, 0, 45);
        }
    }
}

/*
 * Extends the popup list with a custom highlight bar and a check mark on the last chosen entry.
 * Show builds the cursor under the drop-down object found by name, hides it and the stock
 * highlight, and parents the check icon to the label matching _select. Highlight fades or slides
 * the cursor to the hovered label and recolours labels and the icon. CloseSelf stores the chosen
 * item in _select and destroys the cursor and icon, so each opening builds them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Home
{
public class DalnomexPopupList : UIPopupList
{
  [SerializeField]
  private UISprite _checkIconPrefab;

  public DalnomexPopupListHighlight _highlightPrefab;
  DalnomexPopupListHighlight _cursor;
  bool _onHighlight;
  UISprite _checkIcon;
  GameObject _dropDownList;

  string _select;

  [SerializeField]
  private Color hoverColor = Color.white;

  private GameObject DropDownList
  {
    // Looked up by object name and cached; CloseSelf clears the cache so the next Show searches
    // again.
    get { return _dropDownList ?? (_dropDownList = GameObject.Find("Drop-down List")); }
    set { _dropDownList = value; }
  }

  public float BottomY
  {
    get
    {
      if (mBackground == null)
      {
        return 0.0f;
      }
      float halfHeight = 0f;
      var pos = mBackground.transform.position;
      // World y divided by the vertical world scale gives y in the background's own units, then
      // its height is subtracted. For example, y 2 at scale 0.005 gives 400, and minus a height of
      // 150 gives 250.
      halfHeight = pos.y / mBackground.transform.lossyScale.y;
      halfHeight -= mBackground.height;
      return halfHeight;
    }
  }

  bool isSelecgedLabel(UILabel label)
  {
    // When the list is localized, _select holds a key, and the label text is compared with its
    // translation.
    return label.text == (isLocalized ? Localize.Get(_select) : _select);
  }

  public override void Show()
  {
    base.Show();
    CreateHighlight();
    ExtendShow();
    // Runs after base Show has filled mLabelList. An index of -1 means no label matches, so no
    // check icon is made.
    var selectIndex = mLabelList.FindIndex(x => isSelecgedLabel(x));
    if (selectIndex >= 0)
    {
      CreateCheckIcon();
      if (_checkIcon != null)
      {
        _checkIcon.color = textColor;
        // The icon sits 40 across and half a label height down. It is set before reparenting with
        // worldPositionStays false, so these values become its offset inside the label.
        _checkIcon.transform.localPosition = new Vector3(40, -mLabelList[selectIndex].height/2f);
        _checkIcon.transform.SetParent(mLabelList[selectIndex].transform,false);
      }
    }
  }

  void ExtendShow()
  {
    _onHighlight = false;
    if (_cursor != null)
    {
      _cursor.gameObject.SetActive(false);
    }
    if (mHighlight != null)
    {
      mHighlight.gameObject.SetActive(false);
    }
  }

  void CreateHighlight()
  {
    if (_cursor == null)
    {
      if (_highlightPrefab == null)
      {
        // With no prefab configured there is no custom cursor, and Highlight returns early.
        return;
      }
      _cursor = Instantiate<DalnomexPopupListHighlight>(_highlightPrefab);
    }

    _cursor.transform.SetParent(DropDownList.transform, false);
    if (mLabelList.Count > 0)
    {
      // The cursor is 70% of the background width and one label height plus vertical padding tall,
      // sized from the first label.
      _cursor.SetSize((int)(mBackground.width * 0.7f), (int)(mLabelList[0].height + padding.y));
    }
  }

  void CreateCheckIcon()
  {
    Debug.Log("CreateCheckIcon");
    if (_checkIconPrefab != null)
    {
      if (_checkIcon == null)
      {
        Debug.Log("CreateCheckIcon Instantiate");
        _checkIcon = Instantiate<UISprite>(_checkIconPrefab);
      }
    }
  }

  protected override void OnItemHover(GameObject go, bool isOver)
  {
    // On leaving an item, the cursor turns invisible and every label returns to textColor before
    // the base handling runs.
    if (!isOver)
    {
      if (_cursor != null)
      {
        _cursor.alpha = 0;
      }
      if (mLabelList.Count > 0)
      {
        mLabelList.ForEach(x => x.color = textColor);
      }
    }
    base.OnItemHover(go, isOver);
  }

  protected override void Highlight(UILabel lbl, bool instant)
  {
    CreateHighlight();
    mHighlightedLabel = lbl;
    // Resetting all labels first leaves only the hovered one in hoverColor.
    mLabelList.ForEach(x => x.color = textColor);
    if (_checkIcon != null)
    {
      _checkIcon.color = textColor;
    }
    var pos = GetHighlightPosition();

    if (_cursor != null)
    {
      _cursor.gameObject.SetActive(true);
    }

    if (_cursor == null)
    {
      return;
    }

    // On the first highlight since Show, the cursor jumps to the position and fades in over 0.1 s;
    // later highlights slide it there. In the first case with instant or no animation, the label
    // keeps textColor.
    if (!_onHighlight)
    {
      _onHighlight = true;
      _cursor.transform.localPosition = pos;

      if (!instant && isAnimated)
      {
        _cursor.alpha = 0f;
        TweenAlpha.Begin(_cursor.gameObject, 0.1f, 1f).method = UITweener.Method.EaseOut;
        lbl.color = hoverColor;
        HighLightCheckIcon(lbl, instant);
      }
    }
    else
    {
      if (!instant && isAnimated)
      {
        _cursor.alpha = 1f;
        TweenPosition.Begin(_cursor.gameObject, 0.1f, pos).method = UITweener.Method.EaseOut;
        lbl.color = hoverColor;
      }
      else
      {
        _cursor.transform.localPosition = pos;
        lbl.color = hoverColor;
      }
      HighLightCheckIcon(lbl, instant);
    }
  }

  void HighLightCheckIcon(UILabel lbl, bool instant)
  {
    // Only the label matching _select recolours the check icon.
    if (_checkIcon != null && isSelecgedLabel(lbl))
    {
      if (!instant && isAnimated)
      {
        TweenColor.Begin(_checkIcon.gameObject, 0.1f, hoverColor).method = UITweener.Method.EaseOut;
      }
      else
      {
        _checkIcon.color = hoverColor;
      }
    }
  }

  protected override Vector3 GetHighlightPosition()
  {
    if (_highlightPrefab == null)
    {
      // Without a custom prefab, the base list's own positioning is kept.
      return base.GetHighlightPosition();
    }

    if (mBackground == null || mHighlightedLabel == null)
    {
      return Vector3.zero;
    }

    // Horizontally at the background's centre; vertically at the label's local y minus half its
    // height.
    return new Vector3(mBackground.width/2, mHighlightedLabel.cachedTransform.localPosition.y - mHighlightedLabel.height/2, 0f);
  }

  public override void CloseSelf()
  {
    base.CloseSelf();
    // Remembers the chosen item so the next Show can mark it.
    if (mSelectedItem != null)
    {
      _select = mSelectedItem;
    }
    DropDownList = null;
    if (_cursor != null)
    {
      UnityEngine.Object.Destroy(_cursor.gameObject);
      _cursor = null;
    }
    _onHighlight = false;
    if (_checkIcon != null)
    {
      UnityEngine.Object.Destroy(_checkIcon.gameObject);
      _checkIcon = null;
    }
  }

  private Vector3 GetHighlightPosition(UILabel item)
  {
    if (mBackground == null || item == null)
    {
      return Vector3.zero;
    }
    return new Vector3(mBackground.width/2, item.cachedTransform.localPosition.y - item.height/2, 0f);
  }
}

public class DalnomexPopupListHighlight : MonoBehaviour
{
  [SerializeField]
  private UIWidget _container;
  [SerializeField]
  private UISprite _topLine;
  [SerializeField]
  private UISprite _bottomLine;

  /// <summary>
  /// Forwards to the container widget's alpha, which the popup list uses to hide the bar and fade
  /// it in.
  /// </summary>
  public float alpha
  {
    get { return _container.alpha; }
    set { _container.alpha = value; }
  }

  public void SetSize(int w, int h)
  {
    _container.width = w;
    _container.height = h;
  }
}
}

/*
 * Window that steps through newly obtained characters and dresses one at a time. SetContents turns
 * the lists into a queue with characters first, creates one content instance and shows the first
 * entry. Each entry resets the window 500 units up and transparent; the open or change coroutine
 * then fades it in and slides it to the centre. Backdrop taps are ignored until that finishes,
 * then each tap advances to the next entry or closes the window after the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Network;
using TalsaRa.InvokeExtension;

namespace Home.Gacha
{
public class NewItemGetWindow : DalnomexCommonWindowBase
{
  NewItemGetContent _content;
  List<NewItemGetContentParam> _items;
  int _itemIndex;
  private bool _isSetupContentFinished;

  public static NewItemGetWindow Create(GameObject parent)
  {
    return DalnomexCommonWindowBase.Create<NewItemGetWindow>(parent);
  }

  protected override void OnAwake()
  {
    base.OnAwake();

    // With no close button, backdrop taps are the only way through the queue.
    isShowCloseButton = false;
    this.SetWindowSize<NewItemGetWindow>(WindowSize.SIZE_S);
    _bgSprite.OnClickBackscreen = _OnClickBackScreen;
    _bottomBorder.gameObject.SetActive(false);
  }

  public void SetContents(
      NewItemGetContent prefab,
      List<string>  charas, List<NewDressInfo>  dresses)
  {
    _isSetupContentFinished = false;
    _items = new List<NewItemGetContentParam>();
    _itemIndex = 0;
    charas = Utility.Compact(charas);
    dresses = Utility.Compact(dresses);

    // Characters are queued before dresses, so every new member is shown before any new dress.
    if(charas != null && charas.Count > 0)
    {
      foreach(var c in charas)
      {
        _items.Add(new NewItemGetContentParam(c));
      }
    }
    if(dresses != null && dresses.Count > 0)
    {
      foreach(var d in dresses)
      {
        _items.Add(new NewItemGetContentParam(d));
      }
    }

    // One content instance serves every entry, and _SetContent refills it for each item.
    _content  = UnityEngine.Object.Instantiate<NewItemGetContent>(prefab);
    AddChildWithLocalTransform(_content.gameObject, baseSprite.gameObject);
    SetLayer(_content.gameObject, baseSprite.gameObject.layer);
    _content.AddContent(baseSprite.transform);

    _SetContent();
  }

  private void _SetContent()
  {
    _isSetupContentFinished = false;
    _content.TouchScreenActive(false);
    var centerBasePos = new Vector3(0f, 500f);
    this.transform.localPosition = centerBasePos;
    panel.alpha = 0;

    // With no items the content is left unfilled, but the animation still runs and the first
    // backdrop tap closes the window.
    if(_items.Count == 0) return;
    var item = _items[_itemIndex];
    switch(item.itemType)
    {
      case NewItemGetContent.ViewType.Member:
        this.SetTitle<NewItemGetWindow>(Localize.Get("gacha_result.new_member.title"));
        _content.SetupCharacterInfo(item.itemId);
        break;

      case NewItemGetContent.ViewType.Dress:
        this.SetTitle<NewItemGetWindow>(Localize.Get("gacha_result.new_dress_and_story.title"));
        _content.SetupDressInfo(item.itemId, item.cardStoryId);
        break;
    }
  }

  // ===========================================================================
  // Animation
  // ===========================================================================

  protected override IEnumerator OpenAnimation()
  {
    this.SetupWindow();

    // A short pause after SetupWindow, before the first entry animates in.
    yield return new WaitForSeconds(0.1f);

    yield return StartCoroutine(_ChangeContentAnimation());
  }

  private IEnumerator _ChangeContentAnimation()
  {
    Sequence seq = DOTween.Sequence();
    // Fades the panel to full alpha over 0.4 s while the joined tween moves the window from its
    // offset to the centre.
    seq.Append(
        DOTween.To(() => this.panel.alpha, x => this.panel.alpha = x, 
          1, 400f / 1000f)
        );
    seq.Join(
        this.transform.DOLocalMove(Vector3.zero, 400f / 1000f)
        );
    seq.Play();
    yield return seq.WaitForCompletion();
    yield return new WaitForSeconds(0.1f);

    // The touch prompt appears, and taps count, only after the tween and a further 0.1 s.
    _content.TouchScreenActive(true);
    _isSetupContentFinished = true;
  }

  private void _OnClickBackScreen()
  {
    // Ignores taps while the entry is still animating in.
    if(_isSetupContentFinished == false) return;

    // With three items, taps move the index from 0 to 1 to 2; the third tap makes it 3 and closes
    // the window.
    _itemIndex++;
    if(_itemIndex < _items.Count)
    {
      _SetContent();
      StartCoroutine(_ChangeContentAnimation());
    }
    else
    {
      this.Close();
    }
  }
}
}

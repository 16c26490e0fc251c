/*
 * Page picker. PagerContent fills a scroll list with labels "1" to N, spaced 60 units apart, and
 * tracks the label the centring component snaps to. PagerWindow builds a common window around it;
 * on OK it passes the centred page number to OnSelectedPage, then closes and destroys itself.
 */
using UnityEngine;
using System;

namespace Home
{
public class PagerContent : TalsaRa.MonoBehaviourExtend 
{
  private const int PAGING_ITEM_HEIGHT = 60;

  [SerializeField]
  private UIScrollView _scrollView;
  [SerializeField]
  private Transform _container;
  [SerializeField]
  private Transform _pagerItemPrefab;

  private static string _PREFAB_PATH =
    "Prefabs/Window/PagerWindow/PagerContent";

  public int CurrentSelectedItem { get { return _currentSelectedItem; } }
  private Action<int> selectedItemCallback;
  private int _currentSelectedItem;

  void Awake()
  {
    // The centring callback updates the current page as the list snaps; the page starts at 1
    // before any centring.
    _container.GetComponent<UICenterOnChild>().onCenter = OnSelectedItem;
    _currentSelectedItem = 1;
  }
    
  public static PagerContent Create(GameObject parent)
  {
    var obj = UnityEngine.Object.Instantiate<PagerContent>(Resources.Load<PagerContent>(_PREFAB_PATH));
    obj.MoveParentWithLocalTransform(parent);
    obj.SetLayer(parent.layer);
    return obj;
  }

  public void Setup(int listCount)
  {
    SetModules(listCount);
    ResetScroll();
  }

  private void SetModules(int listCount)
  {
    int posY = 0;
    for (int i = 0; i < listCount; i ++)
    {
      var trans = CreatePagingItem();
      // Labels are 1-based, so OnSelectedItem can parse the text straight back as the page number.
      trans.GetComponent<UILabel>().text = (i+1).ToString();
      // Each item sits 60 lower than the last: pages 1, 2 and 3 are at y 0, -60 and -120. The x
      // value is taken from the new instance's world x.
      trans.localPosition = new Vector2(trans.position.x, posY);
      posY -= PAGING_ITEM_HEIGHT;
      AddChildWithLocalTransform(trans.gameObject, _container.gameObject);
    }
  }

  private Transform CreatePagingItem()
  {
    return UnityEngine.Object.Instantiate<Transform>(_pagerItemPrefab);
  }

  private void ResetScroll()
  {
  }

  public void OnSelectedItem(GameObject go)
  {
    UILabel page = go.GetComponent<UILabel>();
    if (page != null)
    {
      // Convert.ToInt32 parses the label text; text that is not numeric throws a FormatException.
      int selectedItem = Convert.ToInt32(page.text);
      _currentSelectedItem = selectedItem;
    }
  }
}

public class PagerWindow : TalsaRa.MonoBehaviourExtend
{
  DalnomexCommonWindowBase _window;
  PagerContent _content;
  public Action<int> OnSelectedPage;

  int CurrentPage { get { return _content.CurrentSelectedItem; } }
    
  public static PagerWindow OpenWindow(GameObject parent, int maxPageCount)
  {
    var obj = new GameObject("PagerWindow");
    var pagerWindow = obj.AddComponent<PagerWindow>();
    pagerWindow.MoveParentWithLocalTransform(parent);
    pagerWindow.SetLayer(parent.layer);

    pagerWindow._window = DalnomexCommonWindowBase.CreateCommonWindow(obj);
    pagerWindow._content = PagerContent.Create(pagerWindow._window.baseSprite.gameObject);
    pagerWindow._content.Setup(maxPageCount);

    pagerWindow._window
      .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S, 524)
      .SetTitle(Localize.Get("ui.pager.title"))
      .SetContentsAnchor(pagerWindow._content.gameObject)
      .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
      {
        // Reports the page centred at the moment OK is pressed, then closes the window.
        TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(pagerWindow.OnSelectedPage, pagerWindow.CurrentPage);
        pagerWindow.Close();
      });
    return pagerWindow;
  }

  public void Close()
  {
    _window.Close();
    // Destroys the holder object created in OpenWindow after the window is closed.
    Destroy(this.gameObject);
  }

  public void Open()
  {
    _window.Open();
  }
}
}

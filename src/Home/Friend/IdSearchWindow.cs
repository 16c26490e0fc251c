/*
 * Builds a common window for looking up a friend by ID, with a cancel button, a search button and
 * the search contents anchored inside. Awake assembles everything, so the window exists before
 * Open is called. The contents report through CheckOK whether a search is allowed, and that gates
 * the search button. A search that finds someone closes this window and switches the home scene to
 * the search result display, handing over the found friend. Closing fires OnClose and destroys the
 * whole object once the window's close finishes.
 */
using Network;
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Home.Friend
{
public class IdSearchWindow : PartsBase {
    [SerializeField]
    private IdSearchContents _contentsPrefab;

    private const int WINDOW_WIDTH = 560;
    private const int WINDOW_HEIGHT = 438;

    private const float INACTIVE_ALPHA = 0.3f;
    private const float ACTIVE_ALPHA = 1.0f;

    private DalnomexCommonWindowBase _window;
    private IdSearchContents _contents;
    private HomeSceneManager _manager;
    /// <summary>
    /// Looked up from the parents on first use and then cached, so the window must sit under a
    /// HomeSceneManager by the time a search succeeds.
    /// </summary>
    protected HomeSceneManager manager {
        get {
            if (_manager == null) {
                _manager = GetComponentInParent<HomeSceneManager>();
            }
            return _manager;
        }
    }
    /// <summary>
    /// Set by the owner and read only inside the close callback, after the window has finished
    /// closing.
    /// </summary>
    public Action OnClose { private get; set; }
    
    private void Awake()
   	{
		_AddContents();
	}

	private void _AddContents()
	{
		_window = DalnomexCommonWindowBase.CreateCommonWindow(gameObject);
		_contents = _CreateContents(_window.baseSprite.gameObject);
		
		// The cancel button takes one side of a double-button row; the search button built below
		// takes the DOUBLE_RIGHT side.
		_window.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
            .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>{
                Close();
            });
        // Tapping search hands _ChangeToFriendSearchResultDisplay to the contents as the callback
        // for their search.
        DalnomexWindowButton checkButton = _CreateSearchButton(_window, () => {
            _contents.OnClickSearch(_ChangeToFriendSearchResultDisplay);
        });
        //最初はボタンを無効に
        checkButton.enabledCollider = false;
        checkButton.widget.alpha = INACTIVE_ALPHA;
        // CheckOK from the contents toggles both the collider and the alpha, so the look always
        // matches whether the button can be tapped.
        _contents.CheckOK += (canCheck) => {
            if(canCheck) {
                checkButton.enabledCollider = true;
                checkButton.widget.alpha = ACTIVE_ALPHA;
            }
            else {
               checkButton.enabledCollider = false;
               checkButton.widget.alpha = INACTIVE_ALPHA;
            }
        };
		_window.AddButton<DalnomexCommonWindowBase>(checkButton)
			.SetTitle<DalnomexCommonWindowBase>(Localize.Get("friend.id_search.title"))
			.SetContentsAnchor<DalnomexCommonWindowBase>(_contents.gameObject);
		// Hides the window's own close button, leaving cancel as the button for leaving.
		_window.isShowCloseButton = false;
	}

    private IdSearchContents _CreateContents(GameObject parent)
    {
       return CreateWithPrefab<IdSearchContents>(parent, _contentsPrefab);
    }

    public void Open()
    {
        _window.Open();
    }

    /// <summary>
    /// The close callback is set after Close is called, so it must run when the close finishes; it
    /// then destroys this whole object.
    /// </summary>
    public void Close()
    {
        // With no window nothing happens, so neither OnClose nor the destroy runs in that case.
        if(_window != null)
        { 
			_window.Close();
			_window.OnCloseAction = () =>{
				OnClose.InvokeSafe();
				Destroy(this.gameObject);
			};
        }
    }
      //ID検索結果画面へ遷移
    private void _ChangeToFriendSearchResultDisplay(IFriendInfo searchInfo)
    {
		// Closes this window first, then asks the scene manager to show the result with the found
		// friend.
		Close();
        Debug.Log("ChangeToFriendSearchResultDisplay");
        var changeData = new ToFriendSearchResultDisplayParameter(searchInfo);
        Debug.Log("_manager.currentState" + manager.currentState);
        manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.FRIEND_SEARCH_RESULT, changeData);
    }

    //検索したけど見つからない場合のポップアップ
    private void _CreateFriendNotFoundPopup()
    {
        Debug.Log("_CreateFriendNotFoundPopup");
        DalnomexCommonWindowBase.CreateCommonWindow(gameObject).SetTitle<DalnomexCommonWindowBase>(Localize.Get("friend.id_search_not_found.title"))
            .SetMessage<DalnomexCommonWindowBase>(Localize.Get("friend.id_search_not_found.message")).Open();
    }

    //検索ボタン
    private DalnomexWindowButton _CreateSearchButton(DalnomexCommonWindowBase window, Action onSearch)
    {
        var button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
        button.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
        button.Setup(window.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
            Localize.Get("friend.id_search_window.search_btn"), onSearch);
        return button;
    }
}
}

/*
 * Drives the use of a BP-recovery item. It builds a RecoverItemWindow on this object, and when the
 * user confirms, it reads the chosen quantity, closes the window and runs an ItemUseConnection
 * coroutine. The outcome reaches OnUse as SUCCESS or ERROR, and on success a small result popup
 * opens over setting.parent first. CreateItemUseInterface must run before Open or Use, because
 * both read _window. Close nulls _window, so Use reads the quantity before it closes.
 */
using UnityEngine;
using System;
using System.Collections;
using Dalnomex.Api;
using Network;

public class HealBPItemUse : ItemUseInterface
{
    private RecoverItemWindow _window;
    private RecoverItemContent _content;

    protected override void CreateItemUseInterface()
    {
        _window = GetComponent<RecoverItemWindow>();
        if (_window == null)
        {
            _window = AddComponent<RecoverItemWindow>();
        }
        // The confirm action is chosen once, at creation. If BP is already full then, pressing
        // confirm shows the refusal popup instead of calling Use.
        Action useAction;
        if (CanUseItem())
        {
            useAction = Use;
        }
        else
        {
            useAction = ShowCantUsePopup;
        }
        _window.Create(setting.parent, setting.itemInfo, useAction, Close);
    }

    public override void Open()
    {
        if (_window != null)
        {
            _window.Open();
        }

        // OnOpen is one-shot: it is cleared after it runs, so a caller must assign it again before
        // the next Open.
        if (OnOpen != null)
        {
            OnOpen();
            OnOpen = null;
        }
    }

    public override void Close()
    {
        if (_window != null)
        {
            _window.Close();
            // Nulling _window makes a second Close skip the window. Use must not be called after
            // Close, since it reads _window.
            _window = null;
        }
        if (OnClose != null)
        {
            OnClose();
            OnClose = null;
        }
    }

    public override void Use()
    {
        _content = _window.GetRecoverContent();
        // With no content, or content reporting 0, the quantity falls back to 1. For example,
        // content reporting 3 sends 3, and content reporting 0 sends 1.
        int _useQuantity = _content != null && _content.GetUseItemQuantity() != 0 ? _content.GetUseItemQuantity() : 1;
        // Close runs before the request starts, so OnClose fires and is cleared before OnUse, and
        // no window stays open while the request is in flight.
        Close();
        StartCoroutine(_UseItemAPI(setting.itemInfo.itemId, _useQuantity, (useResult) =>
            {
                if (useResult == UseResult.SUCCESS)
                {
                    var resultPopup = DalnomexCommonWindowBase.CreateCommonWindow(setting.parent);
                    resultPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S);
                    resultPopup
                        .SetTitle<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recoverd_window.title"))
                        .SetMessage<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recoverd_window.message"))
                        .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => resultPopup.Close());
                    resultPopup.Open();
                }

                if (OnUse != null)
                {
                    OnUse(useResult);
                }
            }));
    }

    /// <summary>
    /// Yielding the connection makes the coroutine wait for the request. The DTO callback ignores
    /// the payload and returns true, so only IsSuccess decides between SUCCESS and ERROR.
    /// </summary>
    private IEnumerator _UseItemAPI(string itemId, int quantity, Action<UseResult> onUseFinished)
    {
        Debug.Log("itemId : " + itemId);
        Debug.Log("quantity : " + quantity);
        var connection = new ItemUseConnection(itemId, quantity,
           (itemUseDto) =>
           {
               return true;
           });
        yield return connection;
        if (connection.IsSuccess)
        {
            if (onUseFinished != null)
            {
                onUseFinished(UseResult.SUCCESS);
            }
        }
        else
        {
            if (onUseFinished != null)
            {
                onUseFinished(UseResult.ERROR);
            }
        }
    }

    public override bool CanUseItem()
    {
        var maxBPCount = DalnomexDataManager.GetUser().maxBpCount;
        var bpCount = DalnomexDataManager.GetUser().bpCount;

        // Equal counts also refuse use. For example, bpCount 5 with maxBpCount 5 returns false,
        // while bpCount 4 returns true.
        if (bpCount >= maxBPCount)
        {
            return false;
        }
        return true;
    }

    public override void ShowCantUsePopup()
    {
        DalnomexCommonWindowBase commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
        // Closing the popup also runs this interface's Close, so the caller still receives
        // OnClose.
        commonWindow.OnCloseAction = Close;

        commonWindow
            .SetTitle<DalnomexCommonWindowBase>(Localize.Get("shop.recover_arena.title"))
            .SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetMessage<DalnomexCommonWindowBase>(Localize.Get("shop.energy_full"))
            .Open();
    }
}

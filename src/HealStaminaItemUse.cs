/*
 * Drives the use of a stamina-recovery item in the same way as the BP item. A RecoverItemWindow is
 * built on this object; confirming reads the quantity, closes the window and sends an
 * ItemUseConnection, and the result goes to OnUse after a success popup. Unlike the BP version,
 * the confirm button always calls Use, because CanUseItem never refuses.
 */
using UnityEngine;
using System.Collections;
using Network;
using Dalnomex.Api;

public class HealStaminaItemUse : ItemUseInterface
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
        // Use is bound with no CanUseItem check, so this window never leads to ShowCantUsePopup.
        System.Action useAction = Use;
        _window.Create(setting.parent, setting.itemInfo, useAction, Close);
    }

    public override void Open()
    {
        if (_window != null)
        {
            _window.Open();
        }
        if (OnOpen != null)
        {
            OnOpen();
            // OnOpen is cleared after firing, so each Open needs it assigned again.
            OnOpen = null;
        }
    }

    public override void Close()
    {
        if (_window != null)
        {
            _window.Close();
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
        // The quantity falls back to 1 when there is no content or the content reports 0. For
        // example, 2 stays 2 and 0 becomes 1.
        int _useQuantity = _content != null && _content.GetUseItemQuantity() != 0 ? _content.GetUseItemQuantity() : 1;
        // Closing first means OnClose runs before the request is sent, and _window is null
        // afterwards.
        Close();
        StartCoroutine(_UseItemAPI(setting.itemInfo.itemId, _useQuantity, (useResult) =>
            {
                if (useResult == UseResult.SUCCESS)
                {
                    var resultPopup = DalnomexCommonWindowBase.CreateCommonWindow(setting.parent);
                    resultPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S);
                    resultPopup
                        .SetTitle<DalnomexCommonWindowBase>(Localize.Get("item_catalog.stamina_recoverd_window.title"))
                        .SetMessage<DalnomexCommonWindowBase>(Localize.Get("item_catalog.stamina_recoverd_window.message"))
                        .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK,() => resultPopup.Close());
                    resultPopup.Open();
                }
				
                if (OnUse != null)
                {
                    OnUse(useResult);
                }
            }));
    }

    private IEnumerator _UseItemAPI(string itemId, int quantity, System.Action<UseResult> onUseFinished)
    {
        Debug.Log("itemId : " + itemId);
        Debug.Log("quantity : " + quantity);
        // The callback accepts any DTO, so after the yield only connection.IsSuccess picks SUCCESS
        // or ERROR.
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

    //スタミナは最大値を越えてもアイテムを使用可能なので常にtrue
    public override bool CanUseItem()
    {
        return true;
    }

    public override void ShowCantUsePopup()
    {
        DalnomexCommonWindowBase commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
        // Dismissing this popup closes the interface too, which fires OnClose.
        commonWindow.OnCloseAction = Close;

        commonWindow
            .SetTitle<DalnomexCommonWindowBase>(Localize.Get("shop.recover_energy.title"))
            .SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetMessage<DalnomexCommonWindowBase>(Localize.Get("shop.energy_full"))
            .Open();
    }
}

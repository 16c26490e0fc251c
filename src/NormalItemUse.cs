/*
 * Confirm-only item use. It shows an ItemUseConfirmWindow, and on confirm it closes and reports
 * SUCCESS to OnUse without any server request. If the quantity is zero at creation, confirming
 * only closes the window.
 */
using UnityEngine;
using Dalnomex.Api;
using Network;

public class NormalItemUse : ItemUseInterface
{
    private ItemUseConfirmWindow _window;

    protected override void CreateItemUseInterface()
    {
        _window = GetComponent<ItemUseConfirmWindow>();
        if (_window == null)
        {
            _window = AddComponent<ItemUseConfirmWindow>();
        }
        System.Action useAction;
        if (CanUseItem())
        {
            useAction = Use;
        }
        else
        {
            useAction = () => Close();
        }
        _window.Create(setting.parent, setting.itemInfo, useAction, Close);
    }

    public override void Open()
    {
        if (_window != null)
        {
            _window.Open();
        }
        // Unlike the heal versions, OnOpen is not cleared after firing, so it runs on every Open
        // until reassigned.
        if (OnOpen != null)
        {
            OnOpen();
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

    //使用
    public override void Use()
    {
        // Close runs first, so OnClose fires before OnUse reports SUCCESS.
        Close();
        if (OnUse != null)
        {
            OnUse(UseResult.SUCCESS);
        }
    }
    public override bool CanUseItem()
    {
        return setting.itemInfo.quantity > 0;
    }
    /// <summary>
    /// The confirm button already just closes when the item can't be used, so no refusal popup is
    /// shown.
    /// </summary>
    public override void ShowCantUsePopup()
    {
    }
}

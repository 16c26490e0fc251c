/*
 * Wraps a recover-item content in a common window with cancel and OK buttons. Create builds the
 * window and content, and Open and Close forward to the window that Create stored.
 */
using UnityEngine;
using TalsaRa;

public class RecoverItemWindow : MonoBehaviourExtend
{
    DalnomexCommonWindowBase _window;
    RecoverItemContent _contents;

    public RecoverItemContent GetRecoverContent()
    {
        return _contents;
    }

    public void Create(GameObject parent, Network.UserItemInfo itemInfo, System.Action onUse = null, System.Action onClose = null)
    {
        if (itemInfo == null) { Debug.LogError("not found ItemInfo"); return; }
        if (parent == null) { Debug.LogError("not found Parent"); return; }

        AddChildWithLocalTransform(parent);
        SetLayer(parent.layer);

        _window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
        _contents = RecoverItemContent.Create(_window.baseSprite.gameObject, itemInfo);
        // For an unknown category, the window exists but gets no size, title or buttons.
        if (_contents == null)
        {
            Debug.LogError("not found content.type : " + itemInfo.effect.category);   
            return;
        }

        _window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 586)
            .SetTitle(Localize.Get("item_catalog.item_use_confirm_window.title"))
            .SetContentsAnchor(_contents.gameObject)
            .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, onClose == null ? _OnClose : onClose)
            .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, onUse == null ? _OnUse: onUse);
    }

    protected virtual void _OnClose()
    {
        Close();
    }

    protected virtual void _OnUse()
    {
    }

    public void Open()
    {
        _window.Open();
    }

    public void Close()
    {
        _window.Close();
    }

}

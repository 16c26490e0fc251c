/*
 * Base class for item-use previews. It holds the shared count label, the arrow and bulk buttons,
 * the chosen count and the item's data. Create picks the subclass from the item's effect category
 * and calls its UpdateView. Subclasses supply UpdateView, CalcAfterUseItem and OnLoadSmallThumb,
 * and the thumbnail load reports back through OnLoadSmallThumb.
 */
using UnityEngine;
using TalsaRa;

public abstract class RecoverItemContent : MonoBehaviourExtend
{
    [SerializeField] protected UILabel _enhanceQuantity;

    [SerializeField] protected Home.Card.EnhanceItemArrowButton _rightButton;
    [SerializeField] protected Home.Card.EnhanceItemArrowButton _leftButton;
    [SerializeField] protected Home.Card.EnhanceItemBulkButton _bulkButton;

    protected int useItemQuantity;
    protected int _itemLimitPerUse;
    protected Network.UserItemInfo _itemInfo;

    public static RecoverItemContent Create(GameObject parent, Network.UserItemInfo itemInfo)
    {
        if (itemInfo == null)
         { Debug.LogError("not found itemInfo"); return null; }
        
        RecoverItemContent item = null;
        // Only the stamina and BP categories produce content. Any other category logs an error and
        // returns null, which callers must check.
        switch (itemInfo.effect.category)
        {
            case GameEnum.ItemCategory.HEAL_STAMINA:
                item = HealStaminaContent.Create(parent);
                item.UpdateView(itemInfo);
                break;
            case GameEnum.ItemCategory.HEAL_BP:
                item = HealBPContent.Create(parent);
                item.UpdateView(itemInfo);
                break;
            default:
                Debug.LogError("not found itemInfo.effect.category : " + itemInfo.effect.category);
                break;
        }

        return item;
    }
    protected void UpdateSmallThumb(string itemId)
    {
        // Reuses an AssetLoader already on the object, so repeated thumbnail loads do not add more
        // components.
        AssetLoader loader = GetComponent<AssetLoader>();
        if (loader == null)
        {
            loader = this.AddComponent<AssetLoader>();
        }
        loader.LoadMainAsset<Texture2D>(DalnomexResourceDefine.Image.GetItemIcon(itemId), OnLoadSmallThumb);
    }
    protected abstract void UpdateView(Network.UserItemInfo itemInfo);
    protected abstract int CalcAfterUseItem(int beforeNum, int addNum);
    protected abstract void OnLoadSmallThumb(bool isSuccess, Texture2D texture);

    // 増加ボタン
    protected void EnablePlus(bool enable)
    {
        if (enable)
        {
            _rightButton.Enabled();
            // Enabled buttons get full alpha, and disabled ones are dimmed to 0.3.
            _rightButton.widget.alpha = 1.0f;
        }
        else
        {
            _rightButton.Disable();
            _rightButton.widget.alpha = 0.3f;
        }
    }

    // 減少ボタン
    protected void EnableMinus(bool enable)
    {
        if (enable)
        {
            _leftButton.Enabled();
            _leftButton.widget.alpha = 1.0f;
        }
        else
        {
            _leftButton.Disable();
            _leftButton.widget.alpha = 0.3f;
        }
    }

    // 一括ボタン
    protected void EnableBulk(bool enable)
    {
        _bulkButton.SetActive(enable);
    }

    public int GetUseItemQuantity()
    {
        // The value is 1 after UpdateView and changes only through the subclasses' button
        // handlers.
        return useItemQuantity;
    }

    protected string GetQuantityText(int num)
    {
        return string.Format(Localize.Get("item_catalog.recover_item_window.item_quantity"), num);
    }
}

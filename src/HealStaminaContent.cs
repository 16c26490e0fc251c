/*
 * Previews the use of a stamina-restoring item: the user's current life count, the value after the
 * chosen number of items, and the stock left, picked with plus, minus and bulk buttons. The flow
 * matches HealBPContent, but the after value is plain addition with no cap. That value lives only
 * as label text, which each step parses, adds to and writes back. The per-use limit is raised to
 * at least 1, so the count clamp always has a valid range.
 */
using UnityEngine;
public class HealStaminaContent : RecoverItemContent
{
    private const string PREFAB_PATH = "Prefabs/Window/Item/StaminaItemContent";

    [SerializeField] private UILabel _itemNameVal;
    [SerializeField] private UILabel _energyBeforeVal;
    [SerializeField] private UILabel _energyAfterVal;
    [SerializeField] private UITexture _smallThubTex;
    [SerializeField] private UILabel _itemBeforeVal;
    [SerializeField] private UILabel _itemAfterVal;

    private void Awake()
    {
        _bulkButton.SetOnClick(OnMaxButton, OnResetButton);
    }

    private void Start()
    {
        _rightButton.onClick =OnPlusButton;
        _leftButton.onClick =OnMinusButton;
    }

    public static HealStaminaContent Create(GameObject parent)
    {
        HealStaminaContent moveSthenic = Instantiate(Resources.Load<HealStaminaContent>(PREFAB_PATH));
        moveSthenic.AddChildWithLocalTransform(moveSthenic.gameObject, parent);
        moveSthenic.SetLayer(parent.layer);

        return moveSthenic;
    }

    protected override void UpdateView(Network.UserItemInfo itemInfo)
    {
        if (itemInfo == null) { Debug.LogError("not found ItemInfo"); return; }
        if (itemInfo.quantity < 0) { Debug.LogError("not enough quantity : " + itemInfo.itemId); return; }
        _itemInfo = itemInfo;

        // A master limit of 0 would otherwise put the clamp's upper bound below its floor of 1 in
        // ChangeItemCount.
        _itemLimitPerUse = Mathf.Max(DalnomexDataManager.GetMaster().GetItemInfo(_itemInfo.itemId).limitPerUse, 1);

        UpdateSmallThumb(_itemInfo.itemId);
        _itemNameVal.text = string.Format(Localize.Get("item_catalog.recover_item_window.stamina.message"), _itemInfo.name);

        Network.IUserInfo userInfo = DalnomexDataManager.GetUser();
        _energyBeforeVal.text = userInfo.lifeCount.ToString();
        // The after preview starts at one item's effect. For example, life 10 and effect 5 show
        // 15.
        _energyAfterVal.text = CalcAfterUseItem(userInfo.lifeCount, _itemInfo.effect.value).ToString();

        _itemBeforeVal.text = Utility.ConvertItemMaxQuantityText(_itemInfo.quantity);
        _itemAfterVal.text = Utility.ConvertItemMaxQuantityText(_itemInfo.quantity - 1);

        ResetUseItemCount();
    }

    protected override int CalcAfterUseItem(int beforeNum, int addNum)
    {
        // Stamina has no cap: the preview can grow without bound, and a negative addNum simply
        // subtracts.
        return beforeNum + addNum;
    }

    protected override void OnLoadSmallThumb(bool isSuccess, Texture2D texture)
    {
        if (isSuccess)
        {
            _smallThubTex.mainTexture = texture;
        }
    }

    private void ResetUseItemCount()
    {
        useItemQuantity = 1;
        _enhanceQuantity.text = GetQuantityText(useItemQuantity);

        // Plus and bulk need more than one item in stock and a per-use limit above 1, since
        // otherwise the count cannot leave 1.
        EnablePlus(_itemInfo.quantity > 1 && _itemLimitPerUse > 1);
        EnableMinus(false);
        EnableBulk(_itemInfo.quantity > 1 && _itemLimitPerUse > 1);
        _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.MAX);
    }

    private void OnPlusButton()
    {
        ChangeItemCount(1);
    }
    private void OnMinusButton()
    {
        ChangeItemCount(-1);
    }

    private void ChangeItemCount(int plusNum)
    {
        useItemQuantity = Mathf.Clamp(useItemQuantity + plusNum, 1, _itemLimitPerUse);
        _enhanceQuantity.text = GetQuantityText(useItemQuantity);

        // 体力の値
        int addValue = (_itemInfo.effect.value * plusNum);
        // The after value is parsed from its own label, so that label must keep plain integer text
        // between calls.
        _energyAfterVal.text = CalcAfterUseItem(int.Parse(_energyAfterVal.text), addValue).ToString();

        // アイテムの値
        int itemCount = int.Parse(_itemAfterVal.text) - plusNum;
        _itemAfterVal.text = Utility.ConvertItemMaxQuantityText(itemCount);

        EnablePlus(itemCount > 0 && useItemQuantity < _itemLimitPerUse);
        EnableMinus(useItemQuantity > 1);

        // MAX stays while the count is below the limit and differs from the stock. Reaching either
        // one switches the button to RESET.
        if (useItemQuantity < _itemLimitPerUse && useItemQuantity != _itemInfo.quantity)
        {
            _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.MAX);
        }
        else
        {
            _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.RESET);
        }
    }

    private void OnMaxButton()
    {
        // The step is the smaller of stock and limit, minus the current count. For example, stock
        // 4, limit 10 and count 1 give 3, taking the count to 4.
        int maxPlus = (_itemInfo.quantity < _itemLimitPerUse) ? _itemInfo.quantity - useItemQuantity : _itemLimitPerUse - useItemQuantity;
        ChangeItemCount(maxPlus);
        _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.RESET);
    }
    
    private void OnResetButton()
    {
            // The step is based on the smaller of stock and limit. For example, stock 4 and limit
            // 10 give 1 - 4 = -3.
            int minusPlus = (_itemInfo.quantity < _itemLimitPerUse) ? 1 - _itemInfo.quantity : 1 - _itemLimitPerUse;
        ChangeItemCount(minusPlus);
        _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.MAX);
    }
}

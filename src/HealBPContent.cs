/*
 * Previews the use of a BP-restoring item: how many icons are lit before and after, and how much
 * stock remains, while the player picks a count with the plus, minus and bulk buttons. UpdateView
 * reads the user's current BP, builds the one-item preview and resets the controls. Every later
 * press goes through ChangeItemCount, which moves the count, the BP preview and the stock label
 * together. _maxBPcount is only set as a side effect of CalcAfterUseItem, so that call must run
 * before ResetUseItemCount reads the cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealBPContent : RecoverItemContent
{
    private const string PREFAB_PATH = "Prefabs/Window/Item/BPItemContent";
    
    [SerializeField] private UILabel _itemNameVal;
    [SerializeField] private List<UISprite> _energyBeforeIconsImg;
    [SerializeField] private List<UISprite> _energyAfterIconsImg;
    [SerializeField] private UITexture _smallThubTex;
    [SerializeField] private UILabel _itemBeforeVal;
    [SerializeField] private UILabel _itemAfterVal;

    private int _maxBPcount;
    // 使用前の数値
    private int _beforeBPcount;
    // 現在の（使用数量分足した）数値
    private int _currentBPcount;

    private void Awake()
    {
        // Registers the handlers for the bulk button's MAX and RESET modes. The mode itself is
        // switched in ResetUseItemCount, ChangeItemCount and the two handlers.
        _bulkButton.SetOnClick(OnMaxButton, OnResetButton); 
    }

    private void Start()
    {
        _rightButton.onClick =OnPlusButton;
        _leftButton.onClick =OnMinusButton;
    }

    public static HealBPContent Create(GameObject parent)
    {
        // Clones the prefab loaded from Resources, then parents the clone under the given object
        // and puts it on the same layer so it renders with that UI.
        HealBPContent moveSthenic = Instantiate(Resources.Load<HealBPContent>(PREFAB_PATH));
        moveSthenic.AddChildWithLocalTransform(moveSthenic.gameObject, parent);
        moveSthenic.SetLayer(parent.layer);
        return moveSthenic;
    }

    protected override void UpdateView(Network.UserItemInfo itemInfo)
    {
        if (itemInfo == null) { Debug.LogError("not found ItemInfo"); return; }
        if (itemInfo.quantity < 0) { Debug.LogError("not enough quantity : " + itemInfo.itemId); return; }
        _itemInfo = itemInfo;

        // The limitPerUse value from master data becomes the upper bound of the use-count clamp in
        // ChangeItemCount.
        _itemLimitPerUse = DalnomexDataManager.GetMaster().GetItemInfo(_itemInfo.itemId).limitPerUse;

        UpdateSmallThumb(_itemInfo.itemId);
        _itemNameVal.text = string.Format(Localize.Get("item_catalog.recover_item_window.bp.message"), _itemInfo.name);

        Network.IUserInfo userInfo = DalnomexDataManager.GetUser();
        // The starting BP only feeds the before icons. The after preview is tracked separately in
        // _currentBPcount.
        _beforeBPcount = userInfo.bpCount;
        UpdateArenaEnergy(_energyBeforeIconsImg, _beforeBPcount);
        // The first preview assumes one item, matching the count of 1 set by ResetUseItemCount.
        // For example, BP 2, effect 1 and cap 5 light 3 after icons.
        _currentBPcount = CalcAfterUseItem(_beforeBPcount, _itemInfo.effect.value);
        UpdateArenaEnergy(_energyAfterIconsImg, _currentBPcount);

        _itemBeforeVal.text = Utility.ConvertItemMaxQuantityText(_itemInfo.quantity);
        // ChangeItemCount later parses this label back into a number, so it must hold plain
        // numeric text.
        _itemAfterVal.text = Utility.ConvertItemMaxQuantityText(_itemInfo.quantity - 1);

        ResetUseItemCount();
    }

    protected override int CalcAfterUseItem(int beforeNum, int addNum)
    {
        // 3 is used only when GetUser returns null. The result is capped, so 4 + 2 with cap 5
        // gives 5, while a negative addNum lowers the value with no floor.
        _maxBPcount = 3;
        if (DalnomexDataManager.GetUser() != null)
        {
            _maxBPcount = DalnomexDataManager.GetUser().maxBpCount;
        }
        return Mathf.Min(beforeNum + addNum, _maxBPcount);
    }

    protected override void OnLoadSmallThumb(bool isSuccess, Texture2D texture)
    {
        if (isSuccess)
        {
            _smallThubTex.mainTexture = texture;
        }
    }

    public void UpdateArenaEnergy(List<UISprite> icons, int activeCount)
    {
        if (icons == null)
        {
            Debug.LogError("need icons");
            return;
        }

        // Lights the first activeCount icons and dims the rest. With 5 icons and activeCount 3,
        // indices 0 to 2 are active and 3 and 4 are inactive, and a count above the list size
        // lights them all.
        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].spriteName = _ActiveArenaGenkiIconName((i < activeCount));
        }
    }

    private string _ActiveArenaGenkiIconName(bool isActive)
    {
        return isActive ? "ico_header_arena_genki_active" : "ico_header_arena_genki_inactive";
    }

    private void ResetUseItemCount()
    {
        useItemQuantity = 1;
        _enhanceQuantity.text = GetQuantityText(useItemQuantity);

        // Plus and bulk are offered only when more than one item is held and the one-item preview
        // is still below the cap. Minus is off because the count is already at its floor of 1.
        EnablePlus(_itemInfo.quantity > 1 && _currentBPcount < _maxBPcount);
        EnableMinus(false);
        EnableBulk(_itemInfo.quantity > 1 && _currentBPcount < _maxBPcount);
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
        // The use count is kept between 1 and the per-use limit, and the BP and stock previews
        // below move by the step that was actually applied.
        int newQuantity = Mathf.Clamp(useItemQuantity + plusNum, 1, _itemLimitPerUse);
        // For example, at count 3 with limit 3, a step of +1 becomes 0, so neither preview moves.
        plusNum = newQuantity - useItemQuantity;
        useItemQuantity = newQuantity;
        _enhanceQuantity.text = GetQuantityText(useItemQuantity);

        // 体力の値
        _currentBPcount = CalcAfterUseItem(_currentBPcount, _itemInfo.effect.value * plusNum);
        UpdateArenaEnergy(_energyAfterIconsImg, _currentBPcount);

        // アイテムの値
        int itemCount = int.Parse(_itemAfterVal.text) - plusNum;
        _itemAfterVal.text = Utility.ConvertItemMaxQuantityText(itemCount);

        // Plus stays active only while stock remains, BP has not reached the cap and the per-use limit is not reached.
        EnablePlus(itemCount > 0 && _currentBPcount < _maxBPcount && useItemQuantity < _itemLimitPerUse);
        EnableMinus(useItemQuantity > 1);

        // MAX stays while more can still be added: the count is below the limit, not all stock is
        // used, and BP is under the cap. Otherwise the button switches to RESET.
        if (useItemQuantity < _itemLimitPerUse && useItemQuantity != _itemInfo.quantity && _currentBPcount < _maxBPcount)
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
        // Adds as many items as are needed to reach the BP cap, limited by the remaining stock. Example
        // with effect 1: cap 5, current 2, quantity 4 gives min(3, 3) = 3.
        int effect = _itemInfo.effect.value;
        // Uses ceiling division to find how many items cover the missing BP. With effect 2 and 3
        // BP missing, (3 + 1) / 2 = 2. ChangeItemCount still clamps the result to the per-use
        // limit.
        int maxPlus = Mathf.Min((_maxBPcount - _currentBPcount + effect - 1) / effect, _itemInfo.quantity - 1);
        ChangeItemCount(maxPlus);
        // Set after ChangeItemCount, because that call may have chosen MAX.
        _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.RESET);
    }

    private void OnResetButton()
    {
        // Steps back to the one-item state: a use count of 3 gives 1 - 3 = -2.
        int minusPlus = (1 - useItemQuantity);
        ChangeItemCount(minusPlus);
        // Forces MAX after the step, overriding whatever mode ChangeItemCount picked.
        _bulkButton.SetMode(Home.Card.EnhanceItemBulkButton.ButtonMode.MAX);
    }

}

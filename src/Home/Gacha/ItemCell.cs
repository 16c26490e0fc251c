/*
 * A single row of the gacha rate list, showing one card, item, point reward or ability. Each
 * Set...Param method fills the labels it needs and deactivates the widgets of the other kinds.
 * SetVerticalAnchor pins the row at a given offset below its parent with a fixed height.
 */
using UnityEngine;

namespace Home.Gacha
{
    /// <summary>
    /// ガシャ筐体登場割合項目
    /// </summary>
    public class ItemCell : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// Every row is this tall; ItemGroupCell advances its layout by this amount per row.
        /// </summary>
        public const int ITEM_CELL_HEIGHT = 44;

        [SerializeField]
        private UIWidget _widget;
        [SerializeField]
        private UISprite _cardAttr;
        [SerializeField]
        private UILabel _cardName;
        [SerializeField]
        private UILabel _itemName;
        [SerializeField]
        private UILabel _itemAmount;
        [SerializeField]
        private UISprite _abilityRarity;

        [SerializeField]
        private UIWidget _probContainer;
        [SerializeField]
        private UILabel _probText;
        [SerializeField]
        private UISprite _probBaseSprite;
        [SerializeField]
        private UIWidget _probUpIcon;
        [SerializeField]
        private UIWidget _probMoreUpIcon;

        public void SetItemParam(string itemId, int amount)
        {
            // The item name comes from master data; an unknown id logs an error and leaves the
            // row's widgets untouched.
            Network.ItemInfo itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(itemId);

            if (itemInfo == null)
            {
                Debug.LogError("ItemInfo not found." + itemId);
                return;
            }

            this._itemName.text = itemInfo.name;
            // The amount goes through a localized format; point rewards use the same format.
            this._itemAmount.text = Localize.Get("gacha_arena.detail_item.format", amount);

            this._cardAttr.gameObject.SetActive(false);
            this._cardName.gameObject.SetActive(false);
            this._abilityRarity.gameObject.SetActive(false);
            // Items show no probability, so the whole probability block is hidden.
            this._probContainer.gameObject.SetActive(false);
        }

        public void SetCardParam(string cardId, string probability, GameEnum.GachaSeriesAppearanceType rateType)
        {
            Network.CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);

            if (cardInfo == null)
            {
                Debug.LogError("CardInfo not found." + cardId);
                return;
            }

            _cardName.text = cardInfo.name;
            // The card's attribute decides which small icon sprite is shown next to its name.
            _cardAttr.spriteName = cardInfo.attribute.GetSmallIconName();
            _probText.text = Localize.Get("gacha_rate.popup.card_rate", probability);
            // NORMAL hides both rate-up icons. Any other type tints the probability base with
            // RATEUP_COLOR, and MIDDLE also hides the stronger icon, leaving only _probUpIcon.
            // Types other than NORMAL and MIDDLE leave both icons as they are.
            if (rateType ==  GameEnum.GachaSeriesAppearanceType.NORMAL)
            {
                _probUpIcon.gameObject.SetActive(false);
                _probMoreUpIcon.gameObject.SetActive(false);
            }
            else
            {
                _probBaseSprite.color = GameDefine.RATEUP_COLOR;
                if (rateType == GameEnum.GachaSeriesAppearanceType.MIDDLE)
                {
                    _probMoreUpIcon.gameObject.SetActive(false);
                }                    
            }

            this._itemName.gameObject.SetActive(false);
            this._itemAmount.gameObject.SetActive(false);
            this._abilityRarity.gameObject.SetActive(false);
        }

        public void SetAbilityParam(GameEnum.Parameter type, GameEnum.AbilityRarity rarity, string name)
        {
            // Shows the ability name in the card-name label with a rarity icon; the attribute,
            // item labels and probability are hidden.
            this._cardName.text = name;
            this._abilityRarity.spriteName = rarity.GetRarityIconName();

            this._cardAttr.gameObject.SetActive(false);
            this._itemName.gameObject.SetActive(false);
            this._itemAmount.gameObject.SetActive(false);
            this._probContainer.gameObject.SetActive(false);
        }

        public void SetPointParam(GameEnum.PointType type, int amount)
        {
            // The point type supplies the localization key for its display name.
            this._itemName.text = Localize.Get(type.GetLocalizeBase());
            this._itemAmount.text = Localize.Get("gacha_arena.detail_item.format", amount);

            this._cardAttr.gameObject.SetActive(false);
            this._cardName.gameObject.SetActive(false);
            this._abilityRarity.gameObject.SetActive(false);
            this._probContainer.gameObject.SetActive(false);
        }

        public void SetVerticalAnchor(Transform trans, int pos)
        {
            // Example: pos 96 puts the top at -96 and the bottom at -140, measured from the top
            // edge of trans (relative value 1).
            float posY = pos * -1f;
            this._widget.topAnchor.Set(trans, 1, posY);
            this._widget.bottomAnchor.Set(trans, 1, posY - ITEM_CELL_HEIGHT);
        }
    }
}

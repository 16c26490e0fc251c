/*
 * Builds one box of the gacha rate list, for a card rarity, an item reward set or an ability set.
 * Each Set...GroupInfo call starts BoxHeight at the header height and instantiates one ItemCell
 * per entry, stacked 44 units apart. It then adds a bottom margin and sizes the base sprite to the
 * result. AppearanceListContent reads BoxHeight to place the next box.
 */
using UnityEngine;

namespace Home.Gacha
{
    /// <summary>
    /// Group表示（カード・威光・アイテム）
    /// </summary>
    public class ItemGroupCell : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// Rows start 52 units below the box top, leaving room for the header, and 8 units follow
        /// the last row.
        /// </summary>
        private const int ITEM_START_POS_Y = 52;
        private const int ITEM_BOTTOM_MARGIN = 8;

        [SerializeField]
        private UISprite _base;
        [SerializeField]
        private UISprite[] _rarity;
        [SerializeField]
        private UISprite _rateBox;
        [SerializeField]
        private UILabel _rate;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private ItemCell _itemPrefab;
        
        /// <summary>
        /// Example: a group with 3 entries ends at 52 + 3*44 + 8 = 192; an empty group is 60.
        /// </summary>
        public int BoxHeight { get; private set; }

        public void SetCardGroupInfo(GameEnum.GachaRewardType rarity, Network.GachaAppearanceCardRateInfo cardRateInfo)
        {
            this.BoxHeight = ITEM_START_POS_Y;

            // Card groups show rarity sprites and a group rate instead of a title.
            this._title.gameObject.SetActive(false);

            for (var i = 0; i < this._rarity.Length; i++)
            {
                // Sprites at index (int)rarity and above are hidden. For example, if the cast
                // gives 2 and there are 4 sprites, indices 2 and 3 go off and 2 stay visible.
                if (i >= (int)rarity)
                {
                    this._rarity[i].gameObject.SetActive(false);
                }
            }

            this._rate.text = Localize.Get("gacha_rate.popup.rate", cardRateInfo.probability);

            foreach (Network.GachaAppearanceCardInfo cardInfo in cardRateInfo.cards)
            {
                ItemCell itemCell = Instantiate(_itemPrefab);
                itemCell.SetCardParam(cardInfo.cardId, cardInfo.probability, cardInfo.rateType);
                itemCell.MoveParentWithLocalTransform(gameObject);
                itemCell.SetLayer(gameObject.layer);
                // Each row is anchored at the current BoxHeight before it grows, so rows sit at
                // 52, 96, 140 and so on.
                itemCell.SetVerticalAnchor(transform, BoxHeight);

                BoxHeight += ItemCell.ITEM_CELL_HEIGHT;
            }

            this.BoxHeight = this.BoxHeight + ITEM_BOTTOM_MARGIN;
            this._base.height = BoxHeight;
        }

        public void SetItemGroupInfo(Network.GachaAppearanceItemRateInfo itemInfo)
        {
            this.BoxHeight = ITEM_START_POS_Y;

            // Item and ability groups hide the rate box and every rarity sprite, and show a title
            // instead.
            this._rateBox.gameObject.SetActive(false);
            foreach (UISprite target in this._rarity)
            {
                target.gameObject.SetActive(false);
            }
            this._title.text = Localize.Get("gacha_arena.detail_item.title");

            foreach (Network.GachaAppearanceItemInfo rewardInfo in itemInfo.items)
            {
                ItemCell itemCell = Instantiate(_itemPrefab);
                // Entries that are not ITEM are shown as point rewards, using their pointType.
                if(rewardInfo.rewardType == GameEnum.RewardType.ITEM)
                {
                    itemCell.SetItemParam(rewardInfo.itemId, rewardInfo.quantity);
                }
                else{
                    itemCell.SetPointParam(rewardInfo.pointType, rewardInfo.quantity);
                }
                itemCell.MoveParentWithLocalTransform(gameObject);
                itemCell.SetLayer(gameObject.layer);
                itemCell.SetVerticalAnchor(transform, BoxHeight);

                BoxHeight += ItemCell.ITEM_CELL_HEIGHT;
            }

            this.BoxHeight = this.BoxHeight + ITEM_BOTTOM_MARGIN;
            this._base.height = BoxHeight;
        }

        public void SetAbilityGroupInfo(Network.GachaAppearanceAbilityRateInfo itemInfo)
        {
            this.BoxHeight = ITEM_START_POS_Y;

            this._rateBox.gameObject.SetActive(false);
            foreach (UISprite target in this._rarity)
            {
                target.gameObject.SetActive(false);
            }
            this._title.text = Localize.Get("gacha_arena.detail_seal.title");

            foreach (Network.GachaAppearanceAbilityInfo rewardInfo in itemInfo.abilities)
            {
                ItemCell itemCell = Instantiate(_itemPrefab);
                itemCell.SetAbilityParam(rewardInfo.effectType, rewardInfo.rarity, rewardInfo.name);
                itemCell.MoveParentWithLocalTransform(gameObject);
                itemCell.SetLayer(gameObject.layer);
                itemCell.SetVerticalAnchor(transform, BoxHeight);

                BoxHeight += ItemCell.ITEM_CELL_HEIGHT;
            }

            this.BoxHeight = this.BoxHeight + ITEM_BOTTOM_MARGIN;
            this._base.height = BoxHeight;
        }

        public void SetVerticalAnchor(Transform trans, int pos)
        {
            float posY = pos * -1f;
            this._base.topAnchor.Set(trans, 1, posY);
            // Uses BoxHeight, so it gives the full box only after a Set...GroupInfo call; before
            // that the bottom is placed with a zero or stale height.
            this._base.bottomAnchor.Set(trans, 1, posY - BoxHeight);
        }
    }
}

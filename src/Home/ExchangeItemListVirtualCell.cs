/*
 * A virtual list cell for one exchange entry: it pairs the user's exchange list entry (stock,
 * limits and materials) with the master reward row. It answers what a row in the list asks for,
 * such as reward name, id, amount, how many the user already owns, and card details. The reward
 * kind and the largest number of exchanges allowed are both computed once in the constructor and
 * held in read-only properties. The lookups scan the normal reward's arrays in a fixed order and
 * read only the first element of the first non-empty array, taking user and master data from
 * DalnomexDataManager.
 */
using System;
using UnityEngine;
using Network;
using Dalnomex;
using Dalnomex.Api;

namespace Home
{
    /// <summary>
    /// ExchangeItemList用のCell.
    /// </summary>
    public class ExchangeItemListVirtualCell : TalsaRa.ListVirtualCellBase
    {
        /// <summary>
        /// Selects which integer GetRewardIntValue reports for the reward.
        /// </summary>
        private enum IntValueType
        {
            QUANTITY,   // 報酬数
            POSSESS,    // 所持数
        }

        /// <summary>
        /// Selects which string GetRewardStringValue reports for the reward.
        /// </summary>
        private enum StringValueType
        {
            ITEM_ID,    // アイテムID
            NAME        // 名前
        }

        /// <summary>
        /// Reward kind chosen by GetItemType. NONE is kept when none of the kinds it checks has
        /// entries, which is the case for rewards given only as a set or an honor.
        /// </summary>
        public enum ItemType
        {
            NONE,
            ITEM,
            POINT,      // 部室・部室外
            QUARTZ,     // コイン
            ABILITY,    // 技能ボード
            CARD,       // カード
            DRESS,      // 私服
            KEY_ITEM    // 放課後ドロップ
        }

        /// <summary>
        /// The user-side entry for this exchange; its materials and stock limits drive
        /// CalcExchangeMaxCount and the owned count for exchange material rewards.
        /// </summary>
        public ExchangeListInfo     info;

        /// <summary>
        /// Master row for the exchange item; every reward lookup reads its reward.
        /// </summary>
        public ExchangeItemsInfo    itemInfo;

        public string               exchangeId  { get; private set; }

        public GameEnum.ExchangeType exchangeType { get; private set; }

        /// <summary>
        /// 報酬物のタイプ取得.
        /// </summary>
        public ItemType itemType     { get; private set; }

        /// <summary>
        /// 報酬物の個数.
        /// </summary>
        public int  itemCount = 1;

        /// <summary>
        /// Set only by CalcExchangeMaxCount; it stays -1 when no material rule applies to the
        /// exchange type.
        /// </summary>
        public int exchangeMaxCount { get; private set; }     // 交換可能個数

        /// <summary>
        /// Handler that receives the master card info; ExchangeItemDisplayBase passes its
        /// ShowCardDetail here.
        /// </summary>
        public Action<CardInfo> onLongPress;

        // --------- public --------- //

        public ExchangeItemListVirtualCell(int index,
                                           ExchangeListInfo info,
                                           ExchangeItemsInfo itemInfo,
                                           string exchangeId, 
                                           GameEnum.ExchangeType exchangeType,
                                           Action<CardInfo> onLongPress = null)
        {
            this.Index          = index;
            this.info           = info;
            this.itemInfo       = itemInfo;
            // itemCount starts at 1, so GetTotalAmount first equals one exchange's reward
            // quantity.
            this.itemCount      = 1;
            this.exchangeId     = exchangeId;
            this.exchangeType   = exchangeType;
            // itemType and the maximum count depend on info, itemInfo and exchangeType, so they
            // are computed only after those fields are set.
            this.itemType       = GetItemType(itemInfo);
            this.onLongPress    = onLongPress;
            CalcExchangeMaxCount();
        }

        /// <summary>
        /// 報酬の合計個数を取得.
        /// </summary>
        /// <returns></returns>
        public int GetTotalAmount()
        {
            // Scales the single-exchange reward quantity by itemCount; for example, an item reward
            // with max 5 and itemCount 3 gives 15.
            return GetRewardIntValue(itemInfo.reward, IntValueType.QUANTITY) * itemCount;
        }

        /// <summary>
        /// 報酬の所有数を取得.
        /// </summary>
        /// <returns></returns>
        public int GetPossessNum()
        {
            // Not scaled by itemCount; it reports what the user holds now.
            return GetRewardIntValue(itemInfo.reward, IntValueType.POSSESS);
        }

        /// <summary>
        /// 報酬の名前を取得.
        /// </summary>
        /// <returns></returns>
        public string GetItemName()
        {
            return GetRewardStringValue(itemInfo.reward, StringValueType.NAME);
        }

        /// <summary>
        /// 報酬のIDを取得.
        /// </summary>
        /// <returns></returns>
        public string GetItemId()
        {
            return GetRewardStringValue(itemInfo.reward, StringValueType.ITEM_ID);
        }

        /// <summary>
        /// 報酬がカードの場合、カード情報を取得.
        /// </summary>
        /// <returns></returns>
        public CardInfo GetCardInfo()
        {
            return GetCardInfo(itemInfo.reward);
        }

        /// <summary>
        /// 報酬がカードの場合、カードの属性を取得.
        /// </summary>
        /// <returns></returns>
        public GameEnum.Attribute GetAttribute()
        {
            return GetCardAttribute(itemInfo.reward);
        }

        /// <summary>
        /// 報酬がカードの場合、カードのパラメータを取得.
        /// </summary>
        /// <returns></returns>
        public ParameterInfo GetParameter()
        {
            return GetCardParameter(itemInfo.reward);
        }

        // --------- private --------- //

        private ItemType GetItemType(ExchangeItemsInfo info)
        {
            // The checks run in the order item, point, quartz, ability, card, dress, key item, and
            // the first non-empty array decides the type; this order differs from the one
            // GetRewardIntValue uses.
            ItemType itemType = ItemType.NONE;
            var rewardInfo = info.reward.normal;
            if ((rewardInfo.item != null) && (rewardInfo.item.Length > 0)) {
                itemType = ItemType.ITEM;
            } else if ((rewardInfo.point != null) && (rewardInfo.point.Length > 0)) {
                itemType = ItemType.POINT;
            } else if ((rewardInfo.quartz != null) && (rewardInfo.quartz.Length > 0)) {
                itemType = ItemType.QUARTZ;
            } else if ((rewardInfo.ability != null) && (rewardInfo.ability.Length > 0)) {
                itemType = ItemType.ABILITY;
            } else if ((rewardInfo.card != null) && (rewardInfo.card.Length > 0)) {
                itemType = ItemType.CARD;
            } else if ((rewardInfo.dress != null) && (rewardInfo.dress.Length > 0)) {
                itemType = ItemType.DRESS;
            } else if ((rewardInfo.key_item != null) && (rewardInfo.key_item.Length > 0)) {
                itemType = ItemType.KEY_ITEM;
            }
            return itemType;
        }

        private void CalcExchangeMaxCount()
        {
            // Starts at -1. The switch narrows it from the materials for EVENT, ITEM, LUNA and
            // SELL_POINT, and other types keep -1.
            int calcCount = -1;
            switch (exchangeType) {
                case GameEnum.ExchangeType.EVENT: {
                        // イベント交換の場合 アイテムが複数だと同時に交換するため最大数値が変わる
                        if ((info.materials != null) && (info.materials.Count > 0)) {
                            // Each material allows stock divided by quantity exchanges, rounded
                            // down, and the smallest value across materials wins because they are
                            // spent together. Example: materials (stock 10, quantity 3) and (stock
                            // 5, quantity 2) give 3 and 2, so 2.
                            calcCount = info.materials[0].stock / info.materials[0].quantity;
                            if (info.materials.Count > 1) {
                                for (int i = 1; i < info.materials.Count; ++i) {
                                    calcCount = Mathf.Min(calcCount, info.materials[i].stock / info.materials[i].quantity);
                                }
                            }
                        }
                    }
                    break;
                case GameEnum.ExchangeType.LUNA:
                case GameEnum.ExchangeType.SELL_POINT: {
                    // LUNA and SELL_POINT take the count from the first material alone.
                    calcCount = info.materials[0].stock / info.materials[0].quantity;
                }
                break;

                case GameEnum.ExchangeType.ITEM: {
                    if ((info.materials != null) && (info.materials.Count > 0)) {
                        // Same rule as EVENT: the minimum of stock divided by quantity over all
                        // materials.
                        calcCount = info.materials[0].stock / info.materials[0].quantity;
                        if (info.materials.Count > 1) {
                            for (int i = 1; i < info.materials.Count; ++i) {
                                calcCount = Mathf.Min(calcCount, info.materials[i].stock / info.materials[i].quantity);
                            }
                        }
                    }
                }
                break;
            }

            // 日ごと、月ごとの限定交換対応
            if (info.dailyStock >= 0) {
                if (info.monthlyStock >= 0) {
                    calcCount = Mathf.Min(new int[] { calcCount, info.dailyStock, info.monthlyStock });
                } else {
                    calcCount = Mathf.Min(calcCount, info.dailyStock);
                }
            } else {
                if (info.monthlyStock >= 0) {
                    calcCount = Mathf.Min(calcCount, info.monthlyStock);
                } else {
                    if (info.stock >= 0) {
                        calcCount = Mathf.Min(calcCount, info.stock);
                    }
                }
            }

            // For exchange types without a case, -1 survives every Min above, since limits are
            // only applied when they are non-negative.
            exchangeMaxCount = calcCount;
        }

        // rewardDtoから対象Cellのint型の情報を取得.
        private int GetRewardIntValue(RewardDto dto, IntValueType type)
        {
            // A reward without a normal part reports 0 for both quantity and owned count.
            if (dto.normal == null) {
                return 0;
            }

            // Kinds are checked in the order set, point, ability, card, exchange material, honor,
            // item, quartz, dress, key item; the first non-empty array answers and only its first
            // element is read.
            var reward = dto.normal;
            // Set.
            if ((reward.set != null) && (reward.set.Length > 0)) {
                switch (type) {
                    case IntValueType.QUANTITY:
                        // Setは1固定.
                        return 1;
                    case IntValueType.POSSESS:
                        return 0;
                }
            }
            // Point.
            if ((reward.point != null) && (reward.point.Length > 0)) {
                // The quantity is cast to int. An owned count is known only for LUNA and SUPPORT
                // points; other point types report 0.
                var point = reward.point[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        return (int)point.quantity;
                    case IntValueType.POSSESS:
                        // PointType別に場合分け.
                        switch (point.type) {
                            case GameEnum.PointType.LUNA:
                                return DalnomexDataManager.GetUser().luna;
                            case GameEnum.PointType.SUPPORT: 
                                return DalnomexDataManager.GetUser().supportPoint;
                        }
                        return 0;
                }
            }
            // Ability.
            if ((reward.ability != null) && (reward.ability.Length > 0)) {
                switch (type) {
                    case IntValueType.QUANTITY:
                        // 必ず1.
                        return 1;
                    case IntValueType.POSSESS:
                        // 所持技能数は全カード合計なので、合計数を取得する.
                        var userAbilities = DalnomexDataManager.GetUser().GetUserAbilities();
                        // The owned count for an ability is the size of the user's whole ability
                        // list, not a count of this one ability.
                        return userAbilities.Count;
                }
            }
            // Card.
            if ((reward.card != null) && (reward.card.Length > 0)) {
                var card = reward.card[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        return card.quantity;
                    case IntValueType.POSSESS:
                        // カードも制限無しで全カードの合計数を取得する.
                        var userCards = DalnomexDataManager.GetUser().GetUserCards();
                        // Counts user cards whose cardId equals the reward card_id, so three
                        // copies of that card give 3.
                        int totalCard = 0;
                        foreach (var user in userCards) {
                            if (user.cardId.Equals(card.card_id)) {
                                totalCard += 1;
                            }
                        }
                        return totalCard;
                }
            }
            // ExchangeMaterial.
            if ((reward.exchange_material != null) && (reward.exchange_material.Length > 0)) {
                var material = reward.exchange_material[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        return material.quantity;
                    case IntValueType.POSSESS:
                        // Reads this entry's own materials and returns the stock of the first one
                        // with the same id, or 0 when none matches.
                        foreach (var item in info.materials) {
                            if (item.exchangeMaterialId.Equals(material.exchange_material_id)) {
                                return item.stock;
                            }
                        }
                        return 0;
                }
            }
            // Honor.
            if ((reward.honor != null) && (reward.honor.Length > 0)) {
                switch (type) {
                    case IntValueType.QUANTITY:
                        // 必ず1.
                        return 1;
                    case IntValueType.POSSESS:
                        return 0;
                }
            }
            // Item.
            if ((reward.item != null) && (reward.item.Length > 0)) {
                var item = reward.item[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        // An item reward reports its max field as the quantity.
                        return item.max;
                    case IntValueType.POSSESS:
                        var userItem = DalnomexDataManager.GetUser().GetUserItem(item.item_id);
                        // A missing user item counts as 0 owned.
                        return (userItem == null) ? 0 : userItem.quantity;
                }
            }
            // Point / Quartz.
            if ((reward.quartz != null) && (reward.quartz.Length > 0)) {
                var point = reward.quartz[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        return point.quantity;
                    case IntValueType.POSSESS:
                        // コインは単純にサーバから送られてきた値を返す.
                        return DalnomexDataManager.GetUser().quartzInfo.all;
                }
            }
            // Dress.
            if ((reward.dress != null) && (reward.dress.Length > 0)) {
                switch (type) {
                    case IntValueType.QUANTITY:
                        return 1;
                    case IntValueType.POSSESS:
                        return 0;
                }
            }
            // KeyItem.
            if ((reward.key_item != null) && (reward.key_item.Length > 0)) {
                var keyItem = reward.key_item[0];
                switch (type) {
                    case IntValueType.QUANTITY:
                        // A key item reward reports its min field as the quantity.
                        return keyItem.min;
                    case IntValueType.POSSESS:
                        var userKeyItem = DalnomexDataManager.GetUser().GetUserKeyItem(keyItem.key_item_id);
                        return (userKeyItem == null) ? 0 : userKeyItem.quantity;
                }
            }

            // Reached only when every checked array is empty or null; logs and reports 0.
            Debug.Log("not found reward");
            return 0;
        }

        // rewardDtoから対象Cellのstring型の情報を取得.
        private string GetRewardStringValue(RewardDto dto, StringValueType type)
        {
            // Mirrors GetRewardIntValue: same kind order, first element only, and an empty string
            // when there is no normal part or no matching kind.
            if (dto.normal == null) {
                return string.Empty;
            }

            var reward = dto.normal;
            // Set.
            if ((reward.set != null) && (reward.set.Length > 0)) {
                var value = reward.set[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.set_id;
                    case StringValueType.NAME:
                        // SetのNameとしてset_idを返す.
                        return value.set_id;
                }
            }
            // Point.
            if ((reward.point != null) && (reward.point.Length > 0)) {
                var value = reward.point[0];
                var pointType = value.type;
                switch (type) {
                    case StringValueType.ITEM_ID:
                        // IDは空で返す.
                        return string .Empty;
                    case StringValueType.NAME:
                        // 部室ptなどから名前を返す.
                        return Localize.Get(pointType.GetLocalizeBase());
                }
            }
            // Ability.
            if ((reward.ability != null) && (reward.ability.Length > 0)) {
                var value = reward.ability[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.character_ability_id;
                    case StringValueType.NAME:
                        return value.name;
                }
            }
            // Card.
            if ((reward.card != null) && (reward.card.Length > 0)) {
                var value = reward.card[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.card_id;
                    case StringValueType.NAME:
                        // Names for card, material, item, dress and key item rewards come from the
                        // .name of the matching master entry.
                        var masterValue = DalnomexDataManager.GetMaster().GetCardInfo(value.card_id);
                        return masterValue.name;
                }
            }
            // ExchangeMaterial.
            if ((reward.exchange_material != null) && (reward.exchange_material.Length > 0)) {
                var value = reward.exchange_material[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.exchange_material_id;
                    case StringValueType.NAME:
                        var masterValue = DalnomexDataManager.GetMaster().GetMaterialInfo(value.exchange_material_id);
                        return masterValue.name;
                }
            }
            // Honor.
            if ((reward.honor != null) && (reward.honor.Length > 0)) {
                var value = reward.honor[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.honor_id;
                    case StringValueType.NAME:
                        // 称号の名前としてIDを返す.
                        return value.honor_id;
                }
            }
            // Item.
            if ((reward.item != null) && (reward.item.Length > 0)) {
                var value = reward.item[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.item_id;
                    case StringValueType.NAME:
                        var masterValue = DalnomexDataManager.GetMaster().GetItemInfo(value.item_id);
                        return masterValue.name;
                }
            }
            // Point / Quartz.
            if ((reward.quartz != null) && (reward.quartz.Length > 0)) {
                // Example: a quartz reward of quantity 100 yields "100" followed by the localized
                // coin name.
                var value = reward.quartz[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return string.Empty ;
                    case StringValueType.NAME:
                        // データ上はクオーツのデータだが、報酬の種類はコイン.
                        return value.quantity + Localize.Get("common_coin.name");
                }
            }
            // Dress.
            if ((reward.dress != null) && (reward.dress.Length > 0)) {
                var value = reward.dress[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.dress_id;
                    case StringValueType.NAME:
                        var masterValue = DalnomexDataManager.GetMaster().GetDressInfo(value.dress_id);
                        return masterValue.name;
                }
            }
            // KeyItem.
            if ((reward.key_item != null) && (reward.key_item.Length > 0)) {
                var value = reward.key_item[0];
                switch (type) {
                    case StringValueType.ITEM_ID:
                        return value.key_item_id;
                    case StringValueType.NAME:
                        var masterValue = DalnomexDataManager.GetMaster().GetKeyItem(value.key_item_id);
                        return masterValue.name;
                }
            }

            Debug.Log("not found reward");
            return string.Empty;
        }

        /// <summary>
        /// Precondition: the reward has a normal part with at least one card; only the first card
        /// is used.
        /// </summary>
        private CardInfo GetCardInfo(RewardDto dto)
        {
            var card = dto.normal.card[0];
            return DalnomexDataManager.GetMaster().GetCardInfo(card.card_id);
        }

        private GameEnum.Attribute GetCardAttribute(RewardDto dto)
        {
            var card = dto.normal.card[0];
            var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(card.card_id);
            return cardInfo.attribute;
        }

        private ParameterInfo GetCardParameter(RewardDto dto)
        {
            if (dto.normal == null) return null;
            var reward = dto.normal;
            if ((reward.card != null) && (reward.card.Length > 0)) {
                var card = reward.card[0];
                var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(card.card_id);
                // Parameters are taken at the level stored at index 2 of MAX_CARD_LEVEL for the
                // card's rarity; null is returned when the reward has no card.
                return cardInfo.GetParameter(GameDefine.MAX_CARD_LEVEL[cardInfo.rarity][2]);
            }
            return null;
        }
    }
}

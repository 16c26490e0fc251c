/*
 * Answers questions about a reward DTO whose rewards are split into up to three category objects
 * (normal, intimacy, training), each holding typed arrays such as point, item, card, quartz or key
 * item. One group of lookups reads the first entry only, to get a display quantity or a name; the
 * name comes from a localize key or from the master data returned by GetMaster(). A second group
 * of extension methods reports whether a reward type is present in one chosen category or in any
 * category. Divide splits a normal reward into one single-entry DTO per element. The three
 * per-category list builders turn entries into RewardInfo objects, which GetRewardInfoList joins
 * and GetRewardCount counts; the class keeps no state of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
    /// <summary>
    /// 報酬情報のヘルパ.
    /// </summary>
    public static class RewardHelper
    {
        /// <summary>
        /// 報酬の種類が複数個あるかの判定.
        /// </summary>
        /// <param name="dto"> 報酬情報. </param>
        /// <returns> 複数個ある場合は <c>true</c> を返す. </returns>
        public static bool HasMultipleRewardData(Dalnomex.Api.RewardDto dto)
        {
            // Counts how many of the three category objects are non-null and reports whether more
            // than one is set. The arrays inside them are not inspected, so a category object
            // whose arrays are all null or empty still counts. dto must be non-null, because its
            // fields are read without a check. Example: normal and training set with intimacy null
            // gives a count of 2 and true; only intimacy set gives 1 and false.
            int checkCount = 0;

            if (dto.normal != null)
            {
                checkCount++;
            }

            if (dto.intimacy != null)
            {
                checkCount++;
            }

            if (dto.training != null)
            {
                checkCount++;
            }

            // The test is "> 1" rather than "> 0": exactly one category is the single-type case
            // that FindRewardQuantityByFirst(dto) can resolve. A dto with no category also returns
            // false here; HasRewards is the check for at least one.
            return checkCount > 1;
        }

        /// <summary>
        /// 報酬の数を取得する.
        /// </summary>
        /// <remarks>
        /// 報酬種類複数対応.
        /// </remarks>
        /// <param name="dto"> 報酬情報. </param>
        /// <returns> 報酬の数. </returns>
        public static int FindRewardQuantityByFirst(Dalnomex.Api.RewardDto dto)
        {
            // The multiple-type guard runs first so that at most one category is non-null by the
            // time the branches below run. With the guard in place, the order of the three checks
            // cannot change the result.
            if (HasMultipleRewardData(dto))
            {
                Debug.Log("Reward Param is MultipleType!");
                // A mixed dto yields 0 and a log line rather than the quantity of any one of its
                // categories.
                return 0;
            }

            // Each call binds at compile time to the overload for the field's static type. That
            // overload then scans its own fixed list of arrays.
            if (dto.normal != null)
            {
                return FindRewardQuantityByFirst(dto.normal);
            }

            if (dto.intimacy != null)
            {
                return FindRewardQuantityByFirst(dto.intimacy);
            }

            if (dto.training != null)
            {
                return FindRewardQuantityByFirst(dto.training);
            }

            // Reached only when all three categories are null. An empty dto therefore also returns
            // 0, the same value as the mixed case, so callers cannot tell the two apart by the
            // result.
            return 0;
        }

        // ↓ 種類毎の設定

        /// <summary>
        /// 報酬の数を取得する.
        /// </summary>
        /// <param name="data"> 報酬情報. </param>
        /// <returns> 報酬の数. </returns>
        public static int FindRewardQuantityByFirst(Dalnomex.Api.RewardNormalResponseData data)
        {
            // Scans arrays in a fixed order (point, exchange material, item, quartz, key item) and
            // returns the quantity of the first element of the first array that is non-null and
            // whose element 0 is non-null. The test reads index 0 directly, so any non-null array
            // is expected to hold at least one element. Arrays not listed, such as card, ability,
            // dress or honor, are never read here.
            if (data.point != null && data.point[0] != null)
            {
                // Point quantities go through an explicit (int) cast, while the other arrays'
                // quantities are returned as they are.
                return (int)data.point[0].quantity;
            }

            if (data.exchange_material != null && data.exchange_material[0] != null)
            {
                return data.exchange_material[0].quantity;
            }

            if (data.item != null && data.item[0] != null)
            {
                // An item whose quantity is zero or less falls back to the entry's min. Example:
                // quantity 0 with min 3 returns 3, while quantity 5 with min 3 returns 5 and min
                // is ignored.
                if (data.item[0].quantity <= 0)
                {
                    return data.item[0].min;
                }

                return data.item[0].quantity;
            }

            if (data.quartz != null && data.quartz[0] != null)
            {
                return data.quartz[0].quantity;
            }

            if (data.key_item != null && data.key_item[0] != null)
            {
                // Key items use the same fallback as items. Example: quantity -1 with min 2
                // returns 2.
                if (data.key_item[0].quantity <= 0)
                {
                    return data.key_item[0].min;
                }

                return data.key_item[0].quantity;
            }

            // Default of 1 when none of the checked arrays has a usable first element, for example
            // a normal reward holding only a card or a dress. A normal object with every array
            // null also gets 1, not 0.
            return 1;
        }

        /// <summary>
        /// 報酬の数を取得する.
        /// </summary>
        /// <param name="data"> 報酬情報. </param>
        /// <returns> 報酬の数. </returns>
        public static int FindRewardQuantityByFirst(Dalnomex.Api.RewardIntimacyResponseData data)
        {
            // Same first-match scan as the normal overload, but over point, exchange material,
            // item and quartz only. key_item is not read for intimacy data, so intimacy data
            // holding only key items falls through to the default of 1.
            if (data.point != null && data.point[0] != null)
            {
                return (int)data.point[0].quantity;
            }

            if (data.exchange_material != null && data.exchange_material[0] != null)
            {
                return data.exchange_material[0].quantity;
            }

            if (data.item != null && data.item[0] != null)
            {
                // Same fallback to min for a non-positive item quantity as in the normal overload.
                if (data.item[0].quantity <= 0)
                {
                    return data.item[0].min;
                }

                return data.item[0].quantity;
            }

            if (data.quartz != null && data.quartz[0] != null)
            {
                return data.quartz[0].quantity;
            }

            // Default of 1 for intimacy data with none of the four checked arrays usable.
            return 1;
        }

        /// <summary>
        /// 報酬の数を取得する.
        /// </summary>
        /// <param name="data"> 報酬情報. </param>
        /// <returns> 報酬の数. </returns>
        public static int FindRewardQuantityByFirst(Dalnomex.Api.RewardTrainingResponseData data)
        {
            // Same four-array scan as the intimacy overload. Unlike the normal overload it does
            // not read key_item, even though the training name lookup does; training data holding
            // only key items therefore returns 1.
            if (data.point != null && data.point[0] != null)
            {
                return (int)data.point[0].quantity;
            }

            if (data.exchange_material != null && data.exchange_material[0] != null)
            {
                return data.exchange_material[0].quantity;
            }

            if (data.item != null && data.item[0] != null)
            {
                // Non-positive item quantity falls back to min, e.g. quantity 0 and min 4 gives 4.
                if (data.item[0].quantity <= 0)
                {
                    return data.item[0].min;
                }

                return data.item[0].quantity;
            }

            if (data.quartz != null && data.quartz[0] != null)
            {
                return data.quartz[0].quantity;
            }

            // Default of 1 for training data with none of the four checked arrays usable.
            return 1;
        }

        /// <summary>
        /// 報酬データが載っているかチェック.
        /// </summary>
        /// <param name="data">報酬データ.</param>
        /// <returns>報酬データが載っているならtrue.</returns>
        public static bool HasReward(Dalnomex.Api.RewardNormalResponseData data)
        {
            // "Has a reward" means the name lookup produced a non-empty string, so every rule of
            // FindRewardNameByFirst applies here. A card, material, item, dress or key item whose
            // id is missing from master data yields an empty name and counts as no reward, and it
            // also writes that lookup's error log. Entries of types the lookup does not read
            // (character story, subcard, voice) count as nothing.
            return !string.IsNullOrEmpty(FindRewardNameByFirst(data));
        }

        /// <summary>
        /// 1つ目に載っている報酬の名前を取得する.
        /// </summary>
        /// <param name="data">報酬データ.</param>
        /// <returns>1つ目に載っている報酬の名前.</returns>
        public static string FindRewardNameByFirst(Dalnomex.Api.RewardNormalResponseData data)
        {
            // Arrays are tested in a fixed priority (point, ability, card, exchange material,
            // honor, item, quartz, dress, key item), and the first non-empty one decides the name.
            // Unlike the quantity overloads, this test uses Length > 0, so an empty array is
            // skipped instead of indexed. The priority differs from the quantity scan's, so with
            // several arrays filled the two can describe different entries. Example: a card plus
            // items gives the card's name but the first item's quantity.
            if (data.point != null && data.point.Length > 0)
            {
                // Point rewards are named by type only: the type's localize key from
                // GetLocalizeBase is passed to Localize.Get. The point amount plays no part in the
                // name.
                GameEnum.PointType pointType = data.point[0].type;
                return Localize.Get(pointType.GetLocalizeBase());
            }

            if (data.ability != null && data.ability.Length > 0)
            {
                // Ability rewards use one fixed localize key, so every ability reward gets the
                // same label whatever its effect or rarity.
                return Localize.Get("common_ability.name");
            }

            if (data.card != null && data.card.Length > 0)
            {
                // The card name comes from master data, looked up by the first entry's card_id. A
                // null result is handled below rather than dereferenced.
                CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(data.card[0].card_id);
                if (cardInfo != null)
                {
                    return cardInfo.name;
                }

                // On a missing card the id is logged and an empty string returned, which ends the
                // scan. Later arrays such as item or quartz are not tried as a fallback.
                Debug.LogError("not found card id : " + data.card[0].card_id);
                return string.Empty;
            }

            if (data.exchange_material != null && data.exchange_material.Length > 0)
            {
                // Exchange materials are looked up by exchange_material_id. A null result logs the
                // id and returns empty without trying the remaining arrays.
                ExchangeMaterialInfo sampleExchangeMaterial = DalnomexDataManager.GetMaster().GetMaterialInfo(data.exchange_material[0].exchange_material_id);
                if (sampleExchangeMaterial != null)
                {
                    return sampleExchangeMaterial.name;
                }

                Debug.LogError("not found exchange material id : " + data.exchange_material[0].exchange_material_id);
                return string.Empty;
            }

            if (data.honor != null && data.honor.Length > 0)
            {
                // Honor rewards, like abilities, share one fixed localize key.
                return Localize.Get("common_honor.name");
            }

            if (data.item != null && data.item.Length > 0)
            {
                // Items are looked up by item_id. A miss logs the id and returns empty, which
                // HasReward treats as no reward.
                ItemInfo sampleItemInfo = DalnomexDataManager.GetMaster().GetItemInfo(data.item[0].item_id);
                if (sampleItemInfo != null)
                {
                    return sampleItemInfo.name;
                }

                Debug.LogError("not found itemInfo : " + data.item[0].item_id);
                return string.Empty;
            }

            if (data.quartz != null && data.quartz.Length > 0)
            {
                // Quartz is always labelled with the common coin key; its quantity and description
                // take no part in the name.
                return Localize.Get("common_coin.name");
            }

            if (data.dress != null && data.dress.Length > 0)
            {
                // Dress is checked only after quartz, so data holding both is named after the
                // quartz. A dress_id missing from master data logs the id and returns empty.
                DressInfo info = DalnomexDataManager.GetMaster().GetDressInfo(data.dress[0].dress_id);
                if (info != null)
                {
                    return info.name;
                }

                Debug.LogError("not found dress id : " + data.dress[0].dress_id);
                return string.Empty;
            }

            if (data.key_item != null && data.key_item.Length > 0)
            {
                // Key items come last in the priority and are named from master data by
                // key_item_id, with the same log-and-empty handling on a miss.
                KeyItemInfo info = DalnomexDataManager.GetMaster().GetKeyItem(data.key_item[0].key_item_id);
                if (info != null)
                {
                    return info.name;
                }

                Debug.LogError("not found keyitem id : " + data.key_item[0].key_item_id);
                return string.Empty;
            }

            // Reached when every checked array is null or empty. Data holding only character
            // story, subcard or voice entries therefore yields an empty name.
            return string.Empty;
        }

        /// <summary>
        /// 1つ目に載っている報酬の名前を取得する.
        /// </summary>
        /// <param name="data">報酬データ.</param>
        /// <returns>1つ目に載っている報酬の名前.</returns>
        public static string FindRewardNameByFirst(Dalnomex.Api.RewardIntimacyResponseData data)
        {
            // Same priority and handling as the normal overload for point, ability, card, exchange
            // material, honor, item and quartz. Intimacy data is not scanned for dress or key
            // item, so it returns empty when only those are present.
            if (data.point != null && data.point.Length > 0)
            {
                GameEnum.PointType pointType = data.point[0].type;
                return Localize.Get(pointType.GetLocalizeBase());
            }

            if (data.ability != null && data.ability.Length > 0)
            {
                return Localize.Get("common_ability.name");
            }

            if (data.card != null && data.card.Length > 0)
            {
                // On a missing card_id: error log, empty result, and no fallback to later arrays,
                // as in the normal overload.
                CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(data.card[0].card_id);
                if (cardInfo != null)
                {
                    return cardInfo.name;
                }

                Debug.LogError("not found card id : " + data.card[0].card_id);
                return string.Empty;
            }

            if (data.exchange_material != null && data.exchange_material.Length > 0)
            {
                ExchangeMaterialInfo sampleExchangeMaterial = DalnomexDataManager.GetMaster().GetMaterialInfo(data.exchange_material[0].exchange_material_id);
                if (sampleExchangeMaterial != null)
                {
                    return sampleExchangeMaterial.name;
                }

                Debug.LogError("not found exchange material id : " + data.exchange_material[0].exchange_material_id);
                return string.Empty;
            }

            if (data.honor != null && data.honor.Length > 0)
            {
                return Localize.Get("common_honor.name");
            }

            if (data.item != null && data.item.Length > 0)
            {
                ItemInfo sampleItemInfo = DalnomexDataManager.GetMaster().GetItemInfo(data.item[0].item_id);
                if (sampleItemInfo != null)
                {
                    return sampleItemInfo.name;
                }

                Debug.LogError("not found itemInfo : " + data.item[0].item_id);
                return string.Empty;
            }

            if (data.quartz != null && data.quartz.Length > 0)
            {
                return Localize.Get("common_coin.name");
            }

            // Empty when none of the seven checked intimacy arrays has an entry.
            return string.Empty;
        }

        /// <summary>
        /// 1つ目に載っている報酬の名前を取得する.
        /// </summary>
        /// <param name="data">報酬データ.</param>
        /// <returns>1つ目に載っている報酬の名前.</returns>
        public static string FindRewardNameByFirst(Dalnomex.Api.RewardTrainingResponseData data)
        {
            // Same priority as the normal overload minus dress, with key item checked last.
            // Training data holding only a dress therefore returns empty.
            if (data.point != null && data.point.Length > 0)
            {
                GameEnum.PointType pointType = data.point[0].type;
                return Localize.Get(pointType.GetLocalizeBase());
            }

            if (data.ability != null && data.ability.Length > 0)
            {
                return Localize.Get("common_ability.name");
            }

            if (data.card != null && data.card.Length > 0)
            {
                // On a missing card_id: error log and empty string, which ends the scan.
                CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(data.card[0].card_id);
                if (cardInfo != null)
                {
                    return cardInfo.name;
                }

                Debug.LogError("not found card id : " + data.card[0].card_id);
                return string.Empty;
            }

            if (data.exchange_material != null && data.exchange_material.Length > 0)
            {
                ExchangeMaterialInfo sampleExchangeMaterial = DalnomexDataManager.GetMaster().GetMaterialInfo(data.exchange_material[0].exchange_material_id);
                if (sampleExchangeMaterial != null)
                {
                    return sampleExchangeMaterial.name;
                }

                Debug.LogError("not found exchange material id : " + data.exchange_material[0].exchange_material_id);
                return string.Empty;
            }

            if (data.honor != null && data.honor.Length > 0)
            {
                return Localize.Get("common_honor.name");
            }

            if (data.item != null && data.item.Length > 0)
            {
                ItemInfo sampleItemInfo = DalnomexDataManager.GetMaster().GetItemInfo(data.item[0].item_id);
                if (sampleItemInfo != null)
                {
                    return sampleItemInfo.name;
                }

                Debug.LogError("not found itemInfo : " + data.item[0].item_id);
                return string.Empty;
            }

            if (data.quartz != null && data.quartz.Length > 0)
            {
                return Localize.Get("common_coin.name");
            }

            if (data.key_item != null && data.key_item.Length > 0)
            {
                // Key items are looked up by key_item_id, as in the normal overload; a miss logs
                // the id and returns empty.
                KeyItemInfo keyItem = DalnomexDataManager.GetMaster().GetKeyItem(data.key_item[0].key_item_id);
                if (keyItem != null)
                {
                    return keyItem.name;
                }

                Debug.LogError("not found key item id : " + data.key_item[0].key_item_id);
                return string.Empty;
            }

            // Empty when none of the checked training arrays has an entry.
            return string.Empty;
        }

        /// <summary>
        /// カードの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasCardReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // A null dto gives false before any field is read. Because this is an extension
            // method, it can safely be called as rewards.HasCardReward(category) on a null
            // reference.
            if (rewards == null)
            {
                return false;
            }

            // Only the chosen category's object is inspected; cards in the other two categories
            // are ignored. A category object that is present but holds a null or empty card array
            // gives false.
            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.card != null && rewards.intimacy.card.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.card != null && rewards.normal.card.Length > 0;
            }
            else
            {
                // The else branch is the catch-all. It covers TRAINING and also any category value
                // other than INTIMACY and NORMAL, all of which are answered from the training
                // object.
                return rewards.training != null && rewards.training.card != null && rewards.training.card.Length > 0;
            }
        }

        /// <summary>
        /// カードの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasCardReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any of normal, intimacy or training holds a non-empty card array. Each &&
            // chain stops before dereferencing a null category or array, and || stops at the first
            // category that has cards. Example: normal with an empty card array and training with
            // one card gives true.
            return rewards != null && (
                    (rewards.normal != null && rewards.normal.card != null && rewards.normal.card.Length > 0) ||
                    (rewards.intimacy != null && rewards.intimacy.card != null && rewards.intimacy.card.Length > 0) ||
                    (rewards.training != null && rewards.training.card != null && rewards.training.card.Length > 0));
        }

        /// <summary>
        /// 衣装の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasDressReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same null handling and category selection as HasCardReward(category), applied to the
            // dress array.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.dress != null && rewards.intimacy.dress.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.dress != null && rewards.normal.dress.Length > 0;
            }
            else
            {
                // Any category other than INTIMACY or NORMAL reads the training dress array.
                return rewards.training != null && rewards.training.dress != null && rewards.training.dress.Length > 0;
            }
        }

        /// <summary>
        /// 衣装の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasDressReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any category has at least one dress entry; null categories and arrays are
            // skipped by the && chains.
            return rewards != null && (
                    (rewards.normal != null && rewards.normal.dress != null && rewards.normal.dress.Length > 0) ||
                    (rewards.intimacy != null && rewards.intimacy.dress != null && rewards.intimacy.dress.Length > 0) ||
                    (rewards.training != null && rewards.training.dress != null && rewards.training.dress.Length > 0));
        }

        /// <summary>
        /// 宝石の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasQuartzReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same null handling and category selection as the card check, applied to quartz. Only
            // presence is tested; the quartz quantity is not.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.quartz != null && rewards.intimacy.quartz.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.quartz != null && rewards.normal.quartz.Length > 0;
            }
            else
            {
                // Every category other than INTIMACY and NORMAL reads training quartz.
                return rewards.training != null && rewards.training.quartz != null && rewards.training.quartz.Length > 0;
            }
        }

        /// <summary>
        /// 宝石の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasQuartzReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any of the three categories holds a non-empty quartz array.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.quartz != null && rewards.normal.quartz.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.quartz != null && rewards.intimacy.quartz.Length > 0) ||
                (rewards.training != null && rewards.training.quartz != null && rewards.training.quartz.Length > 0));
        }

        /// <summary>
        /// アイテムの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasItemReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same pattern for the item array. An item entry with quantity 0 still counts, since
            // only the array length is tested.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.item != null && rewards.intimacy.item.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.item != null && rewards.normal.item.Length > 0;
            }
            else
            {
                // Every category other than INTIMACY and NORMAL reads the training item array.
                return rewards.training != null && rewards.training.item != null && rewards.training.item.Length > 0;
            }
        }

        /// <summary>
        /// アイテムの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasItemReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any category has at least one item entry.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.item != null && rewards.normal.item.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.item != null && rewards.intimacy.item.Length > 0) ||
                (rewards.training != null && rewards.training.item != null && rewards.training.item.Length > 0));
        }

        /// <summary>
        /// ポイントの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasPointReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same pattern for the point array; the point type and amount are not examined.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.point != null && rewards.intimacy.point.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.point != null && rewards.normal.point.Length > 0;
            }
            else
            {
                // Every category other than INTIMACY and NORMAL reads the training point array.
                return rewards.training != null && rewards.training.point != null && rewards.training.point.Length > 0;
            }
        }

        /// <summary>
        /// ポイントの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasPointReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any category has at least one point entry.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.point != null && rewards.normal.point.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.point != null && rewards.intimacy.point.Length > 0) ||
                (rewards.training != null && rewards.training.point != null && rewards.training.point.Length > 0));
        }

        /// <summary>
        /// 特性の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasAbilityReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same pattern for the ability array.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.ability != null && rewards.intimacy.ability.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.ability != null && rewards.normal.ability.Length > 0;
            }
            else
            {
                // Every category other than INTIMACY and NORMAL reads the training ability array.
                return rewards.training != null && rewards.training.ability != null && rewards.training.ability.Length > 0;
            }
        }

        /// <summary>
        /// 特性の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasAbilityReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any category has at least one ability entry.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.ability != null && rewards.normal.ability.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.ability != null && rewards.intimacy.ability.Length > 0) ||
                (rewards.training != null && rewards.training.ability != null && rewards.training.ability.Length > 0));
        }

        /// <summary>
        /// 育成素材の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <param name="category">報酬カテゴリ.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasExchangeMaterialReward(this Dalnomex.Api.RewardDto rewards, GameEnum.RewardCategory category)
        {
            // Same pattern for the exchange material array.
            if (rewards == null)
            {
                return false;
            }

            if (category == GameEnum.RewardCategory.INTIMACY)
            {
                return rewards.intimacy != null && rewards.intimacy.exchange_material != null && rewards.intimacy.exchange_material.Length > 0;
            }
            else if (category == GameEnum.RewardCategory.NORMAL)
            {
                return rewards.normal != null && rewards.normal.exchange_material != null && rewards.normal.exchange_material.Length > 0;
            }
            else
            {
                // Every category other than INTIMACY and NORMAL reads the training exchange
                // material array.
                return rewards.training != null && rewards.training.exchange_material != null && rewards.training.exchange_material.Length > 0;
            }
        }

        /// <summary>
        /// 育成素材の報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasExchangeMaterialReward(this Dalnomex.Api.RewardDto rewards)
        {
            // True when any category has at least one exchange material entry.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.exchange_material != null && rewards.normal.exchange_material.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.exchange_material != null && rewards.intimacy.exchange_material.Length > 0) ||
                (rewards.training != null && rewards.training.exchange_material != null && rewards.training.exchange_material.Length > 0));
        }

        /// <summary>
        /// キーアイテムの報酬が含まれているかの取得.
        /// </summary>
        /// <param name="rewards">報酬情報.</param>
        /// <returns>含まれている場合は <c>true</c> を返す.</returns>
        public static bool HasKeyItemReward(this Dalnomex.Api.RewardDto rewards)
        {
            // Key items have only this all-category check. It is true when normal, intimacy or
            // training holds a non-empty key_item array, and false for a null dto.
            return rewards != null && (
                (rewards.normal != null && rewards.normal.key_item != null && rewards.normal.key_item.Length > 0) ||
                (rewards.intimacy != null && rewards.intimacy.key_item != null && rewards.intimacy.key_item.Length > 0) ||
                (rewards.training != null && rewards.training.key_item != null && rewards.training.key_item.Length > 0));
        }

        /// <summary>
        /// 報酬情報をそれぞれの種類ごとに分割.
        /// </summary>
        /// <remarks>
        /// performance の ResultDropItem が複数アイテム対応していないため、暫定的に１アイテムずつ取り扱うようにしている.
        /// </remarks>
        /// <param name="data"> 対象の報酬情報. </param>
        /// <returns> RewardDto で分割した報酬情報リスト. </returns>
        public static List<Dalnomex.Api.RewardDto> Divide(this Dalnomex.Api.RewardNormalResponseData data)
        {
            // Splits a normal reward into one RewardDto per array element. Each result holds a
            // fresh normal object with exactly one single-element array set, and intimacy and
            // training are left unset. Output order follows the blocks below (ability, card,
            // character story, dress, exchange material, honor, item, point, quartz, subcard,
            // voice, key item), and within each array the received order is kept. Example: two
            // items and one quartz yield three dtos: item, item, quartz.
            List<Dalnomex.Api.RewardDto> ret = new List<Dalnomex.Api.RewardDto>();

            // As an extension method, Divide can be called on a null reference; that case returns
            // the empty list instead of throwing.
            if (data == null)
            {
                return ret; // 対象がないので空のリストを返す.
            }

            // ここからの処理は同一のものです(配列の値のみ変更)

            if (data.ability != null)
            {
                // foreach does not skip null elements, so a null entry in a source array becomes
                // its own dto wrapping a one-element array that holds null. An empty array adds
                // nothing.
                foreach (RewardNormalAbilityResponseData value in data.ability)
                {
                    // A new dto and a new normal object are built for every element, so each
                    // result has its own arrays. Because each result has exactly one category,
                    // HasMultipleRewardData is false for it and FindRewardQuantityByFirst(dto)
                    // reads that one entry.
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.ability = new RewardNormalAbilityResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.card != null)
            {
                foreach (RewardNormalCardResponseData value in data.card)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.card = new RewardNormalCardResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.character_story != null)
            {
                foreach (RewardNormalCharacterStoryResponseData value in data.character_story)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.character_story = new RewardNormalCharacterStoryResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.dress != null)
            {
                foreach (RewardNormalDressResponseData value in data.dress)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.dress = new RewardNormalDressResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.exchange_material != null)
            {
                foreach (RewardNormalExchangeMaterialResponseData value in data.exchange_material)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.exchange_material = new RewardNormalExchangeMaterialResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.honor != null)
            {
                foreach (RewardNormalHonorResponseData value in data.honor)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.honor = new RewardNormalHonorResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.item != null)
            {
                foreach (RewardNormalItemResponseData value in data.item)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.item = new RewardNormalItemResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.point != null)
            {
                foreach (RewardNormalPointResponseData value in data.point)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.point = new RewardNormalPointResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.quartz != null)
            {
                foreach (RewardNormalQuartzResponseData value in data.quartz)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.quartz = new RewardNormalQuartzResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.subcard != null)
            {
                foreach (RewardNormalSubcardResponseData value in data.subcard)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.subcard = new RewardNormalSubcardResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.voice != null)
            {
                foreach (RewardNormalVoiceResponseData value in data.voice)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.voice = new RewardNormalVoiceResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            if (data.key_item != null)
            {
                foreach (RewardNormalKeyItemResponseData value in data.key_item)
                {
                    Dalnomex.Api.RewardDto divideReward = new Dalnomex.Api.RewardDto();
                    divideReward.normal = new Dalnomex.Api.RewardNormalResponseData();
                    divideReward.normal.key_item = new RewardNormalKeyItemResponseData[] { value };

                    ret.Add(divideReward);
                }
            }

            // The list length equals the total length of the twelve non-null arrays handled above.
            // Example: one ability and two honors give 3.
            return ret;
        }

        /// <summary>
        /// 報酬あるかどうか.
        /// </summary>
        /// <param name="dto">報酬.</param>
        /// <returns>報酬ある場合 true.</returns>
        public static bool HasRewards(Dalnomex.Api.RewardDto dto)
        {
            // normal
            if (dto.normal != null)
            {
                // True as soon as any category object is present, even when every array inside it
                // is null or empty. dto itself must be non-null. The result equals "at least one"
                // of the three checks counted by HasMultipleRewardData, so any dto for which that
                // method returns true also passes here.
                return true;
            }

            // intimacy
            if (dto.intimacy != null)
            {
                return true;
            }

            // training
            if (dto.training != null)
            {
                return true;
            }

            // False only when normal, intimacy and training are all null.
            return false;
        }


        /// <summary>
        /// 報酬情報リストを取得する.
        /// </summary>
        /// <param name="dto">報酬データ.</param>
        /// <returns>報酬情報リスト.</returns>
        public static List<RewardInfo> GetNormalRewardInfoList(Dalnomex.Api.RewardDto dto)
        {
            // Turns every entry of dto.normal into a RewardInfo tagged NORMAL, one per element,
            // using the setter that matches the entry's type. Output order is item, quartz,
            // character story, subcard, dress, voice, point, ability, exchange material, card, key
            // item. dto must be non-null; a null normal object gives an empty list. The honor
            // array is not read here, so honor entries do not appear in this list or in
            // GetRewardCount.
            List<RewardInfo> rewardInfoList = new List<RewardInfo>();

            if (dto.normal == null)
            {
                return rewardInfoList;
            }

            // The null and Length > 0 guard lets a missing array skip its loop; an empty array
            // would add nothing either way.
            if (dto.normal.item != null && dto.normal.item.Length > 0)
            {
                foreach (RewardNormalItemResponseData value in dto.normal.item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Item min, max, quantity and probability are passed through as received. The
                    // fallback from a non-positive quantity to min used by
                    // FindRewardQuantityByFirst is not applied here, so quantity 0 with min 3
                    // reaches RewardInfo as 0 and 3 separately.
                    rewardInfo.SetRewardItemData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // Quartz entries pass quantity, description and probability; no id is forwarded for
            // quartz.
            if (dto.normal.quartz != null && dto.normal.quartz.Length > 0)
            {
                foreach (RewardNormalQuartzResponseData value in dto.normal.quartz)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardQuartzData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.quantity,
                        value.description,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // Character story, dress and voice entries forward only their id and probability; no
            // quantity is passed for them.
            if (dto.normal.character_story != null && dto.normal.character_story.Length > 0)
            {
                foreach (RewardNormalCharacterStoryResponseData value in dto.normal.character_story)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardCharacterStoryData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.character_story_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // Subcards are identified by character_id and carry a quantity and a probability.
            if (dto.normal.subcard != null && dto.normal.subcard.Length > 0)
            {
                foreach (RewardNormalSubcardResponseData value in dto.normal.subcard)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardSubcardData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.character_id,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.dress != null && dto.normal.dress.Length > 0)
            {
                foreach (RewardNormalDressResponseData value in dto.normal.dress)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardDressData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.dress_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.voice != null && dto.normal.voice.Length > 0)
            {
                foreach (RewardNormalVoiceResponseData value in dto.normal.voice)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardVoiceData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.voice_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.point != null && dto.normal.point.Length > 0)
            {
                foreach (RewardNormalPointResponseData value in dto.normal.point)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Point min, max and quantity go through Mathf.FloorToInt, which rounds down
                    // to an int. If a value carries a fraction, this can differ from the (int)
                    // cast in FindRewardQuantityByFirst for negatives: -1.5 floors to -2 but casts
                    // to -1.
                    rewardInfo.SetRewardPointData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.type,
                        Mathf.FloorToInt(value.min),
                        Mathf.FloorToInt(value.max),
                        Mathf.FloorToInt(value.quantity),
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.ability != null && dto.normal.ability.Length > 0)
            {
                foreach (RewardNormalAbilityResponseData value in dto.normal.ability)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Ability entries pass no quantity or probability. value_type is first
                    // converted with GetEffectValueType, and the other fields go through as
                    // received.
                    rewardInfo.SetRewardAbilityData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.effect_type,
                        value.name,
                        value.rarity,
                        value.weapon_type,
                        value.value_type.GetEffectValueType(),
                        value.base_value,
                        value.character_ability_id
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.exchange_material != null && dto.normal.exchange_material.Length > 0)
            {
                foreach (RewardNormalExchangeMaterialResponseData value in dto.normal.exchange_material)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Exchange materials forward min, max, quantity and probability unchanged, as
                    // items do.
                    rewardInfo.SetRewardExchangeMaterialData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.exchange_material_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.card != null && dto.normal.card.Length > 0)
            {
                foreach (RewardNormalCardResponseData value in dto.normal.card)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Card entries include the card level along with quantity and probability.
                    rewardInfo.SetRewardCardData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.card_id,
                        value.level,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.normal.key_item != null && dto.normal.key_item.Length > 0)
            {
                foreach (RewardNormalKeyItemResponseData value in dto.normal.key_item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Key items forward min, max, quantity and probability unchanged. The
                    // non-positive-quantity fallback seen in FindRewardQuantityByFirst is left to
                    // whoever reads the RewardInfo.
                    rewardInfo.SetRewardKeyItemData
                        (
                        GameEnum.RewardCategory.NORMAL,
                        value.key_item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // The list holds one RewardInfo per element of the eleven arrays read above, e.g. two
            // items and one card give 3.
            return rewardInfoList;
        }

        /// <summary>
        ///  報酬情報リストを取得する.
        /// </summary>
        /// <param name="dto">報酬データ.</param>
        /// <returns>報酬情報リスト.</returns>
        public static List<RewardInfo> GetTrainingRewardInfoList(Dalnomex.Api.RewardDto dto)
        {
            // Mirrors GetNormalRewardInfoList for dto.training, with the same type order and field
            // mapping and the TRAINING category on every entry. A null training object gives an
            // empty list, and honor is likewise not read.
            List<RewardInfo> rewardInfoList = new List<RewardInfo>();

            if (dto.training == null)
            {
                return rewardInfoList;
            }

            if (dto.training.item != null && dto.training.item.Length > 0)
            {
                foreach (RewardTrainingItemResponseData value in dto.training.item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Training items forward min, max, quantity and probability unchanged.
                    rewardInfo.SetRewardItemData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.quartz != null && dto.training.quartz.Length > 0)
            {
                foreach (RewardTrainingQuartzResponseData value in dto.training.quartz)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardQuartzData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.quantity,
                        value.description,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.character_story != null && dto.training.character_story.Length > 0)
            {
                foreach (RewardTrainingCharacterStoryResponseData value in dto.training.character_story)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardCharacterStoryData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.character_story_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.subcard != null && dto.training.subcard.Length > 0)
            {
                foreach (RewardTrainingSubcardResponseData value in dto.training.subcard)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardSubcardData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.character_id,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.dress != null && dto.training.dress.Length > 0)
            {
                foreach (RewardTrainingDressResponseData value in dto.training.dress)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardDressData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.dress_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.voice != null && dto.training.voice.Length > 0)
            {
                foreach (RewardTrainingVoiceResponseData value in dto.training.voice)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardVoiceData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.voice_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.point != null && dto.training.point.Length > 0)
            {
                foreach (RewardTrainingPointResponseData value in dto.training.point)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Training point values are floored to int with Mathf.FloorToInt, as in the
                    // normal list.
                    rewardInfo.SetRewardPointData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.type,
                        Mathf.FloorToInt(value.min),
                        Mathf.FloorToInt(value.max),
                        Mathf.FloorToInt(value.quantity),
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.ability != null && dto.training.ability.Length > 0)
            {
                foreach (RewardTrainingAbilityResponseData value in dto.training.ability)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Training abilities carry no quantity or probability; value_type is converted
                    // with GetEffectValueType.
                    rewardInfo.SetRewardAbilityData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.effect_type,
                        value.name,
                        value.rarity,
                        value.weapon_type,
                        value.value_type.GetEffectValueType(),
                        value.base_value,
                        value.character_ability_id
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.exchange_material != null && dto.training.exchange_material.Length > 0)
            {
                foreach (RewardTrainingExchangeMaterialResponseData value in dto.training.exchange_material)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardExchangeMaterialData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.exchange_material_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.card != null && dto.training.card.Length > 0)
            {
                foreach (RewardTrainingCardResponseData value in dto.training.card)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardCardData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.card_id,
                        value.level,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.training.key_item != null && dto.training.key_item.Length > 0)
            {
                foreach (RewardTrainingKeyItemResponseData value in dto.training.key_item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // This passes the TRAINING category, as every other entry in this list does.
                    rewardInfo.SetRewardKeyItemData
                        (
                        GameEnum.RewardCategory.TRAINING,
                        value.key_item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // One RewardInfo per element of the training arrays read above.
            return rewardInfoList;
        }

        /// <summary>
        /// 報酬情報リストを取得する.
        /// </summary>
        /// <param name="dto">報酬データ.</param>
        /// <returns>報酬情報リスト.</returns>
        public static List<RewardInfo> GetIntimacyRewardInfoList(Dalnomex.Api.RewardDto dto)
        {
            // Mirrors GetNormalRewardInfoList for dto.intimacy, with the same type order and
            // mapping and the INTIMACY category on every entry. A null intimacy object gives an
            // empty list.
            List<RewardInfo> rewardInfoList = new List<RewardInfo>();

            if (dto.intimacy == null)
            {
                return rewardInfoList;
            }

            if (dto.intimacy.item != null && dto.intimacy.item.Length > 0)
            {
                foreach (RewardIntimacyItemResponseData value in dto.intimacy.item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardItemData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.quartz != null && dto.intimacy.quartz.Length > 0)
            {
                foreach (RewardIntimacyQuartzResponseData value in dto.intimacy.quartz)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardQuartzData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.quantity,
                        value.description,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.character_story != null && dto.intimacy.character_story.Length > 0)
            {
                foreach (RewardIntimacyCharacterStoryResponseData value in dto.intimacy.character_story)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardCharacterStoryData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.character_story_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.subcard != null && dto.intimacy.subcard.Length > 0)
            {
                foreach (RewardIntimacySubcardResponseData value in dto.intimacy.subcard)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardSubcardData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.character_id,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.dress != null && dto.intimacy.dress.Length > 0)
            {
                foreach (RewardIntimacyDressResponseData value in dto.intimacy.dress)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardDressData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.dress_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.voice != null && dto.intimacy.voice.Length > 0)
            {
                foreach (RewardIntimacyVoiceResponseData value in dto.intimacy.voice)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardVoiceData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.voice_id,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.point != null && dto.intimacy.point.Length > 0)
            {
                foreach (RewardIntimacyPointResponseData value in dto.intimacy.point)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // Intimacy point min, max and quantity are rounded down to int like the other
                    // categories' points.
                    rewardInfo.SetRewardPointData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.type,
                        Mathf.FloorToInt(value.min),
                        Mathf.FloorToInt(value.max),
                        Mathf.FloorToInt(value.quantity),
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.ability != null && dto.intimacy.ability.Length > 0)
            {
                foreach (RewardIntimacyAbilityResponseData value in dto.intimacy.ability)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardAbilityData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.effect_type,
                        value.name,
                        value.rarity,
                        value.weapon_type,
                        value.value_type.GetEffectValueType(),
                        value.base_value,
                        value.character_ability_id
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.exchange_material != null && dto.intimacy.exchange_material.Length > 0)
            {
                foreach (RewardIntimacyExchangeMaterialResponseData value in dto.intimacy.exchange_material)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardExchangeMaterialData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.exchange_material_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.card != null && dto.intimacy.card.Length > 0)
            {
                foreach (RewardIntimacyCardResponseData value in dto.intimacy.card)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    rewardInfo.SetRewardCardData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.card_id,
                        value.level,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            if (dto.intimacy.key_item != null && dto.intimacy.key_item.Length > 0)
            {
                foreach (RewardIntimacyKeyItemResponseData value in dto.intimacy.key_item)
                {
                    RewardInfo rewardInfo = new RewardInfo();
                    // This passes the INTIMACY category, as every other entry in this list does.
                    rewardInfo.SetRewardKeyItemData
                        (
                        GameEnum.RewardCategory.INTIMACY,
                        value.key_item_id,
                        value.min,
                        value.max,
                        value.quantity,
                        value.probability
                        );

                    rewardInfoList.Add(rewardInfo);
                }
            }

            // One RewardInfo per element of the intimacy arrays read above.
            return rewardInfoList;
        }

        /// <summary>
        /// 報酬情報リストを取得する.
        /// </summary>
        /// <param name="dto">報酬情報.</param>
        public static List<RewardInfo> GetRewardInfoList(Dalnomex.Api.RewardDto dto)
        {
            // Joins the three per-category lists in the order normal, training, intimacy. This
            // differs from the normal, intimacy, training order used by the checks above, and
            // callers indexing the result depend on it. Each part returns an empty list for its
            // missing category, so a dto with all three null gives an empty list; dto itself must
            // be non-null. Example: normal with one item plus intimacy with one card gives
            // [item(NORMAL), card(INTIMACY)].
            List<RewardInfo> rewardInfoList = new List<RewardInfo>();
            rewardInfoList.AddRange(GetNormalRewardInfoList(dto));
            rewardInfoList.AddRange(GetTrainingRewardInfoList(dto));
            rewardInfoList.AddRange(GetIntimacyRewardInfoList(dto));
            return rewardInfoList;
        }

        /// <summary>
        /// 報酬の数を取得する.
        /// </summary>
        /// <param name="dto">報酬情報.</param>
        /// <returns>報酬の数.</returns>
        public static int GetRewardCount(Dalnomex.Api.RewardDto dto)
        {
            // Counts by building the full RewardInfo list, so one RewardInfo is created per entry
            // just to be counted. Example: normal with two items and one quartz plus intimacy with
            // one card gives 4. Honor entries are not part of the list, so a normal reward with
            // one honor and one item counts 1 here while Divide returns 2 dtos for it.
            List<RewardInfo> rewardInfoList = GetRewardInfoList(dto);
            return rewardInfoList.Count;
        }
    }
}

/*
 * Turns a gacha draw response into result objects the game reads after a draw. UserGachaResultInfo
 * copies identifiers and flags, then wraps each drawn card, each non-card reward, each new dress
 * and each new character in its own list. These lists are always created, so an absent section
 * reads as empty. Card results read through to their response element on access, whereas non-card
 * rewards copy and convert their fields once, falling back to enum defaults when strings are
 * missing. UserGachaResultPointInfo holds remaining tickets and quartz, summing paid and earned
 * quartz on demand.
 */
namespace Network
{
    using System.Collections.Generic;
    using Dalnomex.Api;
    using GameEnum;

    /// <summary>
    /// ガシャイベント情報
    /// </summary>
    public class UserGachaResultInfo
    {
        public string gachaId { get; private set; }
        public List<UserGachaResultCardsInfo> cards { get; private set; }
        public List<UserGachaResultOthersInfo> others { get; private set; }
        public List<NewDressInfo> newDresses { get; private set; }
        public List<string> newCharacters { get; private set; }
        public UserGachaResultPointInfo remainPoint { get; private set; }
        public UserGachaSlotInfo nextGacha { get; private set; }
        public bool isItemFull { get; private set; }
        // ボーナス (2.29対応)
        public RewardDto additionalReward { get; private set; }
        // ボーナス (3.5対応)
        public RewardDto additionalBoxReward { get; private set; }

        public UserGachaResultInfo(GachaDrawResponseDto dto)
        {
            _Initialize(dto);
        }
        
        private void _Initialize(GachaDrawResponseDto dto)
        {
            gachaId = dto.gacha_id;
			// dto.result is dereferenced without a check, so the response must carry a result
			// object even when it has no cards.
			cards = new List<UserGachaResultCardsInfo>();
            // nextGacha is built only when the response names a follow-up gacha with a non-empty
            // id; otherwise it stays null.
            if (dto.next_gacha != null && !string.IsNullOrEmpty(dto.next_gacha.gacha_id))
            {
                nextGacha = new UserGachaSlotInfo(dto.next_gacha);
            }

            // カード情報の解析
            if (dto.result.cards != null)
            {
                foreach (var card in dto.result.cards)
                {
                    cards.Add(new UserGachaResultCardsInfo(card));
                }
            }

            // others follows the same pattern: it is an empty list when the response has no others
            // array.
            others = new List<UserGachaResultOthersInfo>();
            if (dto.result.others != null)
            {
                foreach (var item in dto.result.others)
                {
                    others.Add(new UserGachaResultOthersInfo(item));
                }
            }

            // 新衣装情報取得
            newDresses = new List<NewDressInfo>();
            if (dto.new_dresses != null)
            {
                foreach (var item in dto.new_dresses)
                {
                    // Only the dress id and card story id are kept from each new-dress element.
                    newDresses.Add(new NewDressInfo(item.dress_id, item.card_story_id));
                }
            }

            newCharacters = new List<string>();
            if (dto.new_characters != null)
            {
                foreach (var item in dto.new_characters)
                {
                    // Only the character id of each new character is kept, in response order.
                    newCharacters.Add(item.character_id);
                }
            }

            if (dto.additional_reward != null)
            {
                // additionalReward and additionalBoxReward hold the response's own reward objects
                // and stay null when those fields are absent.
                additionalReward = dto.additional_reward;
            }

            if (dto.additional_box_gacha_reward != null)
            {
                additionalBoxReward = dto.additional_box_gacha_reward;
            }

            // isItemFull mirrors the server's is_upper_limit flag as sent.
            isItemFull = dto.is_upper_limit;
        }
    }

    /// <summary>
    /// Read-through view of one drawn card: each property reads the stored response element when
    /// accessed.
    /// </summary>
    public class UserGachaResultCardsInfo
    {
        private GachaDrawResultCardsResponseData dto { get; set; }

        public UserGachaResultCardsInfo(GachaDrawResultCardsResponseData dto)
        {
            this.dto = dto;
        }

        public string cardId
        {
            get { return dto.card_id; }
        }

        public bool isNewCard
        {
            get { return dto.is_new_card; }
        }

        public bool isBonus
        {
            get { return dto.is_bonus; }
        }
    }

    public class UserGachaResultOthersInfo
    {
        /// <summary>
        /// Copies every field at construction; reward and point types are parsed from strings only
        /// when those strings are present.
        /// </summary>
        public UserGachaResultOthersInfo(GachaDrawResultOthersResponseData dto)
        {
            this.itemId = dto.item_id;
            this.quantity = dto.quantity;
            this.effectType = dto.effect_type;
            // value_type goes through GetEffectValueType to become an AbilityEffectValueType,
            // while effect_type is copied as is.
            this.valueType = GameEnumExtend.GetEffectValueType(dto.value_type);
            this.baseValue = dto.base_value;
            this.rarity = dto.rarity;
            this.weaponType = dto.weapon_type;
            this.abilityName = dto.name;

			// When reward_type is empty, rewardItemType keeps the enum's default value.
			if (!string.IsNullOrEmpty( dto.reward_type))
			{
				this.rewardItemType = GameEnumExtend.Parse<GameEnum.GachaRewardItemType>( dto.reward_type ); 
			}

            // pointType defaults to LUNA and is replaced only by a non-empty point_type string, so
            // a missing point_type yields LUNA.
            pointType = PointType.LUNA;
            if (!string.IsNullOrEmpty(dto.point_type))
            {
                pointType = GameEnumExtend.Parse<PointType>(dto.point_type);
            }
        }

        public GachaRewardItemType rewardItemType { get; private set; }
        public string itemId { get; private set; }
        public int quantity { get; private set; }
        public AbilityEffectType effectType { get; private set; }
        public AbilityRarity rarity { get; private set; }
        public WeaponType weaponType { get; private set; }
        public string abilityName { get; private set; }
        public PointType pointType { get; private set; }
        /// <summary> 効果量（数値） </summary>
        public int baseValue { get; private set; }
        /// <summary> 効果量（分類） </summary>
        public AbilityEffectValueType valueType { get; private set; }
    }
    //新規衣装情報
    public class NewDressInfo
    {
        /// <summary>
        /// Plain holder of the two ids taken from a new-dress element.
        /// </summary>
        public NewDressInfo( string dressId, string cardStoryId )
        {
            this.dressId = dressId;
            this.cardStoryId = cardStoryId;
        }

        public string dressId { get; private set; }
        public string cardStoryId { get; private set; }
    }

    /// <summary>
    /// ステップアップガシャ リソース情報
    /// </summary>
    public class UserGachaResultPointInfo
    {
        /// <summary>
        /// Each section is optional. Without item, itemId stays null and quantity, create and
        /// update stay 0; without quartz, paid and earned stay 0. When item is present, its time
        /// object must be present too.
        /// </summary>
        public UserGachaResultPointInfo(GachaDrawRemainingPointResponseData dto)
        {
            if (dto.item != null)
            {
                itemId = dto.item.item_id;
                quantity = dto.item.quantity;
                create = dto.item.time.create;
                update = dto.item.time.update;
            }
            if (dto.quartz != null)
            {
                paid = dto.quartz.paid;
                earned = dto.quartz.earned;
            }
        }

        /// <summary>
        /// 所持チケットの:ItemId
        /// </summary>
        public string itemId { get; private set; }
        /// <summary>
        /// 所持チケットの数
        /// </summary>
        public int quantity { get; private set; }
        /// <summary>
        /// チケット所持開始日時
        /// </summary>
        public ulong create { get; private set; }
        /// <summary>
        /// 最終更新日時
        /// </summary>
        public ulong update { get; private set; }
        /// <summary>
        /// 所持クォーツ:有償クォーツ
        /// </summary>
        public int paid { get; private set; }
        /// <summary>
        /// 所持クォーツ:無償クォーツ
        /// </summary>
        public int earned { get; private set; }
        /// <summary>
        /// 所持クォーツ:合計
        /// </summary>
        public int quartzCount
        {
            get
            {
                // Computed on each read; for example, 100 paid and 250 earned give 350, and the
                // result is 0 when the response had no quartz section.
                return paid + earned;
            }
        }
    }
}

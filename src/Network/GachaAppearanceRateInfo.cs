/*
 * Converts a gacha appearance-rate response into view-side objects: a per-rarity card table, an
 * optional item list and an optional ability list. GachaAppearanceRateInfo is the entry point. It
 * checks each section of the response and passes only the populated ones to the matching
 * constructor, so an absent section becomes a null property or a missing dictionary key rather
 * than an empty object. Rarity tiers parse their overall probability text into a float, while each
 * card keeps its own probability as the raw string. Item and ability entries are built one per
 * response element, in response order.
 */
namespace Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using GameEnum;
    using Dalnomex.Api;

    /// <summary>
    /// Properties are assigned only during construction, and each has a private setter.
    /// </summary>
    public class GachaAppearanceRateInfo
    {
        public string gachaSeriresId { get; private set; }
        /// <summary>
        /// 排出率カードリスト
        /// Key:RewardType
        /// </summary>
        public Dictionary<GachaRewardType, GachaAppearanceCardRateInfo> cardList { get; private set; }
        public GachaAppearanceItemRateInfo itemList { get; private set; }
        public GachaAppearanceAbilityRateInfo abilityList { get; private set; }

        public GachaAppearanceRateInfo(GachaAppearanceRateResponseDto dto)
        {
            _Initialize(dto);
        }
        
        private void _Initialize(GachaAppearanceRateResponseDto dto)
        {
			// dto.gacha_series and dto.appearance_rate are dereferenced without checks, so both
			// must be present in the response.
			gachaSeriresId = dto.gacha_series.gacha_series_id;

			// itemList stays null unless both the item section and its items array exist, so
			// callers must test for null rather than for an empty list.
			if ( dto.appearance_rate.item != null && dto.appearance_rate.item.items != null)
			{
				itemList = new GachaAppearanceItemRateInfo ( dto.appearance_rate.item );
			}

			// Same rule as for items: abilityList is null when the ability section or its
			// abilities array is missing.
			if ( dto.appearance_rate.ability != null && dto.appearance_rate.ability.abilities != null )
			{
				abilityList = new GachaAppearanceAbilityRateInfo ( dto.appearance_rate.ability );
			}

			// cardList is always created, even when no rarity has cards, so it is never null after
			// construction. A tier is keyed only when its section and cards array are both
			// present; for example, a response with only rarity_2 and rarity_4 yields the keys
			// RARE2 and RARE4.
			cardList = new Dictionary<GachaRewardType, GachaAppearanceCardRateInfo>();
			if ( dto.appearance_rate.rarity_1 != null && dto.appearance_rate.rarity_1.cards != null )
			{
				// Each tier uses a distinct key, so these Add calls cannot collide with one
				// another.
				cardList.Add ( GachaRewardType.RARE1, new GachaAppearanceCardRateInfo ( dto.appearance_rate.rarity_1) );
			}

			if ( dto.appearance_rate.rarity_2 != null && dto.appearance_rate.rarity_2.cards != null )
			{
				cardList.Add ( GachaRewardType.RARE2, new GachaAppearanceCardRateInfo ( dto.appearance_rate.rarity_2) );
			}

			if ( dto.appearance_rate.rarity_3 != null && dto.appearance_rate.rarity_3.cards != null )
			{
				cardList.Add ( GachaRewardType.RARE3, new GachaAppearanceCardRateInfo ( dto.appearance_rate.rarity_3) );
			}

			if ( dto.appearance_rate.rarity_4 != null && dto.appearance_rate.rarity_4.cards != null )
			{
				cardList.Add ( GachaRewardType.RARE4, new GachaAppearanceCardRateInfo ( dto.appearance_rate.rarity_4) );
			}
        }
    }

    /// <summary>
    /// Holds one rarity tier: its total probability plus the cards it can yield. The four
    /// constructors share one body because each rarity section arrives as a separate response type.
    /// </summary>
    public class GachaAppearanceCardRateInfo
    {
        public float probability { get; private set; }
        public List<GachaAppearanceCardInfo> cards { get; private set; }

        public GachaAppearanceCardRateInfo(GachaAppearanceRateAppearanceRateRarity1ResponseData dto)
        {
            // probability keeps its default of 0 when the text is null, empty or unparsable.
            // TryParse with the invariant culture reads "12.5" as 12.5 whatever the device locale,
            // while "12,5" fails under NumberStyles.Float and leaves 0.
            var tmp = 0f;
            if (!string.IsNullOrEmpty(dto.probability) && float.TryParse(dto.probability, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp))
            {
                probability = tmp;
            }

            // The cards null check lets the constructor also accept a tier without cards, which
            // produces an empty list.
            cards = new List<GachaAppearanceCardInfo>();
            if (dto.cards != null)
            {
                foreach (var card in dto.cards)
                {
                    // The card probability is passed through unparsed as a string, unlike the tier
                    // total above.
                    cards.Add(new GachaAppearanceCardInfo(
                        card.card_id,
                        card.probability,
                        card.appearance_type));
                }
            }
        }
        /// <summary>
        /// Same parsing and copying as the rarity_1 overload, for the rarity_2 response type.
        /// </summary>
        public GachaAppearanceCardRateInfo(GachaAppearanceRateAppearanceRateRarity2ResponseData dto)
        {
            var tmp = 0f;
            if (!string.IsNullOrEmpty(dto.probability) && float.TryParse(dto.probability, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp))
            {
                probability = tmp;
            }

            cards = new List<GachaAppearanceCardInfo>();
            if (dto.cards != null)
            {
                foreach (var card in dto.cards)
                {
                    cards.Add(new GachaAppearanceCardInfo(
                        card.card_id,
                        card.probability,
                        card.appearance_type));
                }
            }
        }
        /// <summary>
        /// Same parsing and copying, for the rarity_3 response type.
        /// </summary>
        public GachaAppearanceCardRateInfo(GachaAppearanceRateAppearanceRateRarity3ResponseData dto)
        {
            var tmp = 0f;
            if (!string.IsNullOrEmpty(dto.probability) && float.TryParse(dto.probability, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp))
            {
                probability = tmp;
            }

            cards = new List<GachaAppearanceCardInfo>();
            if (dto.cards != null)
            {
                foreach (var card in dto.cards)
                {
                    cards.Add(new GachaAppearanceCardInfo(
                        card.card_id,
                        card.probability,
                        card.appearance_type));
                }
            }
        }

        /// <summary>
        /// Same parsing and copying, for the rarity_4 response type.
        /// </summary>
        public GachaAppearanceCardRateInfo(GachaAppearanceRateAppearanceRateRarity4ResponseData dto)
        {
            var tmp = 0f;
            if (!string.IsNullOrEmpty(dto.probability) && float.TryParse(dto.probability, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp))
            {
                probability = tmp;
            }

            cards = new List<GachaAppearanceCardInfo>();
            if (dto.cards != null)
            {
                foreach (var card in dto.cards)
                {
                    cards.Add(new GachaAppearanceCardInfo(
                        card.card_id,
                        card.probability,
                        card.appearance_type));
                }
            }
        }
    }

    /// <summary>
    /// Holds one card entry: its id, its probability text exactly as received, and its appearance
    /// type, all fixed at construction.
    /// </summary>
    public class GachaAppearanceCardInfo
    {
        public string cardId { get; private set; }
        public string probability { get; private set; }
        public GachaSeriesAppearanceType rateType { get; private set; }

        public GachaAppearanceCardInfo(
            string cardId,
            string probability,
            GachaSeriesAppearanceType rateType
        )
        {
            this.cardId = cardId;
            this.probability = probability;
            this.rateType = rateType;
        }
    }

    /// <summary>
    /// Item list for the rate table; a null items array leaves the list empty rather than null.
    /// </summary>
    public class GachaAppearanceItemRateInfo
    {
        public List<GachaAppearanceItemInfo> items { get; private set; }

        public GachaAppearanceItemRateInfo(GachaAppearanceRateAppearanceRateItemResponseData dto)
        {
            items = new List<GachaAppearanceItemInfo>();
            if (dto.items != null)
            {
                foreach (var info in dto.items)
                {
                    items.Add(new GachaAppearanceItemInfo(info));
                }
            }
        }
    }

    /// <summary>
    /// Thin view over one item element: every property reads the stored response object on access
    /// instead of copying values at construction.
    /// </summary>
    public class GachaAppearanceItemInfo
    {
        private GachaAppearanceRateAppearanceRateItemItemsResponseData dto { get; set; }

        public GachaAppearanceItemInfo(GachaAppearanceRateAppearanceRateItemItemsResponseData dto)
        {
            this.dto = dto;
        }
        
        public RewardType rewardType
        {
            get
            {
                // An empty or missing item_id marks the entry as points instead of an item; for
                // example, item_id "" gives POINT, while any non-empty id gives ITEM.
                if (string.IsNullOrEmpty(dto.item_id))
                {
                    return RewardType.POINT;
                }

                return RewardType.ITEM;
            }
        }
        
        public PointType pointType
        {
            get
            {
                // Always LUNA, whatever the entry; the response element is not consulted.
                return PointType.LUNA;
            }
        }

        public string itemId
        {
            get { return dto.item_id; }
        }

        public int quantity
        {
            get { return dto.quantity; }
        }
    }

    /// <summary>
    /// Ability list for the rate table, one entry per response element in response order; a null
    /// abilities array yields an empty list.
    /// </summary>
    public class GachaAppearanceAbilityRateInfo
    {
        public List<GachaAppearanceAbilityInfo> abilities { get; private set; }

        public GachaAppearanceAbilityRateInfo(GachaAppearanceRateAppearanceRateAbilityResponseData dto)
        {
            abilities = new List<GachaAppearanceAbilityInfo>();
            if (dto.abilities != null)
            {
                foreach (var info in dto.abilities)
                {
                    abilities.Add(new GachaAppearanceAbilityInfo(info));
                }
            }
        }
    }

    public class GachaAppearanceAbilityInfo
    {
        /// <summary>
        /// Values are copied at construction, with effect_type translated through
        /// GameEnumExtend.Convert into a Parameter.
        /// </summary>
        public GachaAppearanceAbilityInfo(GachaAppearanceRateAppearanceRateAbilityAbilitiesResponseData dto)
        {
            this.effectType = GameEnumExtend.Convert ( dto.effect_type );
            this.rarity = dto.rarity;
            this.name = dto.name;
        }

        public Parameter effectType { get; private set; }
        public AbilityRarity rarity { get; private set; }
        public string name { get; private set; }
    }
}

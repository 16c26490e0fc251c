using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Rates for one lineup: the series header at index 0, then rates grouped by rarity, item and
    /// ability at index 1.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateResponseDto {

        /// <summary>
        /// [ 02 - ガチャラインナップ ]ガチャラインナップの情報
        /// </summary>
        [MessagePackMember(0)]
        public GachaAppearanceRateGachaSeriesResponseData gacha_series;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]ガチャの排出比情報
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateResponseData appearance_rate;


    }

    /// <summary>
    /// Rarities are written in descending order, rarity_4 at index 0 down to rarity_1 at index 3,
    /// so each index is not the rarity number.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ](各レアリティのガチャ排出比)
        /// </summary>
        [MessagePackMember(0)]
        public GachaAppearanceRateAppearanceRateRarity4ResponseData rarity_4;
        /// <summary>
        /// Rarity 3 group at index 1.
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateRarity3ResponseData rarity_3;
        /// <summary>
        /// Rarity 2 group at index 2.
        /// </summary>
        [MessagePackMember(2)]
        public GachaAppearanceRateAppearanceRateRarity2ResponseData rarity_2;
        /// <summary>
        /// Rarity 1 group at index 3.
        /// </summary>
        [MessagePackMember(3)]
        public GachaAppearanceRateAppearanceRateRarity1ResponseData rarity_1;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ](アイテムの排出比情報)
        /// </summary>
        [MessagePackMember(4)]
        public GachaAppearanceRateAppearanceRateItemResponseData item;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ](能力の排出比)
        /// </summary>
        [MessagePackMember(5)]
        public GachaAppearanceRateAppearanceRateAbilityResponseData ability;


    }

    /// <summary>
    /// Ability rates hold only a list of abilities; unlike the rarity groups there is no
    /// probability field at this level.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateAbilityResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - 能力の排出比 ] の能力
        /// </summary>
        [MessagePackMember(0)]
        public GachaAppearanceRateAppearanceRateAbilityAbilitiesResponseData[] abilities;


    }

    /// <summary>
    /// One ability entry; it carries no probability value, only its type, rarity and name.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateAbilityAbilitiesResponseData {

        /// <summary>
        /// [ 03 - 能力の排出比 ]の能力が発動する効果の種類
        /// </summary>
        [MessagePackMember(0)]
        public GameEnum.AbilityEffectType effect_type;
        /// <summary>
        /// [ 03 - 能力の排出比 ]の能力のもつレアリティ
        /// </summary>
        [MessagePackMember(1)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// [ 03 - 能力の排出比 ]の能力の表示名
        /// </summary>
        [MessagePackMember(2)]
        public string name;
        
    }

    /// <summary>
    /// Item rates hold only a list of items, with no probability field at this level.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateItemResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - アイテムの排出比 ] のアイテム
        /// </summary>
        [MessagePackMember(0)]
        public GachaAppearanceRateAppearanceRateItemItemsResponseData[] items;


    }

    /// <summary>
    /// point_type is a plain string naming the currency the item is stored as.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateItemItemsResponseData {

        /// <summary>
        /// [ 03 - アイテムの排出比 ]のアイテムが紐づくアイテムID
        /// </summary>
        [MessagePackMember(0)]
        public string item_id;
        /// <summary>
        /// [ 03 - アイテムの排出比 ]のアイテム数
        /// </summary>
        [MessagePackMember(1)]
        public int quantity;
        /// <summary>
        /// [ 03 - アイテムの排出比 ]のアイテムを獲得した際に保存される通貨の種類
        /// </summary>
        [MessagePackMember(2)]
        public string point_type;
        
    }

    /// <summary>
    /// probability is sent as a string, not a number, so any arithmetic on it needs parsing first.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity1ResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - レアリティ1星の排出比 ] レアリティ1の確率
        /// </summary>
        [MessagePackMember(0)]
        public string probability;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - 各レアリティのガチャ排出比 ] のカードのリスト
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateRarity1CardsResponseData[] cards;


    }

    /// <summary>
    /// Per-card probability is also a string; appearance_type records whether the card's rate is
    /// permanent, raised or lowered.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity1CardsResponseData {

        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードのカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率
        /// </summary>
        [MessagePackMember(1)]
        public string probability;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率のタイプ
        /// == POSSIBLE_VALUES ==
        /// (* 出現確率のタイプ
        ///    * 1. permanent
        ///    * 2. appearanceIncrease
        ///    * 3. appearanceDecrease)
        /// </summary>
        [MessagePackMember(2)]
        public GameEnum.GachaSeriesAppearanceType appearance_type;
        
    }

    /// <summary>
    /// Rarity 2 total probability as a string, with its card list.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity2ResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - レアリティ2星の排出比 ] レアリティ2の確率
        /// </summary>
        [MessagePackMember(0)]
        public string probability;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - 各レアリティのガチャ排出比 ] のカードのリスト
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateRarity2CardsResponseData[] cards;


    }

    /// <summary>
    /// Same card layout as the other rarities.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity2CardsResponseData {

        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードのカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率
        /// </summary>
        [MessagePackMember(1)]
        public string probability;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率のタイプ
        /// == POSSIBLE_VALUES ==
        /// (* 出現確率のタイプ
        ///    * 1. permanent
        ///    * 2. appearanceIncrease
        ///    * 3. appearanceDecrease)
        /// </summary>
        [MessagePackMember(2)]
        public GameEnum.GachaSeriesAppearanceType appearance_type;
        
    }

    /// <summary>
    /// Rarity 3 total probability as a string, with its card list.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity3ResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - レアリティ3星の排出比 ] レアリティ3の確率
        /// </summary>
        [MessagePackMember(0)]
        public string probability;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - 各レアリティのガチャ排出比 ] のカードのリスト
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateRarity3CardsResponseData[] cards;


    }

    /// <summary>
    /// Same card layout as the other rarities.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity3CardsResponseData {

        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードのカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率
        /// </summary>
        [MessagePackMember(1)]
        public string probability;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率のタイプ
        /// == POSSIBLE_VALUES ==
        /// (* 出現確率のタイプ
        ///    * 1. permanent
        ///    * 2. appearanceIncrease
        ///    * 3. appearanceDecrease)
        /// </summary>
        [MessagePackMember(2)]
        public GameEnum.GachaSeriesAppearanceType appearance_type;
        
    }

    /// <summary>
    /// Rarity 4 total probability as a string, with its card list.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity4ResponseData {

        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - レアリティ4星の排出比 ] レアリティ4の確率
        /// </summary>
        [MessagePackMember(0)]
        public string probability;
        /// <summary>
        /// [ 02 - ガチャの排出比一覧 ]の [ 03 - 各レアリティのガチャ排出比 ] のカードのリスト
        /// </summary>
        [MessagePackMember(1)]
        public GachaAppearanceRateAppearanceRateRarity4CardsResponseData[] cards;


    }

    /// <summary>
    /// Same card layout as the other rarities.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateAppearanceRateRarity4CardsResponseData {

        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードのカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// [ 03 - 各レアリティのガチャ排出比 ]のカードの出現確率
        /// </summary>
        [MessagePackMember(1)]
        public string probability;
        /// <summary>
        /// カードの出現確率のタイプ
        /// == POSSIBLE_VALUES ==
        /// (* 出現確率のタイプ
        ///    * 1. permanent
        ///    * 2. appearanceIncrease
        ///    * 3. appearanceDecrease)
        /// </summary>
        [MessagePackMember(2)]
        public GameEnum.GachaSeriesAppearanceType appearance_type;
        
    }

    /// <summary>
    /// Header of the lineup, with a flag for whether a fixed reward exists.
    /// </summary>
    [Serializable]
    public class GachaAppearanceRateGachaSeriesResponseData {

        /// <summary>
        /// ガチャラインナップのID
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_series_id;
        /// <summary>
        /// 確定報酬があるかどうか
        /// </summary>
        [MessagePackMember(1)]
        public bool is_fixed_reward;
        
    }
}

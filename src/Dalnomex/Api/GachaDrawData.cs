using System;
using MsgPack.Serialization;


namespace Dalnomex.Api
{
    /// <summary>
    /// Draw result. remaining_point gives balances after consumption, so they replace what the
    /// client holds rather than being subtracted from it.
    /// </summary>
    [Serializable]
    public class GachaDrawResponseDto {

        /// <summary>
        /// [ 02 - ガチャの結果 ]ガチャのid
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_id;
        /// <summary>
        /// [ 02 - ガチャの結果 ]抽選結果
        /// </summary>
        [MessagePackMember(1)]
        public GachaDrawResultResponseData result;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 抽選結果 ]で出現した新規のドレスの情報
        /// </summary>
        [MessagePackMember(2)]
        public GachaDrawNewDressesResponseData[] new_dresses;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 抽選結果 ]で出現した新規のキャラクターの情報
        /// </summary>
        [MessagePackMember(3)]
        public GachaDrawNewCharactersResponseData[] new_characters;
        /// <summary>
        /// [ 02 - ガチャの結果 ]ガチャに設定されている通貨、アイテムに対する消費後の所持数
        /// </summary>
        [MessagePackMember(4)]
        public GachaDrawRemainingPointResponseData remaining_point;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 同一ガチャライナップ内の次のガチャID ]
        /// </summary>
        [MessagePackMember(5)]
        public GachaDrawNextGachaResponseData next_gacha;
        /// <summary>
        /// [ 02 - ガチャの結果 ]上限到達フラグ
        /// </summary>
        [MessagePackMember(6)]
        public bool is_upper_limit;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 追加報酬 ]
        /// </summary>
        [MessagePackMember(7)]
        public RewardDto additional_reward;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ボックスガチャの追加報酬 ]
        /// </summary>
        [MessagePackMember(8)]
        public RewardDto additional_box_gacha_reward;


    }

    /// <summary>
    /// Next gacha in the same lineup. draw_count is pulls per draw, and draw_remain_count is how
    /// many are left; err_code decides whether it can be drawn.
    /// </summary>
    [Serializable]
    public class GachaDrawNextGachaResponseData {

        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]のガチャのid
        /// </summary>
        [MessagePackMember(0)]
        public string gacha_id;
        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]が所属しているガチャラインナップのID
        /// </summary>
        [MessagePackMember(1)]
        public string gacha_series_id;
        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]一度に回せるガチャの回数
        /// </summary>
        [MessagePackMember(2)]
        public int draw_count;
        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]回せるガチャの残り回数
        /// </summary>
        [MessagePackMember(3)]
        public int draw_remain_count;
        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]ガチャが回せるかどうか判定するためのエラーコード
        /// </summary>
        [MessagePackMember(4)]
        public GameEnum.GachaErrCode err_code;
        /// <summary>
        /// [ 03 - 同一ガチャライナップ内の次のガチャID ]ガチャの消費アイテム
        /// </summary>
        [MessagePackMember(5)]
        public ConsumptionDto consumptions;


    }

    /// <summary>
    /// Balances after the draw: quartz is split into paid and earned, and item is reported
    /// separately.
    /// </summary>
    [Serializable]
    public class GachaDrawRemainingPointResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ]クォーツの情報
        /// </summary>
        [MessagePackMember(0)]
        public GachaDrawRemainingPointQuartzResponseData quartz;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ]の [ 04 - アイテムの情報 ]
        /// </summary>
        [MessagePackMember(1)]
        public GachaDrawRemainingPointItemResponseData item;


    }

    /// <summary>
    /// Remaining count of the consumed item, with its timestamps.
    /// </summary>
    [Serializable]
    public class GachaDrawRemainingPointItemResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - アイテムの情報 ]のアイテムのID
        /// </summary>
        [MessagePackMember(0)]
        public string item_id;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - アイテムの情報 ]の所持数
        /// </summary>
        [MessagePackMember(1)]
        public int quantity;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - アイテムの情報 ]の時間
        /// </summary>
        [MessagePackMember(2)]
        public GachaDrawRemainingPointItemTimeResponseData time;


    }

    /// <summary>
    /// create and update are ulong timestamps.
    /// </summary>
    [Serializable]
    public class GachaDrawRemainingPointItemTimeResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - アイテムの情報 ][ 05 - 時間 ]作成時間
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - アイテムの情報 ][ 05 - 時間 ]更新時間
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
        
    }

    /// <summary>
    /// paid and earned are separate counts. Together they give the total, e.g. paid 50 and earned
    /// 30 is 80.
    /// </summary>
    [Serializable]
    public class GachaDrawRemainingPointQuartzResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - クォーツの情報 ]有償のクォーツの所持数
        /// </summary>
        [MessagePackMember(0)]
        public int paid;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - ガチャに設定されている通貨、アイテムに対する消費後の所持数 ][ 04 - クォーツの情報 ]無償のクォーツの所持数
        /// </summary>
        [MessagePackMember(1)]
        public int earned;
        
    }

    /// <summary>
    /// Characters obtained for the first time in this draw.
    /// </summary>
    [Serializable]
    public class GachaDrawNewCharactersResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 抽選結果 ]で出現した新規のキャラクターのID
        /// </summary>
        [MessagePackMember(0)]
        public string character_id;
        
    }

    /// <summary>
    /// New dress with the episode it unlocks.
    /// </summary>
    [Serializable]
    public class GachaDrawNewDressesResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 抽選結果 ]で出現した新規のドレスのID
        /// </summary>
        [MessagePackMember(0)]
        public string dress_id;
        /// <summary>
        /// [ 02 - ガチャの結果 ][ 03 - 抽選結果 ]で出現した新規のドレスに対応するエピソードのID
        /// </summary>
        [MessagePackMember(1)]
        public string card_story_id;
        
    }

    /// <summary>
    /// Cards and non-card rewards come back in two separate arrays.
    /// </summary>
    [Serializable]
    public class GachaDrawResultResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ] のカード
        /// </summary>
        [MessagePackMember(0)]
        public GachaDrawResultCardsResponseData[] cards;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ] のカード以外
        /// </summary>
        [MessagePackMember(1)]
        public GachaDrawResultOthersResponseData[] others;


    }

    /// <summary>
    /// Non-card reward. It covers both items and abilities in one shape, so the fields that apply
    /// depend on reward_type.
    /// </summary>
    [Serializable]
    public class GachaDrawResultOthersResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の報酬タイプ
        /// </summary>
        [MessagePackMember(0)]
        public string reward_type;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]のアイテムID
        /// </summary>
        [MessagePackMember(1)]
        public string item_id;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の個数
        /// </summary>
        [MessagePackMember(2)]
        public int quantity;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力の効果発動タイプ
        /// </summary>
        [MessagePackMember(3)]
        public GameEnum.AbilityEffectType effect_type;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力のレアリティ
        /// </summary>
        [MessagePackMember(4)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力の武器の種類
        /// </summary>
        [MessagePackMember(5)]
        public GameEnum.WeaponType weapon_type;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力の名前
        /// </summary>
        [MessagePackMember(6)]
        public string name;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の通貨タイプ
        /// </summary>
        [MessagePackMember(7)]
        public string point_type;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力の基本数値
        /// </summary>
        [MessagePackMember(8)]
        public int base_value;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード以外 ]の能力の値のタイプ
        /// </summary>
        [MessagePackMember(9)]
        public GameEnum.AbilityValueType value_type;
        
    }

    /// <summary>
    /// is_new_card is true only on a card's first appearance; is_bonus marks cards won as a bonus.
    /// </summary>
    [Serializable]
    public class GachaDrawResultCardsResponseData {

        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード ]のカードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード ]初出現の場合はtrue、以前にも排出済みの場合はfalse
        /// </summary>
        [MessagePackMember(1)]
        public bool is_new_card;
        /// <summary>
        /// [ 02 - ガチャの結果 ]の [ 03 - 抽選結果 ]の [ 04 - 抽選結果のカード ]は、ボーナスで獲得したカードかどうか
        /// </summary>
        [MessagePackMember(2)]
        public bool is_bonus;
        
    }
}

using MsgPack.Serialization;

namespace Dalnomex.Api
{
    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}enhance/by_card
    // CardEnhanceByCardResponseDto - /api/v2/cards/{user_card_id}enhance/by_card
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}enhance/by_card Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardResponseDto
    {
        /// <summary>
        /// 成功種別
        /// </summary>
        [MessagePackMember(0)]
        public GameEnum.CardSuccessType success_type;
        /// <summary>
        /// 素材となるカード情報が格納される
        /// </summary>
        [MessagePackMember(1)]
        public CardEnhanceByCardBeforeResponseData before;
        /// <summary>
        /// レベルアップしたカードの情報が格納される
        /// </summary>
        [MessagePackMember(2)]
        public CardEnhanceByCardAfterResponseData after;
    }

    /// <summary>
    /// After Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardAfterResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardEnhanceByCardAfterSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 follows skill_levels at 6 and must stay the same as the server's layout. time
        /// holds UNIX create and update stamps as ulong. A value of 0 is simply what arrives when
        /// the stamp is absent or zero, since the field has no null state.
        /// </summary>
        [MessagePackMember(7)]
        public CardEnhanceByCardAfterTimeResponseData time;
    }

    /// <summary>
    /// After Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardAfterTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// After Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardAfterSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    /// <summary>
    /// Before Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardBeforeResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardEnhanceByCardBeforeSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Same slot and shape as the after record's time field. The before and after records are
        /// distinct classes with identical layouts, so a layout change must be applied to both.
        /// </summary>
        [MessagePackMember(7)]
        public CardEnhanceByCardBeforeTimeResponseData time;
    }

    /// <summary>
    /// Before Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardBeforeTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// Before Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByCardBeforeSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}enhance/by_item
    // CardEnhanceByItemResponseDto - /api/v2/cards/{user_card_id}enhance/by_item
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}enhance/by_item Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemResponseDto
    {
        /// <summary>
        /// 強化成功種別
        /// </summary>
        [MessagePackMember(0)]
        public GameEnum.CardSuccessType success_type;
        /// <summary>
        /// 強化前のカード情報
        /// </summary>
        [MessagePackMember(1)]
        public CardEnhanceByItemBeforeResponseData before;
        /// <summary>
        /// 強化後のカード情報
        /// </summary>
        [MessagePackMember(2)]
        public CardEnhanceByItemAfterResponseData after;
        /// <summary>
        /// 消費情報
        /// </summary>
        [MessagePackMember(3)]
        public ConsumptionDto consumptions;
    }

    /// <summary>
    /// After Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemAfterResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardEnhanceByItemAfterSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the item-enhance after record. It must match the slot the server writes time
        /// into, like the other card records.
        /// </summary>
        [MessagePackMember(7)]
        public CardEnhanceByItemAfterTimeResponseData time;
    }

    /// <summary>
    /// After Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemAfterTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// After Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemAfterSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    /// <summary>
    /// Before Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemBeforeResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardEnhanceByItemBeforeSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the item-enhance before record. It is kept in step with its after
        /// counterpart.
        /// </summary>
        [MessagePackMember(7)]
        public CardEnhanceByItemBeforeTimeResponseData time;
    }

    /// <summary>
    /// Before Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemBeforeTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// Before Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardEnhanceByItemBeforeSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // GET:endpoint= /api/v2/card/{user_card_id}
    // CardGetResponseDto - /api/v2/card/{user_card_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/card/{user_card_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CardGetResponseDto
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// カードID
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// レベル
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// 経験値
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数(0:はじめ、1:はじめ限界、2:一回目限界、3:二回目限界)
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 強化素材指定ロック(true:ロック中、false:非ロック)
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報
        /// </summary>
        [MessagePackMember(6)]
        public CardGetSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 of the single-card GET record. The stamps are ulong UNIX seconds per the nested
        /// record's comments.
        /// </summary>
        [MessagePackMember(7)]
        public CardGetTimeResponseData time;
    }

    /// <summary>
    /// time (response situation)
    /// </summary>
    [System.Serializable]
    public class CardGetTimeResponseData
    {
        /// <summary>
        /// 作成日時(UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時(UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// skill_levels (response situation)
    /// </summary>
    [System.Serializable]
    public class CardGetSkillLevelsResponseData
    {
        /// <summary>
        /// スキルID = 1
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// スキルID = 2
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// スキルID = 3
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}/limitbreak
    // CardLimitbreakResponseDto - /api/v2/cards/{user_card_id}/limitbreak
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}/limitbreak Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakResponseDto
    {
        /// <summary>
        /// 変更前のカード情報
        /// </summary>
        [MessagePackMember(0)]
        public CardLimitbreakBeforeResponseData before;
        /// <summary>
        /// 変更後のカード情報
        /// </summary>
        [MessagePackMember(1)]
        public CardLimitbreakAfterResponseData after;
        /// <summary>
        /// 消費情報
        /// </summary>
        [MessagePackMember(2)]
        public ConsumptionDto consumptions;
    }

    /// <summary>
    /// After Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakAfterResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardLimitbreakAfterSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the limit-break after record, mirroring the other card layouts.
        /// </summary>
        [MessagePackMember(7)]
        public CardLimitbreakAfterTimeResponseData time;
    }

    /// <summary>
    /// After Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakAfterTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// After Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakAfterSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    /// <summary>
    /// Before Data (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakBeforeResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public CardLimitbreakBeforeSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the limit-break before record. The before and after records must change
        /// together.
        /// </summary>
        [MessagePackMember(7)]
        public CardLimitbreakBeforeTimeResponseData time;
    }

    /// <summary>
    /// Before Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakBeforeTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// Before Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class CardLimitbreakBeforeSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}/sell
    // CardSellResponseDto - /api/v2/cards/{user_card_id}/sell
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}/sell Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CardSellResponseDto
    {
        /// <summary>
        /// 報酬情報
        /// </summary>
        [MessagePackMember(0)]
        public RewardDto rewards;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/character/wearDress/{user_character_id}
    // CharacterMarkResponseDto - /api/v2/character/wearDress/{user_character_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/character/wearDress/{user_character_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CharacterMarkResponseDto
    {
        /// <summary>
        /// 成功フラグ(true=成功、false=失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/character/setDress/{user_character_id}
    // CharacterSetDressResponseDto - /api/v2/character/setDress/{user_character_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/character/setDress/{user_character_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class CharacterSetDressResponseDto
    {
        /// <summary>
        /// 成功フラグ(true=成功、false=失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/stamina_shop/charge/andapp/register
    // ChargeAndappRegisterResponseDto - /api/v2/stamina_shop/charge/andapp/register
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/stamina_shop/charge/andapp/register Response 200 Body
    /// </summary>
    [System.Serializable]
    public class ChargeAndappRegisterResponseDto
    {
        /// <summary>
        /// トランザクションID
        /// </summary>
        [MessagePackMember(0)]
        public string tid;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/stamina_shop/charge/android/register
    // ChargeAndroidRegisterResponseDto - /api/v2/stamina_shop/charge/android/register
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/stamina_shop/charge/android/register Response 200 Body
    /// </summary>
    [System.Serializable]
    public class ChargeAndroidRegisterResponseDto
    {
        /// <summary>
        /// トランザクションID
        /// </summary>
        [MessagePackMember(0)]
        public string tid;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/stamina_shop/purchase/check
    // ChargeCheckResponseDto - /api/v2/stamina_shop/purchase/check
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/stamina_shop/purchase/check Response 200 Body
    /// </summary>
    [System.Serializable]
    public class ChargeCheckResponseDto
    {
        /// <summary>
        /// 成功フラグ
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
        /// <summary>
        /// 今月購入したか
        /// </summary>
        [MessagePackMember(1)]
        public bool is_monthly_alert;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/stamina_shop/purchase/purchase
    // ChargePurchaseResponseDto - /api/v2/stamina_shop/purchase/purchase
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/stamina_shop/purchase/purchase Response 200 Body
    /// </summary>
    [System.Serializable]
    public class ChargePurchaseResponseDto
    {
        /// <summary>
        /// 定期購読販売のレスポンス
        /// 成功フラグ true:成功 false:失敗
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/stamina_shop/purchase/register_bonus
    // ChargeRegisterBonusResponseDto - /api/v2/stamina_shop/purchase/register_bonus
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/stamina_shop/purchase/register_bonus Response 200 Body
    /// </summary>
    [System.Serializable]
    public class ChargeRegisterBonusResponseDto
    {
        /// <summary>
        /// 定期購読のボーナスを受け取ったのかのレスポンス
        /// 成功フラグ true:成功 false:失敗
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/decks/selected
    // DeckSelectResponseDto - /api/v2/decks/selected
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/decks/selected Response 200 Body
    /// </summary>
    [System.Serializable]
    public class DeckSelectResponseDto
    {
        /// <summary>
        /// 成功フラグ (true:成功、false:失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // PUT:endpoint= /api/v2/decks
    // DeckSetResponseDto - /api/v2/decks
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/decks Response 200 Body
    /// </summary>
    [System.Serializable]
    public class DeckSetResponseDto
    {
        /// <summary>
        /// 成功フラグ (true:成功、false:失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/dress/wearDress/{user_dress_id}
    // DressMarkResponseDto - /api/v2/dress/wearDress/{user_dress_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/dress/wearDress/{user_dress_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class DressMarkResponseDto
    {
        /// <summary>
        /// 成功フラグ(true=成功、false=失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}/enhance/by_evolution
    // EcEvolutionResponseDto - /api/v2/cards/{user_card_id}/enhance/by_evolution
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}/enhance/by_evolution Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcEvolutionResponseDto
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public EcEvolutionSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 follows skill_levels at 6. The member indices, not the field order in the
        /// source, fix each value's slot in the packed record, so 7 must stay 7 to match what the
        /// server sends. As in the other card records, time holds the create and update stamps for
        /// this card instance after evolution. Unlike the before/after records, this response
        /// carries the evolved card's state flat at the top level, so a reader expecting before and
        /// after objects will not find them here.
        /// </summary>
        [MessagePackMember(7)]
        public EcEvolutionTimeResponseData time;
        /// <summary>
        /// This response is the only card record that puts consumptions at index 8, after the
        /// card's own fields. The enhance-by-item and limit-break responses keep it at the end of a
        /// before/after wrapper, at index 3 and 2. Code shared between endpoints must not assume
        /// one fixed slot for ConsumptionDto. If the server sends nil here, the field is left null.
        /// </summary>
        [MessagePackMember(8)]
        public ConsumptionDto consumptions;
        /// <summary>
        /// new_dresses and new_characters sit at 9 and 10 after the consumption data. Each dress
        /// entry pairs a dress_id with a card_story_id. Both arrays use the same two element shapes
        /// as EcUnlockResponseDto, but they are separate classes. A change to one shape is not
        /// picked up by the other and has to be made twice. An empty array and a null array (nil on
        /// the wire) are distinct results, so callers iterating these should handle both.
        /// </summary>
        [MessagePackMember(9)]
        public EcEvolutionNewDressesResponseData[] new_dresses;
        /// <summary>
        /// Last index of this record. A new field added by the server has to take 11 or above.
        /// Renumbering existing members shifts every later value into the wrong field without any
        /// type error wherever the types happen to line up.
        /// </summary>
        [MessagePackMember(10)]
        public EcEvolutionNewCharactersResponseData[] new_characters;
    }

    /// <summary>
    /// new_dresses (response situation)
    /// </summary>
    [System.Serializable]
    public class EcEvolutionNewDressesResponseData
    {
        /// <summary>
        /// 衣装ID
        /// </summary>
        [MessagePackMember(0)]
        public string dress_id;
        /// <summary>
        /// カードストーリーID
        /// </summary>
        [MessagePackMember(1)]
        public string card_story_id;
    }

    /// <summary>
    /// new_characters (response situation)
    /// </summary>
    [System.Serializable]
    public class EcEvolutionNewCharactersResponseData
    {
        /// <summary>
        /// キャラクターID
        /// </summary>
        [MessagePackMember(0)]
        public string character_id;
    }

    /// <summary>
    /// time (response situation)
    /// </summary>
    [System.Serializable]
    public class EcEvolutionTimeResponseData
    {
        /// <summary>
        /// 作成日時(UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時(UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// skill_levels (response situation)
    /// </summary>
    [System.Serializable]
    public class EcEvolutionSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/cards/{user_card_id}/enhance/by_limitbreak
    // EcLimitbreakResponseDto - /api/v2/cards/{user_card_id}/enhance/by_limitbreak
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/cards/{user_card_id}/enhance/by_limitbreak Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakResponseDto
    {
        /// <summary>
        /// 強化前のカード情報
        /// </summary>
        [MessagePackMember(0)]
        public EcLimitbreakBeforeResponseData before;
        /// <summary>
        /// 強化後のカード情報
        /// </summary>
        [MessagePackMember(1)]
        public EcLimitbreakAfterResponseData after;
        /// <summary>
        /// 消費情報
        /// </summary>
        [MessagePackMember(2)]
        public ConsumptionDto consumptions;
    }

    /// <summary>
    /// After Data (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakAfterResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public EcLimitbreakAfterSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the by_limitbreak after record. It has the same layout as the other card
        /// records even though the classes are separate.
        /// </summary>
        [MessagePackMember(7)]
        public EcLimitbreakAfterTimeResponseData time;
    }

    /// <summary>
    /// After Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakAfterTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// After Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakAfterSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    /// <summary>
    /// Before Data (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakBeforeResponseData
    {
        /// <summary>
        /// カードインスタンスを識別するUUID
        /// </summary>
        [MessagePackMember(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [MessagePackMember(1)]
        public string card_id;
        /// <summary>
        /// level
        /// </summary>
        [MessagePackMember(2)]
        public int level;
        /// <summary>
        /// exp
        /// </summary>
        [MessagePackMember(3)]
        public int exp;
        /// <summary>
        /// 限界突破回数
        /// </summary>
        [MessagePackMember(4)]
        public int phase;
        /// <summary>
        /// 素材指定ロック
        /// </summary>
        [MessagePackMember(5)]
        public bool locked;
        /// <summary>
        /// スキルレベル情報群
        /// </summary>
        [MessagePackMember(6)]
        public EcLimitbreakBeforeSkillLevelsResponseData skill_levels;
        /// <summary>
        /// Index 7 in the by_limitbreak before record. It is kept aligned with the after record
        /// above.
        /// </summary>
        [MessagePackMember(7)]
        public EcLimitbreakBeforeTimeResponseData time;
    }

    /// <summary>
    /// Before Data for "time" (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakBeforeTimeResponseData
    {
        /// <summary>
        /// 作成日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(0)]
        public ulong create;
        /// <summary>
        /// 更新日時 (UNIXタイムスタンプ)
        /// </summary>
        [MessagePackMember(1)]
        public ulong update;
    }

    /// <summary>
    /// Before Data for "skill_levels" (response situation)
    /// </summary>
    [System.Serializable]
    public class EcLimitbreakBeforeSkillLevelsResponseData
    {
        /// <summary>
        /// skill_id=1のスキルレベル
        /// </summary>
        [MessagePackMember(0)]
        public int skill1;
        /// <summary>
        /// skill_id=2のスキルレベル
        /// </summary>
        [MessagePackMember(1)]
        public int skill2;
        /// <summary>
        /// skill_id=3のスキルレベル
        /// </summary>
        [MessagePackMember(2)]
        public int skill3;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/ec/mission/{ec_mission_id}
    // EcMissionClearResponseDto - /api/v2/ec/mission/{ec_mission_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/ec/mission/{ec_mission_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcMissionClearResponseDto
    {
        /// <summary>
        /// 成功フラグ (true:成功、false:失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
    }

    //-----------------------------------------------------
    // GET:endpoint= /api/v2/ec/progress
    // EcProgressResponseDto - /api/v2/ec/progress
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/ec/progress Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcProgressResponseDto
    {
        /// <summary>
        /// EC情報
        /// </summary>
        [MessagePackMember(0)]
        public EcProgressEcsResponseData[] ecs;
    }

    /// <summary>
    /// ecs (response situation)
    /// </summary>
    [System.Serializable]
    public class EcProgressEcsResponseData
    {
        /// <summary>
        /// エピソードコンテンツID
        /// </summary>
        [MessagePackMember(0)]
        public string ec_id;
        /// <summary>
        /// アンロックフラグ(true=開放、false=未開放)
        /// </summary>
        [MessagePackMember(1)]
        public bool unlock;
        /// <summary>
        /// EC進度ステージ情報
        /// </summary>
        [MessagePackMember(2)]
        public EcProgressEcsStagesResponseData[] stages;
    }

    /// <summary>
    /// stages (response situation)
    /// </summary>
    [System.Serializable]
    public class EcProgressEcsStagesResponseData
    {
        /// <summary>
        /// ステージID
        /// </summary>
        [MessagePackMember(0)]
        public string ec_stage_id;
        /// <summary>
        /// クリア状態(true=クリア済み、false=未クリア)
        /// </summary>
        [MessagePackMember(1)]
        public bool cleared;
        /// <summary>
        /// アンロックフラグ(true=開放、false=未開放)
        /// </summary>
        [MessagePackMember(2)]
        public bool unlock;
        /// <summary>
        /// progress is an int at index 3, between the unlock flag and the mission list. Its range
        /// and unit are not fixed by this code. Callers should not assume a percentage or a cap.
        /// Moving it would push missions off index 4 and break decoding of the nested array.
        /// </summary>
        [MessagePackMember(3)]
        public int progress;
        /// <summary>
        /// ミッション進度情報
        /// </summary>
        [MessagePackMember(4)]
        public EcProgressEcsStagesMissionsResponseData[] missions;
    }

    /// <summary>
    /// missions (response situation)
    /// </summary>
    [System.Serializable]
    public class EcProgressEcsStagesMissionsResponseData
    {
        /// <summary>
        /// ミッションID
        /// </summary>
        [MessagePackMember(0)]
        public string ec_mission_id;
        /// <summary>
        /// クリアフラグ(true=クリア済み、false=未クリア)
        /// </summary>
        [MessagePackMember(1)]
        public bool cleared;
        /// <summary>
        /// アンロックフラグ(true=開放、false=未開放)
        /// </summary>
        [MessagePackMember(2)]
        public bool unlock;
        /// <summary>
        /// Same name, type and index as the stage-level progress, but this one belongs to a single
        /// mission. Both classes must keep progress at index 3 to stay aligned with their payloads.
        /// </summary>
        [MessagePackMember(3)]
        public int progress;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/ec/open
    // EcTopResponseDto - /api/v2/ec/open
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/ec/open Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcTopResponseDto
    {
        /// <summary>
        /// デフォルトで開くEPのEC ID
        /// </summary>
        [MessagePackMember(0)]
        public string default_ec_id;
        /// <summary>
        /// getProgressEcsResponseの内容を踏襲し、進行度を詳細に追加した情報が返される
        /// </summary>
        [MessagePackMember(1)]
        public EcTopDetailsResponseData[] details;
    }

    /// <summary>
    /// details (response situation)
    /// </summary>
    [System.Serializable]
    public class EcTopDetailsResponseData
    {
        /// <summary>
        /// エピソードコンテンツID
        /// </summary>
        [MessagePackMember(0)]
        public string ec_id;
        /// <summary>
        /// アンロックフラグ(true=開放、false=未開放)
        /// </summary>
        [MessagePackMember(1)]
        public bool unlock;
        /// <summary>
        /// evolution sits at index 2 in the detail record, so stages is at 3 here. In
        /// EcProgressEcsResponseData, stages is at 2. The two records look alike but are not
        /// interchangeable on the wire. evolution only carries a card_id and may be null when the
        /// server sends nil for an entry.
        /// </summary>
        [MessagePackMember(2)]
        public EcTopDetailsEvolutionResponseData evolution;
        /// <summary>
        /// EC進度ステージ情報
        /// </summary>
        [MessagePackMember(3)]
        public EcTopDetailsStagesResponseData[] stages;
    }

    /// <summary>
    /// stages (response situation)
    /// </summary>
    [System.Serializable]
    public class EcTopDetailsStagesResponseData
    {
        /// <summary>
        /// ステージID
        /// </summary>
        [MessagePackMember(0)]
        public string ec_stage_id;
        /// <summary>
        /// クリア状態(true=クリア済み、false=未クリア)
        /// </summary>
        [MessagePackMember(1)]
        public bool cleared;
    }

    /// <summary>
    /// evolution (response situation)
    /// </summary>
    [System.Serializable]
    public class EcTopDetailsEvolutionResponseData
    {
        /// <summary>
        /// カードID
        /// </summary>
        [MessagePackMember(0)]
        public string card_id;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/ec/unlock/{ec_stage_id}
    // EcUnlockResponseDto - /api/v2/ec/unlock/{ec_stage_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/ec/unlock/{ec_stage_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EcUnlockResponseDto
    {
        /// <summary>
        /// 成功フラグ (true:成功、false:失敗)
        /// </summary>
        [MessagePackMember(0)]
        public bool success;
        /// <summary>
        /// 新たに取得した衣装情報
        /// </summary>
        [MessagePackMember(1)]
        public EcUnlockNewDressesResponseData[] new_dresses;
        /// <summary>
        /// 新たに取得したキャラクター情報
        /// </summary>
        [MessagePackMember(2)]
        public EcUnlockNewCharactersResponseData[] new_characters;
    }

    /// <summary>
    /// new_dresses (response situation)
    /// </summary>
    [System.Serializable]
    public class EcUnlockNewDressesResponseData
    {
        /// <summary>
        /// 衣装ID
        /// </summary>
        [MessagePackMember(0)]
        public string dress_id;
        /// <summary>
        /// カードストーリーID
        /// </summary>
        [MessagePackMember(1)]
        public string card_story_id;
    }

    /// <summary>
    /// new_characters (response situation)
    /// </summary>
    [System.Serializable]
    public class EcUnlockNewCharactersResponseData
    {
        /// <summary>
        /// キャラクターID
        /// </summary>
        [MessagePackMember(0)]
        public string character_id;
    }

    //-----------------------------------------------------
    // POST:endpoint= /api/v2/events/check_first_access
    // EventCheckFirstAccessResponseDto - /api/v2/events/check_first_access
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/events/check_first_access Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EventCheckFirstAccessResponseDto
    {
        /// <summary>
        /// 最初のアクセスであるか確認するレスポンス
        /// </summary>
        [MessagePackMember(0)]
        public bool is_first_access;
    }

    //-----------------------------------------------------
    // GET:endpoint= /api/v2/events/{event_id}
    // EventGetResponseDto - /api/v2/events/{event_id}
    //-----------------------------------------------------

    /// <summary>
    /// /api/v2/events/{event_id} Response 200 Body
    /// </summary>
    [System.Serializable]
    public class EventGetResponseDto
    {
        /// <summary>
        /// イベントID
        /// </summary>
        [MessagePackMember(0)]
        public string event_id;
        /// <summary>
        /// イベント種別
        /// </summary>
        [MessagePackMember(1)]
        public GameEnum.EventType event_type;
        /// <summary>
        /// イベント名
        /// </summary>
        [MessagePackMember(2)]
        public string name;
        /// <summary>
        /// term is a nested record at index 3. Its type, EventGetTermResponseData, is declared
        /// elsewhere. Every later member up to index 19 depends on this slot staying put, so the
        /// event record cannot be reordered around it.
        /// </summary>
        [MessagePackMember(3)]
        public EventGetTermResponseData term;
        /// <summary>
        /// エリアID
        /// </summary>
        [MessagePackMember(4)]
        public string area_id;
        /// <summary>
        /// ロゴアセットのリソースID
        /// </summary>
        [MessagePackMember(5)]
        public string logo_resource_id;
        /// <summary>
        /// キービジュアル画像ファイル名
        /// </summary>
        [MessagePackMember(6)]
        public string key_visual;
        /// <summary>
        /// キービジュアル画像ファイル名配列
        /// </summary>
        [MessagePackMember(7)]
        public string[] key_visuals;
        /// <summary>
        /// 背景インデックス(0:夜多め、1:昼多め)
        /// </summary>
        [MessagePackMember(8)]
        public string background;
        /// <summary>
        /// パーティクルオブジェクトのリソースID
        /// </summary>
        [MessagePackMember(9)]
        public string particle;
        /// <summary>
        /// bgm is a plain string at index 10, read as whatever identifier the server supplies. It
        /// is stored as given and not checked here.
        /// </summary>
        [MessagePackMember(10)]
        public string bgm;
        /// <summary>
        /// promotion_texts is an array at index 11. The array can arrive empty, or null if the
        /// server sends nil, and display code should handle both before indexing.
        /// </summary>
        [MessagePackMember(11)]
        public EventGetPromotionTextsResponseData[] promotion_texts;
        /// <summary>
        /// ヘルプのファイル名
        /// </summary>
        [MessagePackMember(12)]
        public string help_path;
        /// <summary>
        /// 遊び方ページのID
        /// </summary>
        [MessagePackMember(13)]
        public string[] how_to_play_ids;
        /// <summary>
        /// いどうページのID
        /// </summary>
        [MessagePackMember(14)]
        public string[] how_to_ids;
        /// <summary>
        /// TIPSページのID
        /// </summary>
        [MessagePackMember(15)]
        public string[] hints_and_tips_ids;
        /// <summary>
        /// 関連するイベントミッションのID
        /// </summary>
        [MessagePackMember(16)]
        public string mission_event_id;
        /// <summary>
        /// exchange_list is an array at index 17, with elements of
        /// EventGetExchangeListResponseData. Indices 17 to 19 hold the optional-looking event
        /// features: exchange, box draw and score rewards. Any of them may be null for events that
        /// send nil in that slot.
        /// </summary>
        [MessagePackMember(17)]
        public EventGetExchangeListResponseData[] exchange_list;
        /// <summary>
        /// box_gacha at 18 holds the group id plus the material counts the box draw uses. It is a
        /// single object, not an array.
        /// </summary>
        [MessagePackMember(18)]
        public EventGetBoxGachaResponseData box_gacha;
        /// <summary>
        /// score_reward at 19 is the last slot of the event record. It carries the current score
        /// and the reward list. Each reward entry has a required_score that can be compared with
        /// score to tell which rewards are reached, for example score 1200 against required_score
        /// 1000 and 1500 reaches only the first.
        /// </summary>
        [MessagePackMember(19)]
        public EventGetScoreRewardResponseData score_reward;
    }

    /// <summary>
    /// score_reward (response situation)
    /// </summary>
    [System.Serializable]
    public class EventGetScoreRewardResponseData
    {
        /// <summary>
        /// 獲得スコア数
        /// </summary>
        [MessagePackMember(0)]
        public int score;
        /// <summary>
        /// スコア報酬リスト
        /// </summary>
        [MessagePackMember(1)]
        public EventGetScoreRewardRewardListResponseData[] reward_list;
    }

    /// <summary>
    /// reward_list (response situation)
    /// </summary>
    [System.Serializable]
    public class EventGetScoreRewardRewardListResponseData
    {
        /// <summary>
        /// 報酬名称
        /// </summary>
        [MessagePackMember(0)]
        public string name;
        /// <summary>
        /// 報酬情報
        /// </summary>
        [MessagePackMember(1)]
        public RewardDto rewards;
        /// <summary>
        /// 獲得するに必要なスコア数
        /// </summary>
        [MessagePackMember(2)]
        public int required_score;
    }

    /// <summary>
    /// box_gacha (response situation)
    /// </summary>
    [System.Serializable]
    public class EventGetBoxGachaResponseData
    {
        /// <summary>
        /// BOXガチャグループID
        /// </summary>
        [MessagePackMember(0)]
        public string box_gacha_group_id;
        /// <summary>
        /// material at index 1 holds the exchange material id, quantity and possession_count as two
        /// separate ints. quantity is described as remaining draws and possession_count as amount
        /// owned. The two are not derived from each other here, so both come straight from the
        /// server.
        /// </summary>
        [MessagePackMember(1)]
        public EventGetBoxGachaMaterialResponseData material;
    }

    /// <summary>
    /// material (response situation)
    /// </summary>
    [System.Serializable]
    public class EventGetBoxGachaMaterialResponseData
    {
        /// <summary>
        /// 交換素材ID
        /// </summary>
        [MessagePackMember(0)]
        public string exchange_material_id;
        /// <summary>
        /// 残り回数
        /// </summary>
        [MessagePackMember(1)]
        public int quantity;
        /// <summary>
        /// 所有数
        /// </summary>
        [MessagePackMember(2)]
        public int possession_count;
    }
}

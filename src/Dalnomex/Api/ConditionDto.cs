/*
 * Holds the usage conditions attached to an entry such as a serial list item, with one array per
 * kind of condition. Each array carries a MessagePack member ordinal from 0 to 22 that fixes its
 * position in the packed data. The class also takes part in Unity serialization through
 * ISerializationCallbackReceiver. After Unity fills the fields, OnAfterDeserialize turns every
 * empty array into null, and OnBeforeSerialize does nothing. After that pass each field is either
 * null or holds at least one entry, so a single null check tells whether that kind of condition is
 * present.
 */
namespace Dalnomex.Api
{
    /// <summary>
    /// 利用条件
    /// </summary>
    [global::System.Serializable]
    public class ConditionDto : global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// 期間
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public ConditionTimeResponseData[] time;
        /// <summary>
        /// ポイント
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public ConditionPointResponseData[] point;
        /// <summary>
        /// プレイ日数
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public ConditionPlayDaysResponseData[] play_days;
        /// <summary>
        /// セット
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public ConditionSetResponseData[] set;
        /// <summary>
        /// キャラクター
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public ConditionCharacterResponseData[] character;
        /// <summary>
        /// チャージボーナス
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public ConditionChargeBonusResponseData[] charge_bonus;
        /// <summary>
        /// 曜日
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public ConditionDayOfWeekResponseData[] day_of_week;
        /// <summary>
        /// 日付
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public ConditionDayTermResponseData[] day_term;
        /// <summary>
        /// 衣装
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(8)]
        public ConditionDressResponseData[] dress;
        /// <summary>
        /// クリア済みミッション
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(9)]
        public ConditionEcMissionClearedResponseData[] ec_mission_cleared;
        /// <summary>
        /// ガチャ抽選
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(10)]
        public ConditionGachaDrawResponseData[] gacha_draw;
        /// <summary>
        /// ガチャ選択
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(11)]
        public ConditionGachaLimitResponseData[] gacha_limit;
        /// <summary>
        /// 好感度
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(12)]
        public ConditionIntimacyResponseData[] intimacy;
        /// <summary>
        /// ミッション
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(13)]
        public ConditionMissionResponseData[] mission;
        /// <summary>
        /// ミッション未クリア
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(14)]
        public ConditionMissionNotClearedResponseData[] mission_not_cleared;
        /// <summary>
        /// 月日
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(15)]
        public ConditionMonthDayResponseData[] month_day;
        /// <summary>
        /// 連携プラットフォーム
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(16)]
        public ConditionPlatformResponseData[] platform;
        /// <summary>
        /// ランク
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(17)]
        public ConditionRankResponseData[] rank;
        /// <summary>
        /// クリア済みストーリー
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(18)]
        public ConditionStageClearedResponseData[] stage_cleared;
        /// <summary>
        /// 未クリアストーリー
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(19)]
        public ConditionStageNotClearedResponseData[] stage_not_cleared;
        /// <summary>
        /// 音声
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(20)]
        public ConditionVoiceResponseData[] voice;
        /// <summary>
        /// 年月
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(21)]
        public ConditionYearMonthResponseData[] year_month;
        /// <summary>
        /// tower_stage_cleared
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(22)]
        public ConditionTowerStageClearedResponseData[] tower_stage_cleared;
        /// <summary>
        /// Nothing is prepared before Unity writes the object. Unity stores a null array as an
        /// empty one, so a field that is null here comes back as an empty array. OnAfterDeserialize
        /// then resets it to null, which leaves the round trip unchanged.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// Unity calls this once its serializer has filled the fields. Each of the 23 arrays is
        /// checked on its own and replaced by null only when it exists with length 0. Arrays with
        /// entries are left as they are, and their elements are not examined, so an array holding
        /// null entries survives. The checks are independent of one another, so their order does
        /// not matter.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // Example: time arrives as an empty array and becomes null. Had it held one period, it
            // would be kept with Length 1.
            if (this.time != null && this.time.Length == 0)
            {
                this.time = null;
            }
            if (this.point != null && this.point.Length == 0)
            {
                this.point = null;
            }
            if (this.play_days != null && this.play_days.Length == 0)
            {
                this.play_days = null;
            }
            // The set field follows the same rule. A field added to the class without its own
            // check here would keep empty arrays and break the null-or-non-empty rule that every
            // other field keeps.
            if (this.set != null && this.set.Length == 0)
            {
                this.set = null;
            }
            if (this.character != null && this.character.Length == 0)
            {
                this.character = null;
            }
            if (this.charge_bonus != null && this.charge_bonus.Length == 0)
            {
                this.charge_bonus = null;
            }
            if (this.day_of_week != null && this.day_of_week.Length == 0)
            {
                this.day_of_week = null;
            }
            if (this.day_term != null && this.day_term.Length == 0)
            {
                this.day_term = null;
            }
            if (this.dress != null && this.dress.Length == 0)
            {
                this.dress = null;
            }
            // Each check tests for null before reading Length, so a field that is already null is
            // skipped instead of throwing.
            if (this.ec_mission_cleared != null && this.ec_mission_cleared.Length == 0)
            {
                this.ec_mission_cleared = null;
            }
            if (this.gacha_draw != null && this.gacha_draw.Length == 0)
            {
                this.gacha_draw = null;
            }
            if (this.gacha_limit != null && this.gacha_limit.Length == 0)
            {
                this.gacha_limit = null;
            }
            if (this.intimacy != null && this.intimacy.Length == 0)
            {
                this.intimacy = null;
            }
            // mission and mission_not_cleared are reset separately, so one can be null while the
            // other keeps its entries.
            if (this.mission != null && this.mission.Length == 0)
            {
                this.mission = null;
            }
            if (this.mission_not_cleared != null && this.mission_not_cleared.Length == 0)
            {
                this.mission_not_cleared = null;
            }
            if (this.month_day != null && this.month_day.Length == 0)
            {
                this.month_day = null;
            }
            if (this.platform != null && this.platform.Length == 0)
            {
                this.platform = null;
            }
            // A rank array with one entry holding min 1 and max 10 is kept. The check looks only
            // at the array's length, never at min or max.
            if (this.rank != null && this.rank.Length == 0)
            {
                this.rank = null;
            }
            if (this.stage_cleared != null && this.stage_cleared.Length == 0)
            {
                this.stage_cleared = null;
            }
            if (this.stage_not_cleared != null && this.stage_not_cleared.Length == 0)
            {
                this.stage_not_cleared = null;
            }
            if (this.voice != null && this.voice.Length == 0)
            {
                this.voice = null;
            }
            if (this.year_month != null && this.year_month.Length == 0)
            {
                this.year_month = null;
            }
            // tower_stage_cleared, member 22, is the last field and gets the last check. Once this
            // step has run, no field of the object holds an empty array.
            if (this.tower_stage_cleared != null && this.tower_stage_cleared.Length == 0)
            {
                this.tower_stage_cleared = null;
            }
        }
    }
}

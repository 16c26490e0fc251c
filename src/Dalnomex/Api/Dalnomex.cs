 using System;
 using MsgPack.Serialization;
 using System.Runtime.CompilerServices;
 
namespace Dalnomex.Api
{
    /// <summary>
    /// 年月日以降
    /// </summary>
    [System.Serializable]
    public partial class ConditionMonthDayEndMonthResponseData
    {
        /// <summary>
        /// 月（ 1 ～ 12 ）
        /// </summary>
        [MessagePackMember (0)]
        public int month;
        /// <summary>
        /// 日（ 1 ～ 31 ）
        /// </summary>
        [MessagePackMember (1)]
        public int day;
        /// <summary>
        /// 時（ 0 ～ 23 ）
        /// </summary>
        [MessagePackMember (2)]
        public int hour;
        /// <summary>
        /// 分（ 0 ～ 59 ）
        /// </summary>
        [MessagePackMember (3)]
        public int minute;
        /// <summary>
        /// 秒（ 0 ～ 59 ）
        /// </summary>
        [MessagePackMember (4)]
        public int second;
    }
    /// <summary>
    /// 年月日以前
    /// </summary>
    [System.Serializable]
    public partial class ConditionMonthDayStartMonthResponseData
    {
        /// <summary>
        /// 月（ 1 ～ 12 ）
        /// </summary>
        [MessagePackMember (0)]
        public int month;
        /// <summary>
        /// 日（ 1 ～ 31 ）
        /// </summary>
        [MessagePackMember (1)]
        public int day;
        /// <summary>
        /// 時（ 0 ～ 23 ）
        /// </summary>
        [MessagePackMember (2)]
        public int hour;
        /// <summary>
        /// 分（ 0 ～ 59 ）
        /// </summary>
        [MessagePackMember (3)]
        public int minute;
        /// <summary>
        /// 秒（ 0 ～ 59 ）
        /// </summary>
        [MessagePackMember (4)]
        public int second;
    }
    /// <summary>
    /// いずれかのミッションがクリア済み
    /// </summary>
    [System.Serializable]
    public partial class ConditionMissionNotClearedResponseData
    {
        /// <summary>
        /// ミッション ID
        /// </summary>
        [MessagePackMember (0)]
        public string mission_id;
    }
    /// <summary>
    /// ミッションがクリア済み
    /// </summary>
    [System.Serializable]
    public partial class ConditionMissionResponseData
    {
        /// <summary>
        /// ミッション ID
        /// </summary>
        [MessagePackMember (0)]
        public string mission_id;
    }
    /// <summary>
    /// 指定のスキルレベルに到達済み
    /// </summary>
    [System.Serializable]
    public partial class ConditionIntimacyResponseData
    {
        /// <summary>
        /// スキルの Character ID
        /// </summary>
        [MessagePackMember (0)]
        public string character_id;
        /// <summary>
        /// 到達済みスキルのチェックレベル
        /// </summary>
        [MessagePackMember (1)]
        public int level;
    }
    /// <summary>
    /// ガチャの抽選上限設定情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionGachaLimitResponseData
    {
        /// <summary>
        /// 回数制限タイプ( 0:Card ／ 1:Point ／ 2:Item ／ 3:Draw 4:パーセント)
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.GachaLimitType limit_type;
        /// <summary>
        /// 回数制限タイプが0,1,2,3の場合→cardId,ptId,itemId,gachaId　／回数制限タイプが4の場合→ 空文字
        /// </summary>
        [MessagePackMember (1)]
        public string gacha_id;
        /// <summary>
        /// 抽選回数
        /// </summary>
        [MessagePackMember (2)]
        public float max;
    }
    /// <summary>
    /// ガチャの利用回数に関する情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionGachaDrawResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// データ区分( 1:生涯／ 2:1日／ 3:1週間／ 4:1ヶ月／ 5:1年)
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.ConditionGachaDrawDistinctionType distinction_type;
        /// <summary>
        /// gachaの情報
        /// </summary>
        [MessagePackMember (1)]
        public ConditionGachaDrawGachaIdsResponseData[] gacha_ids;
    
        /// <summary>
        /// Unity requires this method when the interface is implemented. It is left empty on
        /// purpose, so nothing is changed before writing, and a null gacha_ids is written by the
        /// serializer however it writes a missing array.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Unity calls this after its serializer has filled the fields. Code that fills this object
        /// another way must call it itself, or an empty gacha_ids can stay as an empty array
        /// instead of null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // Unity's serializer gives an empty array, not null, for a list with no entries. After
            // this check, gacha_ids is either null or holds at least one entry, so callers can
            // test only for null. Running it twice changes nothing.
            if( this.gacha_ids != null && this.gacha_ids.Length == 0 ){
                this.gacha_ids = null;
            }
        }
    }
    /// <summary>
    /// gachaの情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionGachaDrawGachaIdsResponseData
    {
        /// <summary>
        /// ガチャのID
        /// </summary>
        [MessagePackMember (0)]
        public string gacha_id;
    }
    /// <summary>
    /// EcMission全クリ
    /// </summary>
    [System.Serializable]
    public partial class ConditionEcMissionClearedResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// ec_mission_ids
        /// </summary>
        [MessagePackMember (0)]
        public string[] ec_mission_ids;
    
        /// <summary>
        /// Left empty on purpose. Nothing needs preparing before writing, and a null ec_mission_ids
        /// is written the way the serializer writes any missing array.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Puts ec_mission_ids in the form callers expect: null for "no missions", never a
        /// zero-length array. Only this one field is touched.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // A zero-length array turns into null, and a null or filled array stays as it is. For
            // example, [] becomes null, while ["a"] keeps its one entry.
            if( this.ec_mission_ids != null && this.ec_mission_ids.Length == 0 ){
                this.ec_mission_ids = null;
            }
        }
    }
    /// <summary>
    /// 保有していれば発動する衣装
    /// </summary>
    [System.Serializable]
    public partial class ConditionDressResponseData
    {
        /// <summary>
        /// 衣装の ID
        /// </summary>
        [MessagePackMember (0)]
        public string dress_id;
    }
    /// <summary>
    /// 日時計算（朝、昼、夜）
    /// </summary>
    [System.Serializable]
    public partial class ConditionDayTermResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// day_term_list
        /// </summary>
        [MessagePackMember (0)]
        public ConditionDayTermListResponseData[] list;
    
        /// <summary>
        /// Left empty on purpose. A null list is written as the serializer writes any missing
        /// array, and reading it back gives null again through the check below.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Makes list either null or non-empty, so code that walks the day terms needs only a null
        /// check. The elements are not looked at or changed.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // An empty list means "no day term given" and is stored as null, the same as a list
            // that was never sent.
            if( this.list != null && this.list.Length == 0 ){
                this.list = null;
            }
        }
    }
    /// <summary>
    /// day_term_list
    /// </summary>
    [System.Serializable]
    public partial class ConditionDayTermListResponseData
    {
        /// <summary>
        /// （ 0:朝／ 1:昼／ 2:夜）
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.DayTerm day_term;
    }
    /// <summary>
    /// 曜日での計算
    /// </summary>
    [System.Serializable]
    public partial class ConditionDayOfWeekResponseData
    {
        /// <summary>
        /// 曜日の数値習得
        /// </summary>
        [MessagePackMember (0)]
        public int[] day_of_week;
    }
    /// <summary>
    /// 保有していれば発動する課金ボーナス
    /// </summary>
    [System.Serializable]
    public partial class ConditionChargeBonusResponseData
    {
        /// <summary>
        /// Charge Bonus の ID
        /// </summary>
        [MessagePackMember (0)]
        public string charge_bonus_id;
        /// <summary>
        /// 区分( 0:購入済み／ 1:期間中)
        /// </summary>
        [MessagePackMember (1)]
        public GameEnum.ConditionChargeBonusDistinctionType distinction_type;
    }
    /// <summary>
    /// いずれかのキャラクターのスキルLv1を保有していれば発動する称号
    /// </summary>
    [System.Serializable]
    public partial class ConditionCharacterResponseData
    {
        /// <summary>
        /// キャラクターの ID
        /// </summary>
        [MessagePackMember (0)]
        public string character_id;
    }
    /// <summary>
    /// セットのコンディション情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionSetResponseData
    {
        /// <summary>
        /// セットの ID
        /// </summary>
        [MessagePackMember (0)]
        public string set_id;
    }
    /// <summary>
    /// 経過日数のコンディション情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionPlayDaysResponseData
    {
        /// <summary>
        /// 経過したであろう日数の最小値
        /// </summary>
        [MessagePackMember (0)]
        public int min;
        /// <summary>
        /// 経過したであろう日数の最大値
        /// </summary>
        [MessagePackMember (1)]
        public int max;
    }
    /// <summary>
    /// 所持ポイントのコンディション情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionPointResponseData
    {
        /// <summary>
        /// ポイントの種類( 0:メール数／ 1:高速移動の回数／ 2:ガチャチケット数／ 11:SPC)
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.PointType type;
        /// <summary>
        /// 獲得したであろうポイントの最小値
        /// </summary>
        [MessagePackMember (1)]
        public float min;
        /// <summary>
        /// 獲得したであろうポイントの最大値
        /// </summary>
        [MessagePackMember (2)]
        public float max;
    }
    /// <summary>
    /// タイマーのコンディション情報
    /// </summary>
    [System.Serializable]
    public partial class ConditionTimeResponseData
    {
        /// <summary>
        /// タイマータイプ(0:通信時の曜日と時間、1:通信時のTZ、2:通信時の時間（時）、3:制限開始から経過した時間（秒）、4:制限終了までの残り時間（秒）)
        /// </summary>
        [MessagePackMember (0)]
        public string type;
        /// <summary>
        /// 制限開始日時（UNIXTIME）
        /// </summary>
        [MessagePackMember (1)]
        public ulong start;
        /// <summary>
        /// 制限終了日時（UNIXTIME）
        /// </summary>
        [MessagePackMember (2)]
        public ulong end;
    }
    /// <summary>
    /// 変動消費
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionDto
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// ポイント
        /// </summary>
        [MessagePackMember (0)]
        public ConsumptionPointResponseData[] point;
        /// <summary>
        /// セットセット
        /// </summary>
        [MessagePackMember (1)]
        public ConsumptionSetResponseData[] @set;
        /// <summary>
        /// アイテム消費
        /// </summary>
        [MessagePackMember (2)]
        public ConsumptionItemResponseData[] item;
        /// <summary>
        /// クォーツ消費
        /// </summary>
        [MessagePackMember (3)]
        public ConsumptionQuartzResponseData[] quartz;
        /// <summary>
        /// 交換素材の消費
        /// </summary>
        [MessagePackMember (4)]
        public ConsumptionExchangeMaterialResponseData[] exchange_material;
        /// <summary>
        /// クォーツ消費種別回収
        /// </summary>
        [MessagePackMember (5)]
        public ConsumptionPaidQuartzResponseData[] paid_quartz;
        /// <summary>
        /// キーアイテム消費
        /// </summary>
        [MessagePackMember (6)]
        public ConsumptionKeyItemResponseData[] key_item;
    
        /// <summary>
        /// Left empty on purpose. The seven arrays are written as they stand, and any that were
        /// turned to null on load are written the way the serializer writes a missing array.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Keeps one rule for every consumption array: null when there is nothing of that kind to
        /// consume, otherwise at least one entry. Each field is checked on its own, so the order of
        /// the checks does not matter. A field added to this class later needs its own check here,
        /// or the rule will not hold for it.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // point: an empty array becomes null, and a filled one is kept.
            if( this.point != null && this.point.Length == 0 ){
                this.point = null;
            }
            // @set is spelled with @ because set is a C# keyword. The rule is the same: empty
            // becomes null.
            if( this.@set != null && this.@set.Length == 0 ){
                this.@set = null;
            }
            // item: an empty array becomes null.
            if( this.item != null && this.item.Length == 0 ){
                this.item = null;
            }
            // quartz: an empty array becomes null.
            if( this.quartz != null && this.quartz.Length == 0 ){
                this.quartz = null;
            }
            // exchange_material: an empty array becomes null.
            if( this.exchange_material != null && this.exchange_material.Length == 0 ){
                this.exchange_material = null;
            }
            // paid_quartz is kept apart from quartz. Emptying one never changes the other.
            if( this.paid_quartz != null && this.paid_quartz.Length == 0 ){
                this.paid_quartz = null;
            }
            // key_item: an empty array becomes null. After this, all seven arrays are either null
            // or non-empty.
            if( this.key_item != null && this.key_item.Length == 0 ){
                this.key_item = null;
            }
        }
    }
    /// <summary>
    /// キーアイテム消費
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionKeyItemResponseData
    {
        /// <summary>
        /// キーアイテムの ID
        /// </summary>
        [MessagePackMember (0)]
        public string key_item_id;
        /// <summary>
        /// 消費数量
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// 現在の所持量
        /// </summary>
        [MessagePackMember (2)]
        public float current;
    }
    /// <summary>
    /// クォーツ- 消費種別回収
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionPaidQuartzResponseData
    {
        /// <summary>
        /// クォーツの消費数量
        /// </summary>
        [MessagePackMember (0)]
        public int quantity;
        /// <summary>
        /// 説明
        /// </summary>
        [MessagePackMember (1)]
        public string description;
        /// <summary>
        /// 変換IAPID
        /// </summary>
        [MessagePackMember (2)]
        public string tid;
        /// <summary>
        /// 有償
        /// </summary>
        [MessagePackMember (3)]
        public int paid;
        /// <summary>
        /// 無償
        /// </summary>
        [MessagePackMember (4)]
        public int earned;
    }
    /// <summary>
    /// 交換素材
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionExchangeMaterialResponseData
    {
        /// <summary>
        /// 交換素材 ID
        /// </summary>
        [MessagePackMember (0)]
        public string exchange_material_id;
        /// <summary>
        /// 消費数量
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// 消費後の有効期限切れでない所持数量
        /// </summary>
        [MessagePackMember (2)]
        public float current;
    }
    /// <summary>
    /// クォーツ消費
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionQuartzResponseData
    {
        /// <summary>
        /// クォーツの消費数量
        /// </summary>
        [MessagePackMember (0)]
        public int quantity;
        /// <summary>
        /// 説明
        /// </summary>
        [MessagePackMember (1)]
        public string description;
        /// <summary>
        /// 変換IAPID
        /// </summary>
        [MessagePackMember (2)]
        public string tid;
        /// <summary>
        /// 有償
        /// </summary>
        [MessagePackMember (3)]
        public int paid;
        /// <summary>
        /// オプション
        /// </summary>
        [MessagePackMember (4)]
        public int addition;
        /// <summary>
        /// 無償
        /// </summary>
        [MessagePackMember (5)]
        public int earned;
    }
    /// <summary>
    /// アイテム
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionItemResponseData
    {
        /// <summary>
        /// アイテムの ID （ MessagePack では String）
        /// </summary>
        [MessagePackMember (0)]
        public string item_id;
        /// <summary>
        /// 消費数量
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// 消費後の有効期限切れでない所持数量
        /// </summary>
        [MessagePackMember (2)]
        public float current;
    }
    /// <summary>
    /// セット消費
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionSetResponseData
    {
        /// <summary>
        /// セットの ID
        /// </summary>
        [MessagePackMember (0)]
        public string set_id;
    }
    /// <summary>
    /// ポイント消費
    /// </summary>
    [System.Serializable]
    public partial class ConsumptionPointResponseData
    {
        /// <summary>
        /// ポイントの種類( 0:メール数／ 1:高速移動の回数／ 2:ガチャチケット数／ 11:SPC)
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.PointType type;
        /// <summary>
        /// 消費数量
        /// </summary>
        [MessagePackMember (1)]
        public float quantity;
        /// <summary>
        /// 消費後の有効期限切れでない所持数量
        /// </summary>
        [MessagePackMember (2)]
        public float current;
    }
    /// <summary>
    /// 報酬・DTO
    /// </summary>
    [System.Serializable]
    public partial class RewardDto
    {
        /// <summary>
        /// 通常報酬
        /// </summary>
        [MessagePackMember (0)]
        public RewardNormalResponseData normal;
        /// <summary>
        /// スキルによる追加報酬
        /// </summary>
        [MessagePackMember (1)]
        public RewardIntimacyResponseData intimacy;
        /// <summary>
        /// 称号による追加報酬
        /// </summary>
        [MessagePackMember (2)]
        public RewardTrainingResponseData training;
    }
    /// <summary>
    /// 称号による追加報酬
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// セットの報酬情報
        /// </summary>
        [MessagePackMember (0)]
        public RewardTrainingSetResponseData[] @set;
        /// <summary>
        /// ポイントの報酬情報
        /// </summary>
        [MessagePackMember (1)]
        public RewardTrainingPointResponseData[] point;
        /// <summary>
        /// スキル効果の報酬情報
        /// </summary>
        [MessagePackMember (2)]
        public RewardTrainingAbilityResponseData[] ability;
        /// <summary>
        /// カード獲得の報酬情報
        /// </summary>
        [MessagePackMember (3)]
        public RewardTrainingCardResponseData[] card;
        /// <summary>
        /// キャラクターストーリーの報酬情報
        /// </summary>
        [MessagePackMember (4)]
        public RewardTrainingCharacterStoryResponseData[] character_story;
        /// <summary>
        /// 衣装獲得の報酬情報
        /// </summary>
        [MessagePackMember (5)]
        public RewardTrainingDressResponseData[] dress;
        /// <summary>
        /// 交換素材の報酬情報
        /// </summary>
        [MessagePackMember (6)]
        public RewardTrainingExchangeMaterialResponseData[] exchange_material;
        /// <summary>
        /// 称号獲得の報酬情報
        /// </summary>
        [MessagePackMember (7)]
        public RewardTrainingHonorResponseData[] honor;
        /// <summary>
        /// アイテムの追加報酬情報
        /// </summary>
        [MessagePackMember (8)]
        public RewardTrainingItemResponseData[] item;
        /// <summary>
        /// キーアイテムの報酬情報
        /// </summary>
        [MessagePackMember (9)]
        public RewardTrainingKeyItemResponseData[] key_item;
        /// <summary>
        /// クォーツの報酬情報
        /// </summary>
        [MessagePackMember (10)]
        public RewardTrainingQuartzResponseData[] quartz;
        /// <summary>
        /// サブカード獲得の報酬情報
        /// </summary>
        [MessagePackMember (11)]
        public RewardTrainingSubcardResponseData[] subcard;
        /// <summary>
        /// ボイスアイテム獲得の報酬情報
        /// </summary>
        [MessagePackMember (12)]
        public RewardTrainingVoiceResponseData[] voice;
    
        /// <summary>
        /// Left empty on purpose. Nothing is prepared before writing, and arrays set to null on
        /// load are written as missing arrays.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Keeps one rule for all thirteen reward arrays: null when this bonus grants nothing of
        /// that kind, otherwise at least one entry. Only the arrays of this object are changed.
        /// Nested elements such as ability entries have their own callback that trims their
        /// rarities. A reward array added to the class needs its own check here.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // @set needs the @ because set is a C# keyword. An empty array becomes null.
            if( this.@set != null && this.@set.Length == 0 ){
                this.@set = null;
            }
            // point: an empty array becomes null.
            if( this.point != null && this.point.Length == 0 ){
                this.point = null;
            }
            // ability: an empty array becomes null. The entries of a filled array are kept as they
            // are.
            if( this.ability != null && this.ability.Length == 0 ){
                this.ability = null;
            }
            // card: an empty array becomes null.
            if( this.card != null && this.card.Length == 0 ){
                this.card = null;
            }
            // character_story: an empty array becomes null.
            if( this.character_story != null && this.character_story.Length == 0 ){
                this.character_story = null;
            }
            // dress: an empty array becomes null.
            if( this.dress != null && this.dress.Length == 0 ){
                this.dress = null;
            }
            // exchange_material: an empty array becomes null.
            if( this.exchange_material != null && this.exchange_material.Length == 0 ){
                this.exchange_material = null;
            }
            // honor: an empty array becomes null.
            if( this.honor != null && this.honor.Length == 0 ){
                this.honor = null;
            }
            // item: an empty array becomes null.
            if( this.item != null && this.item.Length == 0 ){
                this.item = null;
            }
            // key_item: an empty array becomes null.
            if( this.key_item != null && this.key_item.Length == 0 ){
                this.key_item = null;
            }
            // quartz: an empty array becomes null.
            if( this.quartz != null && this.quartz.Length == 0 ){
                this.quartz = null;
            }
            // subcard: an empty array becomes null.
            if( this.subcard != null && this.subcard.Length == 0 ){
                this.subcard = null;
            }
            // voice: an empty array becomes null. After this, a reward of this kind with every
            // array null grants nothing.
            if( this.voice != null && this.voice.Length == 0 ){
                this.voice = null;
            }
        }
    }
    /// <summary>
    /// ボイスアイテム獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingVoiceResponseData
    {
        /// <summary>
        /// ボイスのID
        /// </summary>
        [MessagePackMember (0)]
        public string voice_id;
        /// <summary>
        /// ボイス0～9
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// サブカード獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingSubcardResponseData
    {
        /// <summary>
        /// サブカードのID
        /// </summary>
        [MessagePackMember (0)]
        public string character_id;
        /// <summary>
        /// サブカード確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
        /// <summary>
        /// カードの獲得数量
        /// </summary>
        [MessagePackMember (2)]
        public int quantity;
    }
    /// <summary>
    /// クォーツの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingQuartzResponseData
    {
        /// <summary>
        /// クォーツの獲得数量
        /// </summary>
        [MessagePackMember (0)]
        public int quantity;
        /// <summary>
        /// 説明
        /// </summary>
        [MessagePackMember (1)]
        public string description;
        /// <summary>
        /// クォーツ確率
        /// </summary>
        [MessagePackMember (2)]
        public float probability;
    }
    /// <summary>
    /// キーアイテムの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingKeyItemResponseData
    {
        /// <summary>
        /// キーアイテムの ID
        /// </summary>
        [MessagePackMember (0)]
        public string key_item_id;
        /// <summary>
        /// キーアイテムの獲得数量の最小値
        /// </summary>
        [MessagePackMember (1)]
        public int min;
        /// <summary>
        /// キーアイテムの獲得数量の最大値
        /// </summary>
        [MessagePackMember (2)]
        public int max;
        /// <summary>
        /// キーアイテムの獲得数量の確定値
        /// </summary>
        [MessagePackMember (3)]
        public int quantity;
        /// <summary>
        /// キーアイテムの獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
    }
    /// <summary>
    /// アイテムの追加報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingItemResponseData
    {
        /// <summary>
        /// アイテムの ID
        /// </summary>
        [MessagePackMember (0)]
        public string item_id;
        /// <summary>
        /// アイテムの獲得数量の確定値
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// アイテムの獲得数量の最小値
        /// </summary>
        [MessagePackMember (2)]
        public int min;
        /// <summary>
        /// アイテムの獲得数量の最大値
        /// </summary>
        [MessagePackMember (3)]
        public int max;
        /// <summary>
        /// アイテムの獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
    }
    /// <summary>
    /// 称号獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingHonorResponseData
    {
        /// <summary>
        /// 称号のID
        /// </summary>
        [MessagePackMember (0)]
        public string honor_id;
        /// <summary>
        /// 称号の獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// 交換素材の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingExchangeMaterialResponseData
    {
        /// <summary>
        /// 交換素材の ID
        /// </summary>
        [MessagePackMember (0)]
        public string exchange_material_id;
        /// <summary>
        /// 交換素材の獲得数量の最小値
        /// </summary>
        [MessagePackMember (1)]
        public int min;
        /// <summary>
        /// 交換素材の獲得数量の最大値
        /// </summary>
        [MessagePackMember (2)]
        public int max;
        /// <summary>
        /// 交換素材の獲得確率
        /// </summary>
        [MessagePackMember (3)]
        public float probability;
        /// <summary>
        /// 獲得数量の確定値
        /// </summary>
        [MessagePackMember (4)]
        public int quantity;
    }
    /// <summary>
    /// 衣装獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingDressResponseData
    {
        /// <summary>
        /// 衣装のID
        /// </summary>
        [MessagePackMember (0)]
        public string dress_id;
        /// <summary>
        /// 衣装の獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// キャラクターストーリーの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingCharacterStoryResponseData
    {
        /// <summary>
        /// キャラクターストーリーのID
        /// </summary>
        [MessagePackMember (0)]
        public string character_story_id;
        /// <summary>
        /// キャラクターストーリーの獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// カード獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingCardResponseData
    {
        /// <summary>
        /// カードのID
        /// </summary>
        [MessagePackMember (0)]
        public string card_id;
        /// <summary>
        /// カードの獲得数量
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// カードのレベル
        /// </summary>
        [MessagePackMember (2)]
        public int level;
        /// <summary>
        /// カード取得確率
        /// </summary>
        [MessagePackMember (3)]
        public float probability;
    }
    /// <summary>
    /// スキル効果の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingAbilityResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// スキルの効果タイプの配列（ 1 つしかないが配列にしておく。）
        /// </summary>
        [MessagePackMember (0)]
        public int[] effect_types;
        /// <summary>
        /// スキルの武器タイプの配列（ 1 つしかないが配列にしておく。）
        /// </summary>
        [MessagePackMember (1)]
        public int[] weapon_types;
        /// <summary>
        /// スキルのレアリティ毎の確率
        /// </summary>
        [MessagePackMember (2)]
        public RewardTrainingAbilityRaritiesResponseData[] rarities;
        /// <summary>
        /// キャラクタースキルのID
        /// </summary>
        [MessagePackMember (3)]
        public string character_ability_id;
        /// <summary>
        /// スキル獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
        /// <summary>
        /// スキルの効果タイプ
        /// </summary>
        [MessagePackMember (5)]
        public GameEnum.AbilityEffectType effect_type;
        /// <summary>
        /// スキルのレアリティ
        /// </summary>
        [MessagePackMember (6)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// スキルの武器タイプ
        /// </summary>
        [MessagePackMember (7)]
        public GameEnum.WeaponType weapon_type;
        /// <summary>
        /// スキルの説明
        /// </summary>
        [MessagePackMember (8)]
        public string name;
        /// <summary>
        /// スキルの初期値
        /// </summary>
        [MessagePackMember (9)]
        public int base_value;
        /// <summary>
        /// スキルの数値の種類
        /// </summary>
        [MessagePackMember (10)]
        public GameEnum.AbilityValueType value_type;
        /// <summary>
        /// リソースID
        /// </summary>
        [MessagePackMember (11)]
        public string resource_id;
    
        /// <summary>
        /// Left empty on purpose. A null rarities array is written as the serializer writes any
        /// missing array.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Only rarities is trimmed here. effect_types and weapon_types are left as loaded, so they
        /// may still be zero-length arrays, and callers must check their Length as well as null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // An empty rarities list becomes null, so "no rarity rates" has a single form, null.
            if( this.rarities != null && this.rarities.Length == 0 ){
                this.rarities = null;
            }
        }
    }
    /// <summary>
    /// スキルのレアリティ毎の確率
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingAbilityRaritiesResponseData
    {
        /// <summary>
        /// レアリティ( 1:N／ 2:R ／ 3:SR／ 4:SSR／ 5:UR )
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// レアリティ確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// ポイントの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingPointResponseData
    {
        /// <summary>
        /// ポイントの種類( 0:メール数／ 1:高速移動の回数／ 2:ガチャチケット数／ 11:SPC)
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.PointType type;
        /// <summary>
        /// ポイントの獲得数量の最小値
        /// </summary>
        [MessagePackMember (1)]
        public float min;
        /// <summary>
        /// ポイントの獲得数量の最大値
        /// </summary>
        [MessagePackMember (2)]
        public float max;
        /// <summary>
        /// ポイントの獲得数量の確定値
        /// </summary>
        [MessagePackMember (3)]
        public float quantity;
        /// <summary>
        /// ポイントの獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
        /// <summary>
        /// 付与後の最大値を加味した現在値
        /// </summary>
        [MessagePackMember (5)]
        public float current;
    }
    /// <summary>
    /// セットの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardTrainingSetResponseData
    {
        /// <summary>
        /// セットの ID
        /// </summary>
        [MessagePackMember (0)]
        public string set_id;
        /// <summary>
        /// セット抽選率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// スキルによる追加報酬
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// セットの報酬情報
        /// </summary>
        [MessagePackMember (0)]
        public RewardIntimacySetResponseData[] @set;
        /// <summary>
        /// ポイントの報酬情報
        /// </summary>
        [MessagePackMember (1)]
        public RewardIntimacyPointResponseData[] point;
        /// <summary>
        /// スキル効果の報酬情報
        /// </summary>
        [MessagePackMember (2)]
        public RewardIntimacyAbilityResponseData[] ability;
        /// <summary>
        /// カード獲得の報酬情報
        /// </summary>
        [MessagePackMember (3)]
        public RewardIntimacyCardResponseData[] card;
        /// <summary>
        /// キャラクターストーリーの報酬情報
        /// </summary>
        [MessagePackMember (4)]
        public RewardIntimacyCharacterStoryResponseData[] character_story;
        /// <summary>
        /// 衣装獲得の報酬情報
        /// </summary>
        [MessagePackMember (5)]
        public RewardIntimacyDressResponseData[] dress;
        /// <summary>
        /// 交換素材の報酬情報
        /// </summary>
        [MessagePackMember (6)]
        public RewardIntimacyExchangeMaterialResponseData[] exchange_material;
        /// <summary>
        /// 称号獲得の報酬情報
        /// </summary>
        [MessagePackMember (7)]
        public RewardIntimacyHonorResponseData[] honor;
        /// <summary>
        /// アイテムの追加報酬情報
        /// </summary>
        [MessagePackMember (8)]
        public RewardIntimacyItemResponseData[] item;
        /// <summary>
        /// キーアイテムの報酬情報
        /// </summary>
        [MessagePackMember (9)]
        public RewardIntimacyKeyItemResponseData[] key_item;
        /// <summary>
        /// クォーツの報酬情報
        /// </summary>
        [MessagePackMember (10)]
        public RewardIntimacyQuartzResponseData[] quartz;
        /// <summary>
        /// サブカード獲得の報酬情報
        /// </summary>
        [MessagePackMember (11)]
        public RewardIntimacySubcardResponseData[] subcard;
        /// <summary>
        /// ボイスアイテム獲得の報酬情報
        /// </summary>
        [MessagePackMember (12)]
        public RewardIntimacyVoiceResponseData[] voice;
    
        /// <summary>
        /// Left empty on purpose. Arrays set to null on load are written as missing arrays.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// This does the same work as the matching method of the other bonus-reward class, field
        /// for field. Keep the two in step when a reward kind is added, or one bonus source will
        /// leave empty arrays where the other leaves null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // @set needs the @ because set is a C# keyword. An empty array becomes null.
            if( this.@set != null && this.@set.Length == 0 ){
                this.@set = null;
            }
            // point: an empty array becomes null.
            if( this.point != null && this.point.Length == 0 ){
                this.point = null;
            }
            // ability: an empty array becomes null. The rarities inside each entry are trimmed by
            // that entry's own callback.
            if( this.ability != null && this.ability.Length == 0 ){
                this.ability = null;
            }
            // card: an empty array becomes null.
            if( this.card != null && this.card.Length == 0 ){
                this.card = null;
            }
            // character_story: an empty array becomes null.
            if( this.character_story != null && this.character_story.Length == 0 ){
                this.character_story = null;
            }
            // dress: an empty array becomes null.
            if( this.dress != null && this.dress.Length == 0 ){
                this.dress = null;
            }
            // exchange_material: an empty array becomes null.
            if( this.exchange_material != null && this.exchange_material.Length == 0 ){
                this.exchange_material = null;
            }
            // honor: an empty array becomes null.
            if( this.honor != null && this.honor.Length == 0 ){
                this.honor = null;
            }
            // item: an empty array becomes null.
            if( this.item != null && this.item.Length == 0 ){
                this.item = null;
            }
            // key_item: an empty array becomes null.
            if( this.key_item != null && this.key_item.Length == 0 ){
                this.key_item = null;
            }
            // quartz: an empty array becomes null.
            if( this.quartz != null && this.quartz.Length == 0 ){
                this.quartz = null;
            }
            // subcard: an empty array becomes null.
            if( this.subcard != null && this.subcard.Length == 0 ){
                this.subcard = null;
            }
            // voice: an empty array becomes null. After this, every array here is either null or
            // non-empty.
            if( this.voice != null && this.voice.Length == 0 ){
                this.voice = null;
            }
        }
    }
    /// <summary>
    /// ボイスアイテム獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyVoiceResponseData
    {
        /// <summary>
        /// ボイスのID
        /// </summary>
        [MessagePackMember (0)]
        public string voice_id;
        /// <summary>
        /// ボイス0～9
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// サブカード獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacySubcardResponseData
    {
        /// <summary>
        /// サブカードのID
        /// </summary>
        [MessagePackMember (0)]
        public string character_id;
        /// <summary>
        /// サブカード確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
        /// <summary>
        /// カードの獲得数量
        /// </summary>
        [MessagePackMember (2)]
        public int quantity;
    }
    /// <summary>
    /// クォーツの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyQuartzResponseData
    {
        /// <summary>
        /// クォーツの獲得数量
        /// </summary>
        [MessagePackMember (0)]
        public int quantity;
        /// <summary>
        /// 説明
        /// </summary>
        [MessagePackMember (1)]
        public string description;
        /// <summary>
        /// クォーツ確率
        /// </summary>
        [MessagePackMember (2)]
        public float probability;
    }
    /// <summary>
    /// キーアイテムの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyKeyItemResponseData
    {
        /// <summary>
        /// キーアイテムの ID
        /// </summary>
        [MessagePackMember (0)]
        public string key_item_id;
        /// <summary>
        /// キーアイテムの獲得数量の最小値
        /// </summary>
        [MessagePackMember (1)]
        public int min;
        /// <summary>
        /// キーアイテムの獲得数量の最大値
        /// </summary>
        [MessagePackMember (2)]
        public int max;
        /// <summary>
        /// キーアイテムの獲得数量の確定値
        /// </summary>
        [MessagePackMember (3)]
        public int quantity;
        /// <summary>
        /// キーアイテムの獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
    }
    /// <summary>
    /// アイテムの追加報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyItemResponseData
    {
        /// <summary>
        /// アイテムの ID
        /// </summary>
        [MessagePackMember (0)]
        public string item_id;
        /// <summary>
        /// アイテムの獲得数量の確定値
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// アイテムの獲得数量の最小値
        /// </summary>
        [MessagePackMember (2)]
        public int min;
        /// <summary>
        /// アイテムの獲得数量の最大値
        /// </summary>
        [MessagePackMember (3)]
        public int max;
        /// <summary>
        /// アイテムの獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
    }
    /// <summary>
    /// 称号獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyHonorResponseData
    {
        /// <summary>
        /// 称号のID
        /// </summary>
        [MessagePackMember (0)]
        public string honor_id;
        /// <summary>
        /// 称号の獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// 交換素材の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyExchangeMaterialResponseData
    {
        /// <summary>
        /// 交換素材の ID
        /// </summary>
        [MessagePackMember (0)]
        public string exchange_material_id;
        /// <summary>
        /// 交換素材の獲得数量の最小値
        /// </summary>
        [MessagePackMember (1)]
        public int min;
        /// <summary>
        /// 交換素材の獲得数量の最大値
        /// </summary>
        [MessagePackMember (2)]
        public int max;
        /// <summary>
        /// 交換素材の獲得確率
        /// </summary>
        [MessagePackMember (3)]
        public float probability;
        /// <summary>
        /// 獲得数量の確定値
        /// </summary>
        [MessagePackMember (4)]
        public int quantity;
    }
    /// <summary>
    /// 衣装獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyDressResponseData
    {
        /// <summary>
        /// 衣装のID
        /// </summary>
        [MessagePackMember (0)]
        public string dress_id;
        /// <summary>
        /// 衣装の獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// キャラクターストーリーの報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyCharacterStoryResponseData
    {
        /// <summary>
        /// キャラクターストーリーのID
        /// </summary>
        [MessagePackMember (0)]
        public string character_story_id;
        /// <summary>
        /// キャラクターストーリーの獲得確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
    /// <summary>
    /// カード獲得の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyCardResponseData
    {
        /// <summary>
        /// カードのID
        /// </summary>
        [MessagePackMember (0)]
        public string card_id;
        /// <summary>
        /// カードの獲得数量
        /// </summary>
        [MessagePackMember (1)]
        public int quantity;
        /// <summary>
        /// カードのレベル
        /// </summary>
        [MessagePackMember (2)]
        public int level;
        /// <summary>
        /// カード取得確率
        /// </summary>
        [MessagePackMember (3)]
        public float probability;
    }
    /// <summary>
    /// スキル効果の報酬情報
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyAbilityResponseData
        :global::UnityEngine.ISerializationCallbackReceiver
    {
        /// <summary>
        /// スキルの効果タイプの配列（ 1 つしかないが配列にしておく。）
        /// </summary>
        [MessagePackMember (0)]
        public int[] effect_types;
        /// <summary>
        /// スキルの武器タイプの配列（ 1 つしかないが配列にしておく。）
        /// </summary>
        [MessagePackMember (1)]
        public int[] weapon_types;
        /// <summary>
        /// スキルのレアリティ毎の確率
        /// </summary>
        [MessagePackMember (2)]
        public RewardIntimacyAbilityRaritiesResponseData[] rarities;
        /// <summary>
        /// キャラクタースキルのID
        /// </summary>
        [MessagePackMember (3)]
        public string character_ability_id;
        /// <summary>
        /// スキル獲得確率
        /// </summary>
        [MessagePackMember (4)]
        public float probability;
        /// <summary>
        /// スキルの効果タイプ
        /// </summary>
        [MessagePackMember (5)]
        public GameEnum.AbilityEffectType effect_type;
        /// <summary>
        /// スキルのレアリティ
        /// </summary>
        [MessagePackMember (6)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// スキルの武器タイプ
        /// </summary>
        [MessagePackMember (7)]
        public GameEnum.WeaponType weapon_type;
        /// <summary>
        /// スキルの説明
        /// </summary>
        [MessagePackMember (8)]
        public string name;
        /// <summary>
        /// スキルの初期値
        /// </summary>
        [MessagePackMember (9)]
        public int base_value;
        /// <summary>
        /// スキルの数値の種類
        /// </summary>
        [MessagePackMember (10)]
        public GameEnum.AbilityValueType value_type;
        /// <summary>
        /// リソースID
        /// </summary>
        [MessagePackMember (11)]
        public string resource_id;
    
        /// <summary>
        /// Left empty on purpose. Nothing is prepared before writing.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    
        /// <summary>
        /// Only rarities is trimmed. effect_types and weapon_types may stay as zero-length arrays
        /// after loading.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // An empty rarities list becomes null. A filled list keeps every rarity entry in the
            // order it was received.
            if( this.rarities != null && this.rarities.Length == 0 ){
                this.rarities = null;
            }
        }
    }
    /// <summary>
    /// スキルのレアリティ毎の確率
    /// </summary>
    [System.Serializable]
    public partial class RewardIntimacyAbilityRaritiesResponseData
    {
        /// <summary>
        /// レアリティ( 1:N／ 2:R ／ 3:SR／ 4:SSR／ 5:UR )
        /// </summary>
        [MessagePackMember (0)]
        public GameEnum.AbilityRarity rarity;
        /// <summary>
        /// レアリティ確率
        /// </summary>
        [MessagePackMember (1)]
        public float probability;
    }
}

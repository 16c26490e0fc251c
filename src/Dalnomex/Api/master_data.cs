/*
 * Defines the master-data records that arrive from the API: each `...MasterResponseDto` extends
 * `ResponseMasterDtoBase` and carries a `data` array of row objects, and each row maps its fields
 * to MessagePack positions through `MessagePackMember` indices. Rows nest smaller records, such as
 * terms, details, effects and resources, and also use the shared `RewardDto`, `ConditionDto` and
 * `ConsumptionDto` types. Several row classes implement Unity's `ISerializationCallbackReceiver`;
 * after deserialization they replace an empty array with null. Code that reads those arrays
 * therefore gets either null or at least one element, and must null-check instead of testing
 * `Length`.
 */
using System;
using UnityEngine;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    /// <summary>
    /// One inherence row keyed by `inherence_id`. The member indices 0 to 4 fix where each value
    /// sits in the packed record, so inserting a field in the middle or renumbering one would shift
    /// every later value against the server's data.
    /// </summary>
    [Serializable]
    public class InherenceMasterResponseData
    {
        [MessagePackMember(0)]
        public string inherence_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string description;

        [MessagePackMember(3)]
        public int probability;

        /// <summary>
        /// Decoded as its own record using the indices declared on `InherenceDetailResponseData`,
        /// so its two fields are numbered independently of this class.
        /// </summary>
        [MessagePackMember(4)]
        public InherenceDetailResponseData detail;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class InherenceDetailResponseData
    {
        [MessagePackMember(0)]
        public GameEnum.InherenceType inherence_type;

        [MessagePackMember(1)]
        public int value;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// Wrapper that pairs the common response base with the rows of the intimacy level table.
    /// </summary>
    [Serializable]
    public class IntimacyExpMasterResponseDto : ResponseMasterDtoBase
    {
        public IntimacyExpMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// A level and its `exp` value. Nothing here sorts or indexes the rows, so a caller looking up
    /// a level has to search the `data` array instead of indexing it by level.
    /// </summary>
    [Serializable]
    public class IntimacyExpMasterResponseData
    {
        [MessagePackMember(0)]
        public int level;

        [MessagePackMember(1)]
        public int exp;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class IntimacyRewardsMasterResponseDto : ResponseMasterDtoBase
    {
        public IntimacyRewardsMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One reward entry for a pair of `character_id` and `intimacy_level`. Neither field alone
    /// identifies the row.
    /// </summary>
    [Serializable]
    public class IntimacyRewardsMasterResponseData
    {
        [MessagePackMember(0)]
        public string character_id;

        [MessagePackMember(1)]
        public int intimacy_level;

        [MessagePackMember(2)]
        public RewardDto rewards;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class ItemMasterResponseDto : ResponseMasterDtoBase
    {
        public ItemMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One item row. It nests `term` and `effect` as separate records, and `rarity` is kept apart
    /// from `effect.rarity`; nothing here keeps the two in step.
    /// </summary>
    [Serializable]
    public class ItemMasterResponseData
    {
        [MessagePackMember(0)]
        public string item_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string description;

        [MessagePackMember(3)]
        public ItemTermResponseData term;

        [MessagePackMember(4)]
        public int rarity;

        [MessagePackMember(5)]
        public ItemEffectResponseData effect;

        /// <summary>
        /// `sequence` and `limit_per_use` are plain ints. No range check is made on them in this
        /// code.
        /// </summary>
        [MessagePackMember(6)]
        public int sequence;

        [MessagePackMember(7)]
        public int limit_per_use;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// The effect of an item as one flat record. All thirteen fields 0 to 12 exist on every
    /// instance regardless of `category`, and nothing in this class records which of them apply to
    /// a given category.
    /// </summary>
    [Serializable]
    public class ItemEffectResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public GameEnum.ItemCategory category;

        [MessagePackMember(1)]
        public int rarity;

        [MessagePackMember(2)]
        public int times;

        [MessagePackMember(3)]
        public GameEnum.GachaType gacha_type;

        /// <summary>
        /// This field and `target_rarities` are the only arrays here, and they are the ones
        /// normalized after deserialization.
        /// </summary>
        [MessagePackMember(4)]
        public string[] target_card_ids;

        [MessagePackMember(5)]
        public int value;

        [MessagePackMember(6)]
        public float rate;

        [MessagePackMember(7)]
        public bool one_day_only;

        [MessagePackMember(8)]
        public int exp;

        [MessagePackMember(9)]
        public ItemEffectTargetRaritiesResponseData[] target_rarities;

        [MessagePackMember(10)]
        public bool exclude_ec;

        [MessagePackMember(11)]
        public GameEnum.ItemTargetTeam target_team;

        [MessagePackMember(12)]
        public string target_exchange_id;

        /// <summary>
        /// This method is empty because the interface requires both callbacks. Serializing again
        /// does nothing to undo the null substitution made after loading.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// Each array is checked on its own. For example, `target_card_ids` arriving as `[]`
        /// becomes null, while a one-element `target_rarities` is left as it is. A field that is
        /// already null fails the first test and stays null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(target_card_ids != null && target_card_ids.Length == 0) target_card_ids = null;
            if(target_rarities != null && target_rarities.Length == 0) target_rarities = null;
        }
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// Wraps a single `rarity` int, so `target_rarities` is an array of objects rather than an
    /// `int[]`, and each element is its own one-field record.
    /// </summary>
    [Serializable]
    public class ItemEffectTargetRaritiesResponseData
    {
        [MessagePackMember(0)]
        public int rarity;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// `start` and `end` are unsigned and so cannot be negative. Nothing here checks that `start`
    /// does not exceed `end`.
    /// </summary>
    [Serializable]
    public class ItemTermResponseData
    {
        [MessagePackMember(0)]
        public ulong start;

        [MessagePackMember(1)]
        public ulong end;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class KeyItemMasterResponseDto : ResponseMasterDtoBase
    {
        public KeyItemMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One key item row. Unlike `ItemMasterResponseData`, it has no term or effect record; its kind
    /// is the `event_type` enum.
    /// </summary>
    [Serializable]
    public class KeyItemMasterResponseData
    {
        [MessagePackMember(0)]
        public string key_item_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string description;

        [MessagePackMember(3)]
        public int rarity;

        [MessagePackMember(4)]
        public GameEnum.KeyItemEventType event_type;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class LocalizationMasterResponseDto : ResponseMasterDtoBase
    {
        public LocalizationMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One language's strings. `lang` keys the row and `words` holds the list.
    /// </summary>
    [Serializable]
    public class LocalizationMasterResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string lang;

        [MessagePackMember(1)]
        public string[] words;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// An empty `words` becomes null, so a language with no words cannot be told apart from one
        /// whose list was absent. Both arrive as null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(words != null && words.Length == 0) words = null;
        }
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MissionEventMasterResponseDto : ResponseMasterDtoBase
    {
        public MissionEventMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One mission event row. `term`, `message` and `rewards` are nested records, and
    /// `unlock_mission_event_id` is a plain string that this code does not check against any other
    /// row.
    /// </summary>
    [Serializable]
    public class MissionEventMasterResponseData
    {
        [MessagePackMember(0)]
        public string mission_event_id;

        [MessagePackMember(1)]
        public MissionEventTermResponseData term;

        [MessagePackMember(2)]
        public MissionEventMessageResponseData message;

        [MessagePackMember(3)]
        public RewardDto rewards;

        [MessagePackMember(4)]
        public string name;

        [MessagePackMember(5)]
        public string unlock_mission_event_id;

        [MessagePackMember(6)]
        public string icon;

        [MessagePackMember(7)]
        public string resource_id;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// `before` and `after` are two independent strings with no check that either is present.
    /// </summary>
    [Serializable]
    public class MissionEventMessageResponseData
    {
        [MessagePackMember(0)]
        public string before;

        [MessagePackMember(1)]
        public string after;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// Same shape as `ItemTermResponseData` but a separate type, so changing the indices of one
    /// does not affect the other.
    /// </summary>
    [Serializable]
    public class MissionEventTermResponseData
    {
        [MessagePackMember(0)]
        public ulong start;

        [MessagePackMember(1)]
        public ulong end;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MissionMasterResponseDto : ResponseMasterDtoBase
    {
        public MissionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One mission row. `category` is an enum, while the type within `detail` is a string.
    /// `rewards` and `conditions` use the shared DTO types, and `mission_event_id` at index 9 is a
    /// plain string.
    /// </summary>
    [Serializable]
    public class MissionMasterResponseData
    {
        [MessagePackMember(0)]
        public string mission_id;

        [MessagePackMember(1)]
        public GameEnum.MissionCategory category;

        [MessagePackMember(2)]
        public string name;

        [MessagePackMember(3)]
        public string description;

        [MessagePackMember(4)]
        public MissionDetailResponseData detail;

        [MessagePackMember(5)]
        public bool is_secret;

        [MessagePackMember(6)]
        public RewardDto rewards;

        [MessagePackMember(7)]
        public ConditionDto conditions;

        [MessagePackMember(8)]
        public MissionResourceResponseData resource;

        [MessagePackMember(9)]
        public string mission_event_id;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MissionResourceResponseData
    {
        [MessagePackMember(0)]
        public string background;

        [MessagePackMember(1)]
        public string symbol;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// `mission_type` is a string rather than an enum, so any value the server sends decodes
    /// without error and has to be interpreted by the reader. The `target` and `sub_target` id and
    /// num pairs are independent fields with no link checked here.
    /// </summary>
    [Serializable]
    public class MissionDetailResponseData
    {
        [MessagePackMember(0)]
        public string mission_type;

        [MessagePackMember(1)]
        public int value;

        [MessagePackMember(2)]
        public string target_id;

        [MessagePackMember(3)]
        public string sub_target_id;

        [MessagePackMember(4)]
        public int target_num;

        [MessagePackMember(5)]
        public string message;

        [MessagePackMember(6)]
        public int sub_target_num;

        [MessagePackMember(7)]
        public string url;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageBackgroundMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageBackgroundMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One background row. `sequence` is an int that this code does not use for ordering, and
    /// `conditions` is the shared `ConditionDto`.
    /// </summary>
    [Serializable]
    public class MypageBackgroundMasterResponseData
    {
        [MessagePackMember(0)]
        public string mypage_background_id;

        [MessagePackMember(1)]
        public int sequence;

        [MessagePackMember(2)]
        public string resource_id;

        [MessagePackMember(3)]
        public string bgm;

        [MessagePackMember(4)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageCombinationMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageCombinationMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One combination motion. `first` and `second` are separate classes with identical fields and
    /// indices, so a change to one layout has to be repeated on the other to keep them alike.
    /// </summary>
    [Serializable]
    public class MypageCombinationMotionMasterResponseData
    {
        [MessagePackMember(0)]
        public string combination_motion_id;

        [MessagePackMember(1)]
        public GameEnum.MypagePlaceType place_type;

        [MessagePackMember(2)]
        public MypageCombinationMotionFirstResponseData first;

        [MessagePackMember(3)]
        public MypageCombinationMotionSecondResponseData second;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// `personality_types` is a raw `int[]`, not an enum array. This class has no callback, so an
    /// empty array stays empty here, unlike the arrays in the idle motion row.
    /// </summary>
    [Serializable]
    public class MypageCombinationMotionSecondResponseData
    {
        [MessagePackMember(0)]
        public int[] personality_types;

        [MessagePackMember(1)]
        public string resource_id;

        [MessagePackMember(2)]
        public string reaction_resource_id;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// Mirrors `MypageCombinationMotionSecondResponseData` field for field. Its empty
    /// `personality_types` is likewise not converted to null.
    /// </summary>
    [Serializable]
    public class MypageCombinationMotionFirstResponseData
    {
        [MessagePackMember(0)]
        public int[] personality_types;

        [MessagePackMember(1)]
        public string resource_id;

        [MessagePackMember(2)]
        public string reaction_resource_id;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageIdleMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageIdleMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One idle motion for a character at a `place_type`. It holds two arrays, `gadget` and
    /// `sub_motions`, and both are normalized after loading.
    /// </summary>
    [Serializable]
    public class MypageIdleMotionMasterResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string mypage_idle_motion_id;

        [MessagePackMember(1)]
        public string character_id;

        [MessagePackMember(2)]
        public string[] gadget;

        [MessagePackMember(3)]
        public GameEnum.MypagePlaceType place_type;

        [MessagePackMember(4)]
        public ConditionDto conditions;

        [MessagePackMember(5)]
        public bool vr;

        [MessagePackMember(6)]
        public MypageIdleMotionSubMotionsResponseData[] sub_motions;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// The two checks are independent. For example, `gadget` as `[]` becomes null while
        /// `sub_motions` with two entries keeps both; a null field stays null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(gadget != null && gadget.Length == 0) gadget = null;
            if(sub_motions != null && sub_motions.Length == 0) sub_motions = null;
        }
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// A sub motion pairs an `idle_motion_id` string with its own `ConditionDto`, so each sub
    /// motion carries separate conditions from its parent row.
    /// </summary>
    [Serializable]
    public class MypageIdleMotionSubMotionsResponseData
    {
        [MessagePackMember(0)]
        public string idle_motion_id;

        [MessagePackMember(1)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageIdleVoiceMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageIdleVoiceMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One idle voice row. It uses the field name `mypage_idle_motion_id` alongside `character_id`
    /// and `voice_id`, and no array here needs normalizing.
    /// </summary>
    [Serializable]
    public class MypageIdleVoiceMasterResponseData
    {
        [MessagePackMember(0)]
        public string mypage_idle_motion_id;

        [MessagePackMember(1)]
        public string character_id;

        [MessagePackMember(2)]
        public string voice_id;

        [MessagePackMember(3)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageLoginMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageLoginMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One login motion row. `situation_type` is the only enum, and the rest are ids plus
    /// `conditions`.
    /// </summary>
    [Serializable]
    public class MypageLoginMotionMasterResponseData
    {
        [MessagePackMember(0)]
        public string mypage_login_motion_id;

        [MessagePackMember(1)]
        public string character_id;

        [MessagePackMember(2)]
        public string voice_id;

        [MessagePackMember(3)]
        public GameEnum.MypageSituationType situation_type;

        [MessagePackMember(4)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageReactionMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageReactionMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One reaction row. It holds both `mypage_idle_motion_id` and `mypage_reaction_motion_id` as
    /// plain strings, plus the `reaction_type` enum.
    /// </summary>
    [Serializable]
    public class MypageReactionMotionMasterResponseData
    {
        [MessagePackMember(0)]
        public string mypage_idle_motion_id;

        [MessagePackMember(1)]
        public GameEnum.MypageReactionType reaction_type;

        [MessagePackMember(2)]
        public string mypage_reaction_motion_id;

        [MessagePackMember(3)]
        public string voice_id;

        [MessagePackMember(4)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageStoryMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageStoryMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One story motion row. Only `gadget` is an array, and it is normalized like the idle motion
    /// `gadget`.
    /// </summary>
    [Serializable]
    public class MypageStoryMotionMasterResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string character_id;

        [MessagePackMember(1)]
        public string story_data_id;

        [MessagePackMember(2)]
        public string[] gadget;

        [MessagePackMember(3)]
        public ConditionDto conditions;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// `gadget` as `[]` becomes null, so callers see null for both an empty and a missing
        /// gadget list.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(gadget != null && gadget.Length == 0) gadget = null;
        }
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class MypageSubCharacterMotionMasterResponseDto : ResponseMasterDtoBase
    {
        public MypageSubCharacterMotionMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One sub character motion row. `is_default` is a plain bool, and nothing here ensures that
    /// only one row per `sub_character_id` has it set.
    /// </summary>
    [Serializable]
    public class MypageSubCharacterMotionMasterResponseData
    {
        [MessagePackMember(0)]
        public string mypage_sub_character_motion_id;

        [MessagePackMember(1)]
        public string sub_character_id;

        [MessagePackMember(2)]
        public bool is_default;

        [MessagePackMember(3)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class RankMasterResponseDto : ResponseMasterDtoBase
    {
        public RankMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One rank row holding four ints, with no ordering or range checks in this class.
    /// </summary>
    [Serializable]
    public class RankMasterResponseData
    {
        [MessagePackMember(0)]
        public int rank;

        [MessagePackMember(1)]
        public int exp;

        [MessagePackMember(2)]
        public int max_stamina;

        [MessagePackMember(3)]
        public int max_follow_limit;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class SettingsMasterResponseDto : ResponseMasterDtoBase
    {
        public SettingsMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// A key paired with three typed value slots. Every row carries all three, and nothing here
    /// records which slot is meaningful for a given key; unused slots keep whatever the payload
    /// holds or their defaults.
    /// </summary>
    [Serializable]
    public class SettingsMasterResponseData
    {
        [MessagePackMember(0)]
        public string key;

        [MessagePackMember(1)]
        public int int_value;

        [MessagePackMember(2)]
        public string str_value;

        [MessagePackMember(3)]
        public bool bool_value;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class ShopItemMasterResponseDto : ResponseMasterDtoBase
    {
        public ShopItemMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One shop item. Its cost is the shared `ConsumptionDto`, and `quantity` is a plain int with
    /// no bounds checked.
    /// </summary>
    [Serializable]
    public class ShopItemMasterResponseData
    {
        [MessagePackMember(0)]
        public string shop_item_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int quantity;

        [MessagePackMember(3)]
        public ConsumptionDto consumption;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class SkillEffectMasterResponseDto : ResponseMasterDtoBase
    {
        public SkillEffectMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One skill effect row. `target` and `target_num` choose the recipients, and the numbers that
    /// make up the effect sit in the nested `detail`.
    /// </summary>
    [Serializable]
    public class SkillEffectMasterResponseData
    {
        [MessagePackMember(0)]
        public string skill_effect_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public int rank;

        [MessagePackMember(3)]
        public GameEnum.SkillEffectTarget target;

        [MessagePackMember(4)]
        public int target_num;

        [MessagePackMember(5)]
        public bool is_main_group;

        [MessagePackMember(6)]
        public int probability;

        [MessagePackMember(7)]
        public SkillEffectDetailResponseData detail;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// Holds the effect numbers. `value`, `value2` and `value_cap` are plain ints, and how each is
    /// read depends on the enums `value_type`, `value_cap_type` and `effect_type`; this class
    /// performs no calculation with them.
    /// </summary>
    [Serializable]
    public class SkillEffectDetailResponseData
    {
        [MessagePackMember(0)]
        public GameEnum.SkillEffectEffectType effect_type;

        [MessagePackMember(1)]
        public int value;

        [MessagePackMember(2)]
        public int value2;

        [MessagePackMember(3)]
        public GameEnum.SkillEffectValueType value_type;

        [MessagePackMember(4)]
        public int value_cap;

        [MessagePackMember(5)]
        public GameEnum.SkillEffectValueCapType value_cap_type;

        [MessagePackMember(6)]
        public int turn;

        [MessagePackMember(7)]
        public int effect_count;

        [MessagePackMember(8)]
        public GameEnum.SkillTargetSkillEffectType target_skill_effect_type;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class SkillMasterResponseDto : ResponseMasterDtoBase
    {
        public SkillMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One skill row. `skill_level_list` and `max_level` are separate fields, and nothing here ties
    /// `max_level` to the length of the list.
    /// </summary>
    [Serializable]
    public class SkillMasterResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string skill_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string description;

        [MessagePackMember(3)]
        public GameEnum.SkillType skill_type;

        [MessagePackMember(4)]
        public GameEnum.SkillBattleTarget battle_target;

        [MessagePackMember(5)]
        public string resource_id;

        [MessagePackMember(6)]
        public string icon_resource_id;

        [MessagePackMember(7)]
        public SkillSkillLevelListResponseData[] skill_level_list;

        [MessagePackMember(8)]
        public int max_level;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// An empty `skill_level_list` becomes null, so a skill with no level entries arrives as
        /// null rather than as a zero-length array.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(skill_level_list != null && skill_level_list.Length == 0) skill_level_list = null;
        }
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One level entry with its own callback. `effect_list` holds string ids, and `cool_down` is an
    /// int with no range check here.
    /// </summary>
    [Serializable]
    public class SkillSkillLevelListResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string[] effect_list;

        [MessagePackMember(1)]
        public int cool_down;

        [MessagePackMember(2)]
        public GameEnum.SkillLevelUpDescription level_up_description;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// An empty `effect_list` becomes null. A list with one id, for example, is left as it is.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(effect_list != null && effect_list.Length == 0) effect_list = null;
        }
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class StageMasterResponseDto : ResponseMasterDtoBase
    {
        public StageMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One stage row. `stamina` appears both here at index 12 and in `mode` at index 3, and nothing
    /// keeps the two values in step. `attribute` and `weapon_type` are raw int arrays with no
    /// callback, so an empty one stays empty.
    /// </summary>
    [Serializable]
    public class StageMasterResponseData
    {
        [MessagePackMember(0)]
        public string stage_id;

        [MessagePackMember(1)]
        public string name;

        [MessagePackMember(2)]
        public string sub_title;

        [MessagePackMember(3)]
        public string area_id;

        [MessagePackMember(4)]
        public int sequence;

        [MessagePackMember(5)]
        public GameEnum.Difficulty difficulty;

        [MessagePackMember(6)]
        public StageModeResponseData mode;

        [MessagePackMember(7)]
        public ConditionDto conditions;

        [MessagePackMember(8)]
        public RewardDto first_time_rewards;

        [MessagePackMember(9)]
        public string background;

        [MessagePackMember(10)]
        public string stage_model_id;

        [MessagePackMember(11)]
        public int intimacy;

        [MessagePackMember(12)]
        public int stamina;

        [MessagePackMember(13)]
        public int[] attribute;

        [MessagePackMember(14)]
        public int[] weapon_type;

        [MessagePackMember(15)]
        public bool is_tower_stage;

        [MessagePackMember(16)]
        public GameEnum.StageQuestType quest_type;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// The mode record of a stage. `type` is a string, and `waves` is the only array in it.
    /// </summary>
    [Serializable]
    public class StageModeResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public string type;

        [MessagePackMember(1)]
        public int appropriate_level;

        [MessagePackMember(2)]
        public int exp;

        [MessagePackMember(3)]
        public int stamina;

        [MessagePackMember(4)]
        public StageModeWavesResponseData[] waves;

        [MessagePackMember(5)]
        public string story_data_id;

        [MessagePackMember(6)]
        public string lose_tip;

        [MessagePackMember(7)]
        public bool is_no_continue;

        [MessagePackMember(8)]
        public bool is_no_support;

        [MessagePackMember(9)]
        public int key_item_quantity;

        [MessagePackMember(10)]
        public bool has_no_support_bonus;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// An empty `waves` becomes null, so a mode without waves arrives as null and callers must
        /// null-check before iterating.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(waves != null && waves.Length == 0) waves = null;
        }
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One wave, identified only by an enemy group set id string.
    /// </summary>
    [Serializable]
    public class StageModeWavesResponseData
    {
        [MessagePackMember(0)]
        public string enemy_group_set_id;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class TickerMasterResponseDto : ResponseMasterDtoBase
    {
        public TickerMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// One ticker row. `type` is a string, so any value decodes, and `conditions` is the shared
    /// `ConditionDto`.
    /// </summary>
    [Serializable]
    public class TickerMasterResponseData
    {
        [MessagePackMember(0)]
        public string type;

        [MessagePackMember(1)]
        public string text;

        [MessagePackMember(2)]
        public string ticker_id;

        [MessagePackMember(3)]
        public ConditionDto conditions;
    }
}
namespace Dalnomex.Api
{
    [Serializable]
    public class TipMasterResponseDto : ResponseMasterDtoBase
    {
        public TipMasterResponseData[] data;
    }
}
namespace Dalnomex.Api
{
    /// <summary>
    /// A list of tips grouped under a `tip_type` enum.
    /// </summary>
    [Serializable]
    public class TipMasterResponseData : ISerializationCallbackReceiver
    {
        [MessagePackMember(0)]
        public GameEnum.TipType tip_type;

        [MessagePackMember(1)]
        public TipListResponseData[] list;

        public void OnBeforeSerialize()
        {
        }
        /// <summary>
        /// An empty `list` becomes null, in the same way as the other normalized arrays in these
        /// master records.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if(list != null && list.Length == 0) list = null;
        }
    }
}

/*
 * Lays out the stage score response for MsgPack: the player's own score and grade, a top list and
 * a latest list of entries, and stage information covering the boss, boss skills, skill cards and
 * rewards per grade. Each list entry carries decks, and each deck holds a main card, sub cards and
 * abilities, nested down to stats, skill levels, effects, stamps and voices. The top-list and
 * latest-list branches are two separate class trees whose members and IDs match one for one, so a
 * change to one has to be repeated in the other. Every class is plain public fields with no logic.
 */
using System;
using MsgPack;
using MsgPack.Serialization;
using GameEnum;

namespace Dalnomex.Api
{
    /// <summary>
    /// Root object; every other class in this file is reached through its fields. On a freshly
    /// constructed instance the arrays and stage_info are null and score is 0, so a foreach over
    /// top_list or latest_list before they are set throws a NullReferenceException.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreResponseDto
    {
        /// <summary>
        /// プレイヤーのスコア
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int score;

        /// <summary>
        /// プレイヤーのグレード
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public QuestStageGrade grade;

        /// <summary>
        /// 上位リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public EventGetStageScoreTopListResponseData[] top_list;

        /// <summary>
        /// 最新リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public EventGetStageScoreLatestListResponseData[] latest_list;

        /// <summary>
        /// ステージ情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public EventGetStageScoreStageInfoResponseData stage_info;
    }

    /// <summary>
    /// Stage-level block reached through stage_info. boss is a single object, boss_skill_list and
    /// grade_reward_list are arrays of objects, and skill_card_list is an array of bare strings
    /// with no further structure.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreStageInfoResponseData
    {
        /// <summary>
        /// ステージ名
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string stage_name;

        /// <summary>
        /// ボス情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public EventGetStageScoreStageInfoBossResponseData boss;

        /// <summary>
        /// スキル情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public EventGetStageScoreStageInfoBossSkillListResponseData[] boss_skill_list;

        /// <summary>
        /// スキルカードリスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public string[] skill_card_list;

        /// <summary>
        /// 獲得報酬
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public EventGetStageScoreStageInfoGradeRewardListResponseData[] grade_reward_list;
    }

    /// <summary>
    /// Pairs one QuestStageGrade with one RewardDto, and several grades arrive as separate
    /// elements. Nothing in this type stops two elements from carrying the same grade, so a lookup
    /// by grade has to decide which match wins.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreStageInfoGradeRewardListResponseData
    {
        /// <summary>
        /// グレード
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public QuestStageGrade grade;

        /// <summary>
        /// 報酬
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public RewardDto rewards;
    }

    /// <summary>
    /// One boss skill held as three strings. No field ties an element to a position in the boss's
    /// skill_icon_resource_id_list.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreStageInfoBossSkillListResponseData
    {
        /// <summary>
        /// スキルアイコンリソースID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string icon_resource_id;

        /// <summary>
        /// スキル説明文
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string description;

        /// <summary>
        /// スキル名
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string name;
    }

    /// <summary>
    /// The two attribute fields are written as GameEnum.Attribute because this file also imports
    /// System, where a bare Attribute would be ambiguous with System.Attribute and fail to compile.
    /// attribute and week_attribute are independent values of the same enum. weak_weapon_types
    /// holds ints, while the abilities' weapon_type further down is a string, so comparing them
    /// needs a mapping that this code does not provide.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreStageInfoBossResponseData
    {
        /// <summary>
        /// キャラ属性
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public GameEnum.Attribute attribute;

        /// <summary>
        /// キャラ名
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string name;

        /// <summary>
        /// ボスのリソースアイコン
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string resource_icon;

        /// <summary>
        /// 現在の属性
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public GameEnum.Attribute week_attribute;

        /// <summary>
        /// ボスのスキル情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public string[] skill_icon_resource_id_list;

        /// <summary>
        /// ボスの特性情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public string[] valid_inherence_list;

        /// <summary>
        /// ボスの異常対象リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public string[] use_state_abnormal_list;

        /// <summary>
        /// ボスの弱点武器種
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public int[] weak_weapon_types;
    }

    /// <summary>
    /// One element of latest_list. Its twelve members and IDs match the top-list entry type
    /// exactly, but the two are unrelated classes, so neither can be assigned or cast to the other
    /// and code handling both must be written for each.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListResponseData
    {
        /// <summary>
        /// A string key; no format, and no uniqueness within the list, is enforced here.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_id;

        /// <summary>
        /// Plain flag, false on a new instance.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public bool is_supporter;

        /// <summary>
        /// Unsigned 64-bit, so it cannot be negative; mixing it with signed long values in
        /// arithmetic or comparisons needs an explicit cast.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ulong update;

        /// <summary>
        /// A signed int like the root score, so an entry's score compares directly with the
        /// player's own.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int score;

        /// <summary>
        /// A whole int, so a fractional percentage cannot be carried, and no range is enforced
        /// here.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int remain_hp_percentage;

        /// <summary>
        /// An int, so the largest value it can hold is 2,147,483,647.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int max_boss_damage;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int turn;

        /// <summary>
        /// Kept separately from max_boss_damage; nothing here checks that it is at least as large.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public int total_damage;

        /// <summary>
        /// Uses the same QuestStageGrade enum as the root grade and the reward entries, so all
        /// three compare without conversion.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public QuestStageGrade grade;

        /// <summary>
        /// An array, so one entry can carry several decks or none.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreLatestListDeckCardsResponseData[] deck_cards;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 10)]
        public string name;

        /// <summary>
        /// In MsgPack for CLI, ID 11 is this field's position when the object is packed as an
        /// array; giving it another ID shifts which field receives the packed value.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 11)]
        public int rank;
    }

    /// <summary>
    /// One deck: a single main card object plus arrays of sub cards and abilities, whose lengths
    /// come from the data and not from this type.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsResponseData
    {
        /// <summary>
        /// A single object, so a deck without a main card shows up as null here.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public EventGetStageScoreLatestListDeckCardsMainResponseData main;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public EventGetStageScoreLatestListDeckCardsSubResponseData[] sub;

        /// <summary>
        /// Abilities sit at deck level beside the cards, not inside a card, so nothing here links
        /// an ability to a particular card.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public EventGetStageScoreLatestListDeckCardsAbilitiesResponseData[] abilities;
    }

    /// <summary>
    /// One ability. main_effect is one object and sub_effects is an array of the same three-field
    /// shape, while time groups the create and update stamps.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsAbilitiesResponseData
    {
        /// <summary>
        /// A string, so slot values are not limited to numbers.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string slot;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string user_ability_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public AbilityRarity rarity;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        /// <summary>
        /// A string here, unlike the int array weak_weapon_types on the boss.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public string weapon_type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public string name;

        /// <summary>
        /// Separate from main_effect.value; nothing in this type combines the two.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int base_value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public EventGetStageScoreLatestListDeckCardsAbilitiesMainEffectResponseData main_effect;

        /// <summary>
        /// Null on a new instance, and it can be an empty array when an ability has no sub effects.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public EventGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData[] sub_effects;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreLatestListDeckCardsAbilitiesTimeResponseData time;

        /// <summary>
        /// A single id, whereas card types carry a resource_ids array.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 10)]
        public string resource_id;
    }

    /// <summary>
    /// Two ulong stamps; nothing here requires update to be no earlier than create.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsAbilitiesTimeResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public ulong create;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ulong update;
    }

    /// <summary>
    /// Has the same three members and IDs as the main-effect type, yet it is a distinct class, so
    /// the two cannot be stored in one typed array.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string effect_type;

        /// <summary>
        /// A bare int. value_type travels beside it as text, and this class interprets neither.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string value_type;
    }

    /// <summary>
    /// The single-effect counterpart of the sub-effect type, identical in shape.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsAbilitiesMainEffectResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string effect_type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string value_type;
    }

    /// <summary>
    /// A sub card has eight members where the main card has ten. It lacks ability_parameter and
    /// voice, so data that only the main card has has no place on a sub entry.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsSubResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string name;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        /// <summary>
        /// Kept as an int beside level, and no relation between the two is checked here.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int phase;

        /// <summary>
        /// Three fixed fields, skill1 to skill3, rather than an array, so a fourth skill level has
        /// no slot.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public EventGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData skill_levels;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public EventGetStageScoreLatestListDeckCardsSubParameterResponseData parameter;

        /// <summary>
        /// An array, as opposed to the single resource_id on abilities.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public string[] resource_ids;
    }

    /// <summary>
    /// Seven int stats with the same names and IDs as both parameter blocks on the main card, but a
    /// separate class.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsSubParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// The same three-field layout as the main card's skill-levels type.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int skill1;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int skill2;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int skill3;
    }

    /// <summary>
    /// Main card of a deck: it has everything a sub card has, plus ability_parameter and voice.
    /// parameter and ability_parameter share one seven-stat layout but are distinct types kept
    /// apart, and nothing here adds them together.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string name;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int phase;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public EventGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData skill_levels;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public EventGetStageScoreLatestListDeckCardsMainParameterResponseData parameter;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public EventGetStageScoreLatestListDeckCardsMainAbilityParameterResponseData ability_parameter;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public string[] resource_ids;

        /// <summary>
        /// Voices are grouped by BattleVoiceScene, each group holding its own array, so finding a
        /// voice takes a scene match and then a BattleVoiceType match.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreLatestListDeckCardsMainVoiceResponseData[] voice;
    }

    /// <summary>
    /// One scene group; nothing stops two groups from having the same scene.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainVoiceResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public BattleVoiceScene scene;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public EventGetStageScoreLatestListDeckCardsMainVoiceVoicesResponseData[] voices;
    }

    /// <summary>
    /// Pairs a BattleVoiceType with a voice_id string; duplicates of a type within one group are
    /// not prevented.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainVoiceVoicesResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public BattleVoiceType type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string voice_id;
    }

    /// <summary>
    /// The same seven stats and IDs as parameter, kept as its own class.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainAbilityParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// The main card's seven-stat parameter block, identical in layout to the sub card's parameter
    /// type.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// Three fixed skill slots, as on sub cards.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int skill1;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int skill2;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int skill3;
    }

    /// <summary>
    /// One element of top_list, mirroring the latest-list entry field for field, including
    /// deck_cards, name and rank. The player's own score and grade live on the root object, not in
    /// this list.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListResponseData
    {
        /// <summary>
        /// A string id, as in the latest-list entry; nothing here says whether the same user may
        /// appear in both lists.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public bool is_supporter;

        /// <summary>
        /// Unsigned 64-bit, matching update in the latest-list entry.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ulong update;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int score;

        /// <summary>
        /// The same whole-int percentage as in the latest list.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int remain_hp_percentage;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int max_boss_damage;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int turn;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public int total_damage;

        /// <summary>
        /// Uses QuestStageGrade like every other grade field in this file.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public QuestStageGrade grade;

        /// <summary>
        /// Typed to the top-list deck branch, so latest-list deck objects cannot be placed here.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreTopListDeckCardsResponseData[] deck_cards;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 10)]
        public string name;

        /// <summary>
        /// An int with no range enforced, 0 on a new instance.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 11)]
        public int rank;
    }

    /// <summary>
    /// Top-list deck: one main card object plus arrays of sub cards and abilities, mirroring the
    /// latest-list deck.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public EventGetStageScoreTopListDeckCardsMainResponseData main;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public EventGetStageScoreTopListDeckCardsSubResponseData[] sub;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public EventGetStageScoreTopListDeckCardsAbilitiesResponseData[] abilities;
    }

    /// <summary>
    /// Top-list ability, with the same eleven members and IDs as its latest-list twin.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsAbilitiesResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string slot;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string user_ability_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public AbilityRarity rarity;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        /// <summary>
        /// A string weapon type, as on the latest-list ability.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public string weapon_type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public string name;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int base_value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public EventGetStageScoreTopListDeckCardsAbilitiesMainEffectResponseData main_effect;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public EventGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData[] sub_effects;

        /// <summary>
        /// Holds the create and update stamps for this ability.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreTopListDeckCardsAbilitiesTimeResponseData time;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 10)]
        public string resource_id;
    }

    /// <summary>
    /// Two ulong stamps with no ordering enforced between them.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsAbilitiesTimeResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public ulong create;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public ulong update;
    }

    /// <summary>
    /// A sub effect with effect_type, an int value and value_type, in the same shape as the main
    /// effect.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string effect_type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string value_type;
    }

    /// <summary>
    /// Main-effect counterpart, with a layout identical to the sub-effect type.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsAbilitiesMainEffectResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string effect_type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int value;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string value_type;
    }

    /// <summary>
    /// Top-list sub card; like its latest-list twin, it lacks the main card's ability_parameter and
    /// voice.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsSubResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string name;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int phase;

        /// <summary>
        /// Three fixed skill slots, not an array.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public EventGetStageScoreTopListDeckCardsSubSkillLevelsResponseData skill_levels;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public EventGetStageScoreTopListDeckCardsSubParameterResponseData parameter;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public string[] resource_ids;
    }

    /// <summary>
    /// Seven int stats at IDs 0 to 6, the same as every parameter block in this file.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsSubParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// Three int skill levels at IDs 0 to 2.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsSubSkillLevelsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int skill1;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int skill2;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int skill3;
    }

    /// <summary>
    /// Top-list main card, with the same ten members as the latest-list main card.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public string user_card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string card_id;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public string name;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int level;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int phase;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public EventGetStageScoreTopListDeckCardsMainSkillLevelsResponseData skill_levels;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public EventGetStageScoreTopListDeckCardsMainParameterResponseData parameter;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 7)]
        public EventGetStageScoreTopListDeckCardsMainAbilityParameterResponseData ability_parameter;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 8)]
        public string[] resource_ids;

        /// <summary>
        /// Grouped by scene, with each group holding its own voices array.
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 9)]
        public EventGetStageScoreTopListDeckCardsMainVoiceResponseData[] voice;
    }

    /// <summary>
    /// Scene group; duplicate scenes are not prevented.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainVoiceResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public BattleVoiceScene scene;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public EventGetStageScoreTopListDeckCardsMainVoiceVoicesResponseData[] voices;
    }

    /// <summary>
    /// A BattleVoiceType and voice_id pair.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainVoiceVoicesResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public BattleVoiceType type;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public string voice_id;
    }

    /// <summary>
    /// A seven-stat block with the same layout as parameter.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainAbilityParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// Base stats of the top-list main card, as seven ints.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainParameterResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int health;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int attack;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int defense;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 3)]
        public int speed;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 4)]
        public int critical_rate;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 5)]
        public int agility;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 6)]
        public int accuracy;
    }

    /// <summary>
    /// Three fixed skill-level slots.
    /// </summary>
    [Serializable]
    public class EventGetStageScoreTopListDeckCardsMainSkillLevelsResponseData
    {
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public int skill1;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public int skill2;

        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public int skill3;
    }
}

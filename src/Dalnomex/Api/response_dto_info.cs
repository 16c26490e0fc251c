/*
 * Defines plain data records that the MessagePack serializer fills from response messages:
 * seven-stat and skill-level records for supporter cards, and the results of three tower calls
 * (one tower's totals, a ranking list, and one stage's scores). Every class holds only public
 * fields, and each field carries a MessagePackMemberAttribute index that fixes its place in the
 * packed message, so the index decides which value lands in which field. Types nest by reference.
 * A stage score holds top and latest run lists, each run holds deck cards, and each deck card
 * splits into a main card, sub cards and abilities, each with its own stats, skill levels,
 * effects, voices and times. No class has behavior, validation or defaults beyond the language's
 * zeros and nulls, so callers must check nested references and arrays before reading through them.
 */
namespace Dalnomex.Api
{
	/// <summary>
	/// Seven int stats at indices 0 through 6; the plain parameter record below has the same
	/// layout, but they are separate types, so editing one leaves the other as it is.
	/// </summary>
	[System.Serializable]
	public class SupporterListSupportersCardMainAbilityParameterResponseData
	{
		/// <summary>
		/// The index, not the field name or its position in the source, selects the value; giving a
		/// field a different index makes it read another slot of the message, and two same-typed
		/// fields with swapped indices would compile and exchange values silently.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Same seven stats and the same indices as the ability parameter record; values are copied
	/// straight into int fields with no range check, so whatever the message carries, including
	/// negatives, arrives unchanged.
	/// </summary>
	[System.Serializable]
	public class SupporterListSupportersCardMainParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Holds three skill levels in fixed named fields rather than in an array, so a fourth skill
	/// would need a new indexed field; several skill-level records in the tower types repeat this
	/// exact shape.
	/// </summary>
	[System.Serializable]
	public class SupporterListSupportersCardMainSkillLevelsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int skill3;
	}

	/// <summary>
	/// Result of looking up one tower: two string identifiers, three int totals at indices 2 to 4,
	/// and the received rank reward record at index 5.
	/// </summary>
	[System.Serializable]
	public class TowerGetByTowerIdResponseDto
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string tower_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string tower_story_id;
		/// <summary>
		/// total_rank, total_score and total_count are all int at adjacent indices, so a shifted
		/// index would move a number into the wrong total without any type error.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int total_rank;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int total_score;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int total_count;
		/// <summary>
		/// A new instance holds null here until the serializer sets it, so code reading name,
		/// rewards or threshold must first check that this reference is present.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetByTowerIdReceivedRankRewardResponseData received_rank_reward;
	}

	/// <summary>
	/// Pairs a reward name and its RewardDto contents with the threshold record that bounds it.
	/// </summary>
	[System.Serializable]
	public class TowerGetByTowerIdReceivedRankRewardResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public RewardDto rewards;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public TowerGetByTowerIdReceivedRankRewardThresholdResponseData threshold;
	}

	/// <summary>
	/// Two int bounds for the rank reward; this class does not check that lower_limit is at most
	/// upper_limit, so compare them as received.
	/// </summary>
	[System.Serializable]
	public class TowerGetByTowerIdReceivedRankRewardThresholdResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int upper_limit;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int lower_limit;
	}

	/// <summary>
	/// Wraps the ranking as one array; entries keep the order the message lists them in, since
	/// nothing here sorts them, and the array is null on a fresh instance.
	/// </summary>
	[System.Serializable]
	public class TowerGetRankingResponseDto
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public TowerGetRankingListResponseData[] list;
	}

	/// <summary>
	/// One ranking entry: the user's id and name, two int position fields, a score, and the card
	/// shown for that user.
	/// </summary>
	[System.Serializable]
	public class TowerGetRankingListResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string name;
		/// <summary>
		/// rank and ranking are distinct members at indices 2 and 3; both are int, so exchanging
		/// their indices would swap the values with no compile error.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int rank;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int ranking;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int score;
		/// <summary>
		/// Card snapshot for the entry; null until set, so guard it before reading skill_levels or
		/// time through it.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetRankingListCardResponseData card;
	}

	/// <summary>
	/// A ranking entry's card: two ids, exp, level and phase as ints, a locked flag, then nested
	/// skill levels and time records.
	/// </summary>
	[System.Serializable]
	public class TowerGetRankingListCardResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int exp;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int phase;
		/// <summary>
		/// A bool defaults to false on a new instance, so an unset flag reads as unlocked.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public bool locked;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public TowerGetRankingListCardSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public TowerGetRankingListCardTimeResponseData time;
	}

	/// <summary>
	/// Two unsigned 64-bit values; this code sets no unit or epoch for them, so any conversion to a
	/// date must follow the sending side's convention.
	/// </summary>
	[System.Serializable]
	public class TowerGetRankingListCardTimeResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public ulong create;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public ulong update;
	}

	/// <summary>
	/// Three skill levels in fixed fields, the same shape as the supporter skill-level record but a
	/// separate type.
	/// </summary>
	[System.Serializable]
	public class TowerGetRankingListCardSkillLevelsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int skill3;
	}

	/// <summary>
	/// Stage score result: the caller's own score and QuestStageGrade at indices 0 and 1, top and
	/// latest run lists, and the stage's static info.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreResponseDto
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int score;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public GameEnum.QuestStageGrade grade;
		/// <summary>
		/// top_list and latest_list use different element types whose fields and indices match one
		/// for one; code that handles both must be written twice or convert between them.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public TowerGetStageScoreTopListResponseData[] top_list;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public TowerGetStageScoreLatestListResponseData[] latest_list;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public TowerGetStageScoreStageInfoResponseData stage_info;
	}

	/// <summary>
	/// Static stage details: the name, one boss record, arrays of boss skills and skill card ids,
	/// and a reward entry per grade.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreStageInfoResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string stage_name;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public TowerGetStageScoreStageInfoBossResponseData boss;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public TowerGetStageScoreStageInfoBossSkillListResponseData[] boss_skill_list;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public string[] skill_card_list;
		/// <summary>
		/// Each element pairs a QuestStageGrade with a RewardDto; nothing here forces grades to be
		/// unique or in order across the array.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public TowerGetStageScoreStageInfoGradeRewardListResponseData[] grade_reward_list;
	}

	[System.Serializable]
	public class TowerGetStageScoreStageInfoGradeRewardListResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.QuestStageGrade grade;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public RewardDto rewards;
	}

	/// <summary>
	/// Display strings for one boss skill, in the order icon resource id, description, name; all
	/// three are strings, so the indices alone keep them apart.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreStageInfoBossSkillListResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string icon_resource_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string description;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string name;
	}

	/// <summary>
	/// Boss description: two GameEnum.Attribute values, a name and icon, three string arrays, and
	/// an int array of weapon types.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreStageInfoBossResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.Attribute attribute;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string resource_icon;
		/// <summary>
		/// week_attribute and attribute share one enum type, at indices 3 and 0, so a wrong index
		/// would go unnoticed at compile time.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public GameEnum.Attribute week_attribute;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public string[] skill_icon_resource_id_list;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public string[] valid_inherence_list;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public string[] use_state_abnormal_list;
		/// <summary>
		/// Unlike the string arrays above it, weak_weapon_types is a raw int array, so its values
		/// are not bound to any enum in this code.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public int[] weak_weapon_types;
	}

	/// <summary>
	/// One recent run with eleven fields at indices 0 to 10; name and rank sit last, after
	/// deck_cards, so the packed order does not follow any grouping by meaning.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public ulong update;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int score;
		/// <summary>
		/// remain_hp_percentage, max_boss_damage, turn and total_damage are adjacent ints, so their
		/// indices must stay matched to the sender's order.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int remain_hp_percentage;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int max_boss_damage;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int turn;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int total_damage;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public GameEnum.QuestStageGrade grade;
		/// <summary>
		/// One entry per deck used in the run; null on a fresh instance and possibly empty.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public TowerGetStageScoreLatestListDeckCardsResponseData[] deck_cards;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(10)]
		public int rank;
	}

	/// <summary>
	/// A deck of the latest list: one main card, an array of sub cards and an array of abilities.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public TowerGetStageScoreLatestListDeckCardsMainResponseData main;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public TowerGetStageScoreLatestListDeckCardsSubResponseData[] sub;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public TowerGetStageScoreLatestListDeckCardsAbilitiesResponseData[] abilities;
	}

	/// <summary>
	/// An equipped ability: slot and id strings, rarity, level, weapon type as a string, a base
	/// value, then one main effect, several sub effects, a time record and a resource id.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsAbilitiesResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string slot;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string user_ability_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public GameEnum.AbilityRarity rarity;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public string weapon_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int base_value;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public TowerGetStageScoreLatestListDeckCardsAbilitiesMainEffectResponseData main_effect;
		/// <summary>
		/// main_effect is a single reference while sub_effects is an array, even though both
		/// element types have the same three fields.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public TowerGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData[] sub_effects;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public TowerGetStageScoreLatestListDeckCardsAbilitiesTimeResponseData time;
		[MsgPack.Serialization.MessagePackMemberAttribute(10)]
		public string resource_id;
	}

	/// <summary>
	/// Create and update values for the ability, as unsigned 64-bit numbers laid out like the other
	/// time records.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsAbilitiesTimeResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public ulong create;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public ulong update;
	}

	/// <summary>
	/// Effect type, int value and a value_type string kept beside the value; this class does not
	/// interpret value_type.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string effect_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int value;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string value_type;
	}

	/// <summary>
	/// Same three-field layout as the sub effect record, kept as its own type for the single main
	/// effect.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsAbilitiesMainEffectResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string effect_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int value;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string value_type;
	}

	/// <summary>
	/// A sub card stops at index 7 with resource_ids; unlike the main card it has no
	/// ability_parameter or voice fields.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsSubResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public TowerGetStageScoreLatestListDeckCardsSubParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public string[] resource_ids;
	}

	/// <summary>
	/// Seven stats for a sub card, laid out exactly like every other parameter record in this file.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsSubParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Three skill levels for a sub card in fixed fields.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsSubSkillLevelsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int skill3;
	}

	/// <summary>
	/// Main card with ten fields at indices 0 to 9: the sub card's fields plus ability_parameter at
	/// 7 and voice at 9, with resource_ids moved to 8.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public TowerGetStageScoreLatestListDeckCardsMainParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public TowerGetStageScoreLatestListDeckCardsMainAbilityParameterResponseData ability_parameter;
		/// <summary>
		/// resource_ids is index 8 here but index 7 in the sub card, so the two card types cannot
		/// share one index layout.
		/// </summary>
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public string[] resource_ids;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public TowerGetStageScoreLatestListDeckCardsMainVoiceResponseData[] voice;
	}

	/// <summary>
	/// Groups voices by one BattleVoiceScene; each scene holds its own array of typed voice ids.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainVoiceResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.BattleVoiceScene scene;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public TowerGetStageScoreLatestListDeckCardsMainVoiceVoicesResponseData[] voices;
	}

	/// <summary>
	/// A single voice: its BattleVoiceType and a voice_id string.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainVoiceVoicesResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.BattleVoiceType type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string voice_id;
	}

	/// <summary>
	/// Ability-derived stats for the main card, with the same seven fields and indices as its plain
	/// parameter record.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainAbilityParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Plain stats for the main card; kept separate from the ability parameters so both sets arrive
	/// side by side.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Three skill levels for the main card in fixed fields.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreLatestListDeckCardsMainSkillLevelsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int skill3;
	}

	/// <summary>
	/// A top run record; it mirrors the latest run record field for field and index for index,
	/// including name and rank at 9 and 10.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public ulong update;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int score;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int remain_hp_percentage;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int max_boss_damage;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int turn;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int total_damage;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public GameEnum.QuestStageGrade grade;
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public TowerGetStageScoreTopListDeckCardsResponseData[] deck_cards;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(10)]
		public int rank;
	}

	/// <summary>
	/// A deck of the top list: main card, sub card array and ability array, in the same order as
	/// the latest list's deck.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public TowerGetStageScoreTopListDeckCardsMainResponseData main;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public TowerGetStageScoreTopListDeckCardsSubResponseData[] sub;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public TowerGetStageScoreTopListDeckCardsAbilitiesResponseData[] abilities;
	}

	/// <summary>
	/// An ability in a top-list deck, with the same eleven-field layout as the latest-list ability.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsAbilitiesResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string slot;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string user_ability_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public GameEnum.AbilityRarity rarity;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public string weapon_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int base_value;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public TowerGetStageScoreTopListDeckCardsAbilitiesMainEffectResponseData main_effect;
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public TowerGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData[] sub_effects;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public TowerGetStageScoreTopListDeckCardsAbilitiesTimeResponseData time;
		[MsgPack.Serialization.MessagePackMemberAttribute(10)]
		public string resource_id;
	}

	/// <summary>
	/// Create and update values for a top-list ability, as unsigned 64-bit numbers.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsAbilitiesTimeResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public ulong create;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public ulong update;
	}

	/// <summary>
	/// Sub effect record for top-list abilities; an int value with a value_type string that this
	/// code does not interpret.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string effect_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int value;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string value_type;
	}

	/// <summary>
	/// Main effect record for top-list abilities, with the same three indices as the sub effect
	/// record.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsAbilitiesMainEffectResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string effect_type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int value;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string value_type;
	}

	/// <summary>
	/// A top-list sub card, ending at index 7 with resource_ids, the same as the latest-list sub
	/// card.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsSubResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetStageScoreTopListDeckCardsSubSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public TowerGetStageScoreTopListDeckCardsSubParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public string[] resource_ids;
	}

	/// <summary>
	/// Seven stats for a top-list sub card, with the layout shared by every parameter record here.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsSubParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}

	/// <summary>
	/// Three skill levels for a top-list sub card.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsSubSkillLevelsResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int skill3;
	}

	/// <summary>
	/// A top-list main card with ten fields; voice at index 9 and resource_ids at 8, as in the
	/// latest-list main card.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public string name;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public TowerGetStageScoreTopListDeckCardsMainSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public TowerGetStageScoreTopListDeckCardsMainParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMemberAttribute(7)]
		public TowerGetStageScoreTopListDeckCardsMainAbilityParameterResponseData ability_parameter;
		[MsgPack.Serialization.MessagePackMemberAttribute(8)]
		public string[] resource_ids;
		[MsgPack.Serialization.MessagePackMemberAttribute(9)]
		public TowerGetStageScoreTopListDeckCardsMainVoiceResponseData[] voice;
	}

	/// <summary>
	/// Voices of the top-list main card grouped under one BattleVoiceScene.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainVoiceResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.BattleVoiceScene scene;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public TowerGetStageScoreTopListDeckCardsMainVoiceVoicesResponseData[] voices;
	}

	/// <summary>
	/// One typed voice id for the top-list main card.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainVoiceVoicesResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public GameEnum.BattleVoiceType type;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public string voice_id;
	}

	/// <summary>
	/// Ability-derived stats for the top-list main card; the last of the parameter records, again
	/// at indices 0 through 6.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainAbilityParameterResponseData
	{
		[MsgPack.Serialization.MessagePackMemberAttribute(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMemberAttribute(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMemberAttribute(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMemberAttribute(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMemberAttribute(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMemberAttribute(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMemberAttribute(6)]
		public int accuracy;
	}
}

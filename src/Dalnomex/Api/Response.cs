/*
 * Plain data classes that a MessagePack deserializer fills from server replies about arena rivals
 * and battle setup, stage models, banners, billing products, box gacha state and draws, and card
 * status changes. The classes hold only public fields and link to one another by reference, so one
 * reply becomes a tree of these objects. Each field carries a MessagePackMember index that fixes
 * its slot in the packed data, and in every class the indexes run from 0 upward with no gaps.
 * Renumbering or reordering an index changes which packed value lands in which field. None of
 * these classes checks its data, so readers must handle null nested objects or arrays and any
 * out-of-range numbers themselves.
 */
using MsgPack.Serialization;
namespace Dalnomex.Api {
	/// <summary>
	/// Rival card set with one fully described main card and an array of sub cards; the sub array
	/// may come back null or empty, so loops over it need a guard.
	/// </summary>
	[System.Serializable]
	public class ArenaGetRivalsRivalsCardsResponseData {
		[MessagePackMember (0)]
		public ArenaGetRivalsRivalsCardsMainResponseData main;
		[MessagePackMember (1)]
		public ArenaGetRivalsRivalsCardsSubResponseData[] sub;
	} // class ArenaGetRivalsRivalsCardsResponseData
	/// <summary>
	/// Holds only the two identifiers, and they sit at the same indexes 0 and 1 as in the main card
	/// class, so code that needs just ids can read either class the same way.
	/// </summary>
	[System.Serializable]
	public class ArenaGetRivalsRivalsCardsSubResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
	} // class ArenaGetRivalsRivalsCardsSubResponseData
	/// <summary>
	/// Only the main card carries level, exp, phase, the locked flag, timestamps and skill levels;
	/// time and skill_levels are references and stay null when the packed data has nil for them.
	/// </summary>
	[System.Serializable]
	public class ArenaGetRivalsRivalsCardsMainResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
		[MessagePackMember (2)]
		public int level;
		[MessagePackMember (3)]
		public int exp;
		[MessagePackMember (4)]
		public int phase;
		[MessagePackMember (5)]
		public bool locked;
		[MessagePackMember (6)]
		public ArenaGetRivalsRivalsCardsMainTimeResponseData time;
		[MessagePackMember (7)]
		public ArenaGetRivalsRivalsCardsMainSkillLevelsResponseData skill_levels;
	} // class ArenaGetRivalsRivalsCardsMainResponseData
	/// <summary>
	/// Skill levels are three fixed fields rather than an array, so a fourth skill would need a new
	/// field at index 3 and a matching change on the sending side.
	/// </summary>
	[System.Serializable]
	public class ArenaGetRivalsRivalsCardsMainSkillLevelsResponseData {
		[MessagePackMember (0)]
		public int skill1;
		[MessagePackMember (1)]
		public int skill2;
		[MessagePackMember (2)]
		public int skill3;
	} // class ArenaGetRivalsRivalsCardsMainSkillLevelsResponseData
	/// <summary>
	/// Both values are unsigned 64-bit integers kept exactly as received; this class does no
	/// conversion, and unsigned fields cannot carry a negative value.
	/// </summary>
	[System.Serializable]
	public class ArenaGetRivalsRivalsCardsMainTimeResponseData {
		[MessagePackMember (0)]
		public ulong create;
		[MessagePackMember (1)]
		public ulong update;
	} // class ArenaGetRivalsRivalsCardsMainTimeResponseData
	/// <summary>
	/// Start placement for one character; position and angle use two separate classes with the same
	/// x, y, z float layout, so C# will not let one be assigned to the other.
	/// </summary>
	[System.Serializable]
	public class ArenaStartCharacterPositionListResponseData {
		[MessagePackMember (0)]
		public ArenaStartCharacterPositionListPositionResponseData position;
		[MessagePackMember (1)]
		public ArenaStartCharacterPositionListAngleResponseData angle;
	} // class ArenaStartCharacterPositionListResponseData
	/// <summary>
	/// Angle as three floats; nothing here says whether they are degrees or radians, so keep any
	/// conversion consistent with existing readers.
	/// </summary>
	[System.Serializable]
	public class ArenaStartCharacterPositionListAngleResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartCharacterPositionListAngleResponseData
	/// <summary>
	/// Same three-float layout as the angle class at index order x, y, z.
	/// </summary>
	[System.Serializable]
	public class ArenaStartCharacterPositionListPositionResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartCharacterPositionListPositionResponseData
	/// <summary>
	/// One stage model entry; besides the ids and the is_arena_model flag it carries four vectors,
	/// a static position and angle plus an animation position and angle, each at its own index from
	/// 3 to 6.
	/// </summary>
	[System.Serializable]
	public class ArenaStartStageModelResponseData {
		[MessagePackMember (0)]
		public string stage_model_id;
		[MessagePackMember (1)]
		public bool is_arena_model;
		[MessagePackMember (2)]
		public string resource_id;
		[MessagePackMember (3)]
		public ArenaStartStageModelPositionResponseData position;
		[MessagePackMember (4)]
		public ArenaStartStageModelAngleResponseData angle;
		[MessagePackMember (5)]
		public ArenaStartStageModelAnimationPositionResponseData animation_position;
		[MessagePackMember (6)]
		public ArenaStartStageModelAnimationAngleResponseData animation_angle;
	} // class ArenaStartStageModelResponseData
	/// <summary>
	/// Four vector classes follow with the same x, y, z layout; they are distinct types, so a
	/// shared helper needs overloads or field-by-field copying.
	/// </summary>
	[System.Serializable]
	public class ArenaStartStageModelAnimationAngleResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartStageModelAnimationAngleResponseData
	/// <summary>
	/// Animation position, packed as x, y, z at indexes 0 to 2.
	/// </summary>
	[System.Serializable]
	public class ArenaStartStageModelAnimationPositionResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartStageModelAnimationPositionResponseData
	/// <summary>
	/// Static angle for the stage model, same three-float layout.
	/// </summary>
	[System.Serializable]
	public class ArenaStartStageModelAngleResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartStageModelAngleResponseData
	/// <summary>
	/// Static position for the stage model, same three-float layout.
	/// </summary>
	[System.Serializable]
	public class ArenaStartStageModelPositionResponseData {
		[MessagePackMember (0)]
		public float x;
		[MessagePackMember (1)]
		public float y;
		[MessagePackMember (2)]
		public float z;
	} // class ArenaStartStageModelPositionResponseData
	/// <summary>
	/// Rival team at battle start, one main card plus sub cards; the sub cards here carry stats,
	/// unlike the rival list classes above, which give sub cards only ids.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsResponseData {
		[MessagePackMember (0)]
		public ArenaStartRivalCardsMainResponseData main;
		[MessagePackMember (1)]
		public ArenaStartRivalCardsSubResponseData[] sub;
	} // class ArenaStartRivalCardsResponseData
	/// <summary>
	/// Sub card without ability_parameter or voice, so index 7 here is resource_ids while index 7
	/// in the main card class is ability_parameter; the same index means different fields across
	/// these two classes.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsSubResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
		[MessagePackMember (2)]
		public string name;
		[MessagePackMember (3)]
		public int level;
		[MessagePackMember (4)]
		public int phase;
		[MessagePackMember (5)]
		public ArenaStartRivalCardsSubSkillLevelsResponseData skill_levels;
		[MessagePackMember (6)]
		public ArenaStartRivalCardsSubParameterResponseData parameter;
		[MessagePackMember (7)]
		public string[] resource_ids;
	} // class ArenaStartRivalCardsSubResponseData
	/// <summary>
	/// Seven integer stats in the order health, attack, defense, speed, critical_rate, agility,
	/// accuracy; the same order is used by every parameter and ability parameter class in this
	/// file.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsSubParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartRivalCardsSubParameterResponseData
	/// <summary>
	/// Three fixed skill level slots, same shape as the other skill level classes.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsSubSkillLevelsResponseData {
		[MessagePackMember (0)]
		public int skill1;
		[MessagePackMember (1)]
		public int skill2;
		[MessagePackMember (2)]
		public int skill3;
	} // class ArenaStartRivalCardsSubSkillLevelsResponseData
	/// <summary>
	/// Full rival main card; indexes 0 to 6 line up with the sub card, then ability_parameter,
	/// resource_ids and voice follow at 7, 8 and 9.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
		[MessagePackMember (2)]
		public string name;
		[MessagePackMember (3)]
		public int level;
		[MessagePackMember (4)]
		public int phase;
		[MessagePackMember (5)]
		public ArenaStartRivalCardsMainSkillLevelsResponseData skill_levels;
		[MessagePackMember (6)]
		public ArenaStartRivalCardsMainParameterResponseData parameter;
		[MessagePackMember (7)]
		public ArenaStartRivalCardsMainAbilityParameterResponseData ability_parameter;
		[MessagePackMember (8)]
		public string[] resource_ids;
		[MessagePackMember (9)]
		public ArenaStartRivalCardsMainVoiceResponseData[] voice;
	} // class ArenaStartRivalCardsMainResponseData
	/// <summary>
	/// Voice lines grouped by battle scene; each group holds an array of voices, so one scene can
	/// list several entries, and the arrays may be empty or null.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainVoiceResponseData {
		[MessagePackMember (0)]
		public GameEnum.BattleVoiceScene scene;
		[MessagePackMember (1)]
		public ArenaStartRivalCardsMainVoiceVoicesResponseData[] voices;
	} // class ArenaStartRivalCardsMainVoiceResponseData
	/// <summary>
	/// A single voice entry pairing a BattleVoiceType with its voice id string.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainVoiceVoicesResponseData {
		[MessagePackMember (0)]
		public GameEnum.BattleVoiceType type;
		[MessagePackMember (1)]
		public string voice_id;
	} // class ArenaStartRivalCardsMainVoiceVoicesResponseData
	/// <summary>
	/// Same seven stats as the base parameter class, kept in a separate field so both sets can be
	/// read side by side.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainAbilityParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartRivalCardsMainAbilityParameterResponseData
	/// <summary>
	/// Base stat block for the rival main card, same layout as the ability block at 220.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartRivalCardsMainParameterResponseData
	/// <summary>
	/// Skill levels for the rival main card, three fixed slots.
	/// </summary>
	[System.Serializable]
	public class ArenaStartRivalCardsMainSkillLevelsResponseData {
		[MessagePackMember (0)]
		public int skill1;
		[MessagePackMember (1)]
		public int skill2;
		[MessagePackMember (2)]
		public int skill3;
	} // class ArenaStartRivalCardsMainSkillLevelsResponseData
	/// <summary>
	/// Player deck at battle start; these deck classes mirror the rival card classes field for
	/// field and index for index, but they are separate types, so a layout change made to one set
	/// does not carry over to the other.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsResponseData {
		[MessagePackMember (0)]
		public ArenaStartDeckCardsMainResponseData main;
		[MessagePackMember (1)]
		public ArenaStartDeckCardsSubResponseData[] sub;
	} // class ArenaStartDeckCardsResponseData
	/// <summary>
	/// Deck sub card, missing ability_parameter and voice just like the rival sub card.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsSubResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
		[MessagePackMember (2)]
		public string name;
		[MessagePackMember (3)]
		public int level;
		[MessagePackMember (4)]
		public int phase;
		[MessagePackMember (5)]
		public ArenaStartDeckCardsSubSkillLevelsResponseData skill_levels;
		[MessagePackMember (6)]
		public ArenaStartDeckCardsSubParameterResponseData parameter;
		[MessagePackMember (7)]
		public string[] resource_ids;
	} // class ArenaStartDeckCardsSubResponseData
	/// <summary>
	/// Deck sub card stats in the shared seven-field order.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsSubParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartDeckCardsSubParameterResponseData
	/// <summary>
	/// Deck sub card skill levels, three slots.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsSubSkillLevelsResponseData {
		[MessagePackMember (0)]
		public int skill1;
		[MessagePackMember (1)]
		public int skill2;
		[MessagePackMember (2)]
		public int skill3;
	} // class ArenaStartDeckCardsSubSkillLevelsResponseData
	/// <summary>
	/// Deck main card with the same ten slots as the rival main card.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainResponseData {
		[MessagePackMember (0)]
		public string user_card_id;
		[MessagePackMember (1)]
		public string card_id;
		[MessagePackMember (2)]
		public string name;
		[MessagePackMember (3)]
		public int level;
		[MessagePackMember (4)]
		public int phase;
		[MessagePackMember (5)]
		public ArenaStartDeckCardsMainSkillLevelsResponseData skill_levels;
		[MessagePackMember (6)]
		public ArenaStartDeckCardsMainParameterResponseData parameter;
		[MessagePackMember (7)]
		public ArenaStartDeckCardsMainAbilityParameterResponseData ability_parameter;
		[MessagePackMember (8)]
		public string[] resource_ids;
		[MessagePackMember (9)]
		public ArenaStartDeckCardsMainVoiceResponseData[] voice;
	} // class ArenaStartDeckCardsMainResponseData
	/// <summary>
	/// Deck voice groups keyed by scene, each with an array of voices.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainVoiceResponseData {
		[MessagePackMember (0)]
		public GameEnum.BattleVoiceScene scene;
		[MessagePackMember (1)]
		public ArenaStartDeckCardsMainVoiceVoicesResponseData[] voices;
	} // class ArenaStartDeckCardsMainVoiceResponseData
	/// <summary>
	/// One deck voice entry, type plus id.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainVoiceVoicesResponseData {
		[MessagePackMember (0)]
		public GameEnum.BattleVoiceType type;
		[MessagePackMember (1)]
		public string voice_id;
	} // class ArenaStartDeckCardsMainVoiceVoicesResponseData
	/// <summary>
	/// Deck main card ability stats, same order as the base stats.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainAbilityParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartDeckCardsMainAbilityParameterResponseData
	/// <summary>
	/// Deck main card base stats.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainParameterResponseData {
		[MessagePackMember (0)]
		public int health;
		[MessagePackMember (1)]
		public int attack;
		[MessagePackMember (2)]
		public int defense;
		[MessagePackMember (3)]
		public int speed;
		[MessagePackMember (4)]
		public int critical_rate;
		[MessagePackMember (5)]
		public int agility;
		[MessagePackMember (6)]
		public int accuracy;
	} // class ArenaStartDeckCardsMainParameterResponseData
	/// <summary>
	/// Deck main card skill levels.
	/// </summary>
	[System.Serializable]
	public class ArenaStartDeckCardsMainSkillLevelsResponseData {
		[MessagePackMember (0)]
		public int skill1;
		[MessagePackMember (1)]
		public int skill2;
		[MessagePackMember (2)]
		public int skill3;
	} // class ArenaStartDeckCardsMainSkillLevelsResponseData
	/// <summary>
	/// A single banner with its image path and a link object that may be null.
	/// </summary>
	[System.Serializable]
	public class BannerGetResponseDto {
		[MessagePackMember (0)]
		public string banner_id;
		[MessagePackMember (1)]
		public string image_path;
		[MessagePackMember (2)]
		public BannerGetLinkResponseData link;
	} // class BannerGetResponseDto
	/// <summary>
	/// Link target with a BannerCategory and several id strings; mission_id at index 6 exists only
	/// here, since the list link class below stops at index 5.
	/// </summary>
	[System.Serializable]
	public class BannerGetLinkResponseData {
		[MessagePackMember (0)]
		public GameEnum.BannerCategory category;
		[MessagePackMember (1)]
		public string notice_id;
		[MessagePackMember (2)]
		public string event_id;
		[MessagePackMember (3)]
		public string gacha_series_id;
		[MessagePackMember (4)]
		public string large_category_id;
		[MessagePackMember (5)]
		public string small_category_id;
		[MessagePackMember (6)]
		public string mission_id;
	} // class BannerGetLinkResponseData
	/// <summary>
	/// Wrapper whose only field is the banner array; an empty list and a null list are different
	/// states for readers.
	/// </summary>
	[System.Serializable]
	public class BannerListResponseDto {
		[MessagePackMember (0)]
		public BannerListListResponseData[] list;
	} // class BannerListResponseDto
	/// <summary>
	/// Same first three fields as the single banner class, but the link uses the list link type.
	/// </summary>
	[System.Serializable]
	public class BannerListListResponseData {
		[MessagePackMember (0)]
		public string banner_id;
		[MessagePackMember (1)]
		public string image_path;
		[MessagePackMember (2)]
		public BannerListListLinkResponseData link;
	} // class BannerListListResponseData
	/// <summary>
	/// Link for list entries, with no mission_id field.
	/// </summary>
	[System.Serializable]
	public class BannerListListLinkResponseData {
		[MessagePackMember (0)]
		public GameEnum.BannerCategory category;
		[MessagePackMember (1)]
		public string notice_id;
		[MessagePackMember (2)]
		public string event_id;
		[MessagePackMember (3)]
		public string gacha_series_id;
		[MessagePackMember (4)]
		public string large_category_id;
		[MessagePackMember (5)]
		public string small_category_id;
	} // class BannerListListLinkResponseData
	/// <summary>
	/// Billing product list; the array sits in purchase_data at index 0.
	/// </summary>
	[System.Serializable]
	public class BillingListResponseDto {
		[MessagePackMember (0)]
		public BillingListResponseData[] purchase_data;
	} // class BillingListResponseDto
	/// <summary>
	/// One product; type is a plain int rather than an enum, and set_id holds an object of the set
	/// class rather than a string. start_time, end_time and buy_limit arrive as strings, so readers
	/// do any parsing.
	/// </summary>
	[System.Serializable]
	public class BillingListResponseData {
		[MessagePackMember (0)]
		public string product_id;
		[MessagePackMember (1)]
		public int type;
		[MessagePackMember (2)]
		public BillingListSetResponseData set_id;
		[MessagePackMember (3)]
		public int item_price;
		[MessagePackMember (4)]
		public string item_name;
		[MessagePackMember (5)]
		public int quantity;
		[MessagePackMember (6)]
		public int bonus;
		[MessagePackMember (7)]
		public int total;
		[MessagePackMember (8)]
		public string description;
		[MessagePackMember (9)]
		public string start_time;
		[MessagePackMember (10)]
		public string end_time;
		[MessagePackMember (11)]
		public string buy_limit;
	} // class BillingListResponseData
	/// <summary>
	/// Set entry with a reward type string, its own set_id string and an integer probability.
	/// </summary>
	[System.Serializable]
	public class BillingListSetResponseData {
		[MessagePackMember (0)]
		public string reward_type;
		[MessagePackMember (1)]
		public string set_id;
		[MessagePackMember (2)]
		public int probability;
	} // class BillingListSetResponseData
	/// <summary>
	/// Result of one box gacha draw; is_empty and is_next are separate flags, and rewards and gift
	/// are two distinct RewardDto slots, so both should be read.
	/// </summary>
	[System.Serializable]
	public class BoxgachaDrawResponseDto {
		[MessagePackMember (0)]
		public bool is_empty;
		[MessagePackMember (1)]
		public bool is_next;
		[MessagePackMember (2)]
		public RewardDto rewards;
		[MessagePackMember (3)]
		public RewardDto gift;
		[MessagePackMember (4)]
		public ConsumptionDto consumptions;
	} // class BoxgachaDrawResponseDto
	/// <summary>
	/// Appearance list covering several box gachas, one entry per box_gacha_id.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetAppearanceListResponseDto {
		[MessagePackMember (0)]
		public BoxgachaGetAppearanceListListResponseData[] list;
	} // class BoxgachaGetAppearanceListResponseDto
	/// <summary>
	/// One box gacha id with its prize array.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetAppearanceListListResponseData {
		[MessagePackMember (0)]
		public string box_gacha_id;
		[MessagePackMember (1)]
		public BoxgachaGetAppearanceListListPrizeListResponseData[] prize_list;
	} // class BoxgachaGetAppearanceListListResponseData
	/// <summary>
	/// Prize row with quantity, draw_count, remaining and priority integers plus the reward; the
	/// get prize class below has the same layout.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetAppearanceListListPrizeListResponseData {
		[MessagePackMember (0)]
		public int quantity;
		[MessagePackMember (1)]
		public int draw_count;
		[MessagePackMember (2)]
		public int remaining;
		[MessagePackMember (3)]
		public int priority;
		[MessagePackMember (4)]
		public RewardDto reward;
	} // class BoxgachaGetAppearanceListListPrizeListResponseData
	/// <summary>
	/// Current box gacha state, including the draw limit, reset and next flags, how many gachas
	/// there are and which index is current, the term, the prize list and the cost to draw.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetResponseDto {
		[MessagePackMember (0)]
		public string current_box_gacha_id;
		[MessagePackMember (1)]
		public int draw_limit;
		[MessagePackMember (2)]
		public string image_path;
		[MessagePackMember (3)]
		public bool is_next;
		[MessagePackMember (4)]
		public bool is_reset;
		[MessagePackMember (5)]
		public int num_of_gacha;
		[MessagePackMember (6)]
		public int current_gacha_index;
		[MessagePackMember (7)]
		public BoxgachaGetTermResponseData term;
		[MessagePackMember (8)]
		public BoxgachaGetPrizeListResponseData[] prize_list;
		[MessagePackMember (9)]
		public BoxgachaGetConsumptionResponseData consumption;
	} // class BoxgachaGetResponseDto
	/// <summary>
	/// Cost of drawing, as a material id, a required quantity, the amount held and a display name.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetConsumptionResponseData {
		[MessagePackMember (0)]
		public string exchange_material_id;
		[MessagePackMember (1)]
		public int quantity;
		[MessagePackMember (2)]
		public int possession_count;
		[MessagePackMember (3)]
		public string consumption_display_name;
	} // class BoxgachaGetConsumptionResponseData
	/// <summary>
	/// Prize row for the current box, with the same five fields as the appearance list prize row.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetPrizeListResponseData {
		[MessagePackMember (0)]
		public int quantity;
		[MessagePackMember (1)]
		public int draw_count;
		[MessagePackMember (2)]
		public int remaining;
		[MessagePackMember (3)]
		public int priority;
		[MessagePackMember (4)]
		public RewardDto reward;
	} // class BoxgachaGetPrizeListResponseData
	/// <summary>
	/// Term bounds as two unsigned 64-bit values, read as received with no conversion here.
	/// </summary>
	[System.Serializable]
	public class BoxgachaGetTermResponseData {
		[MessagePackMember (0)]
		public ulong start;
		[MessagePackMember (1)]
		public ulong end;
	} // class BoxgachaGetTermResponseData
	/// <summary>
	/// Carries only a success flag and no other detail.
	/// </summary>
	[System.Serializable]
	public class BoxgachaProceedResponseDto {
		[MessagePackMember (0)]
		public bool success;
	} // class BoxgachaProceedResponseDto
	/// <summary>
	/// Also carries only a success flag, with the same single field at index 0.
	/// </summary>
	[System.Serializable]
	public class CardChangeStatusResponseDto {
		[MessagePackMember (0)]
		public bool success;
	} // class CardChangeStatusResponseDto
} // namespace Dalnomex.Api

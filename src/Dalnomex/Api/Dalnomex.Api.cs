/*
 * Declares plain data holders that MsgPack for CLI fills from, or packs into, MessagePack
 * payloads. Each class is a set of public fields tagged with MessagePackMember ids and has no
 * methods or logic. Classes named ResponseDto sit at the top of a nesting, and most ResponseData
 * classes serve as the types of their nested object fields and array elements, so a payload is
 * read by walking from a Dto down through those field types. No state is shared between instances
 * and no call order is needed. Nothing here checks ranges, lengths or nulls, so that is left to
 * the code reading the fields.
 */
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// Seven int stats at ids 0 through 6. In MsgPack's array layout they pack as a seven-element
	/// array in id order, so health is element 0 and accuracy is element 6.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainParameterResponseData
	{
		/// <summary>
		/// The integer in each MessagePackMember attribute is the id the serializer keys on.
		/// Renumbering a field or reusing an id changes which packed value lands in it. In the
		/// array layout, renaming the field alone does not.
		/// </summary>
		[MessagePackMember(0)]
		public int health;
		[MessagePackMember(1)]
		public int attack;
		[MessagePackMember(2)]
		public int defense;
		[MessagePackMember(3)]
		public int speed;
		[MessagePackMember(4)]
		public int critical_rate;
		[MessagePackMember(5)]
		public int agility;
		[MessagePackMember(6)]
		public int accuracy;
	}
	/// <summary>
	/// Three skill slots as separate fields rather than an array.
	/// UserCardCardsSkillLevelsResponseData has the same shape, but the two are distinct types and
	/// cannot be assigned to one another.
	/// </summary>
	[System.Serializable]
	public class TowerGetStageScoreTopListDeckCardsMainSkillLevelsResponseData
	{
		[MessagePackMember(0)]
		public int skill1;
		[MessagePackMember(1)]
		public int skill2;
		[MessagePackMember(2)]
		public int skill3;
	}
	[System.Serializable]
	public class TrainingCancelResponseDto
	{
		/// <summary>
		/// A new instance holds false, so a reader cannot tell an explicit false from a value that
		/// was never filled in.
		/// </summary>
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class TrainingEndResponseDto
	{
		/// <summary>
		/// A reference field that is null in a new instance, so callers check it before reading
		/// into it.
		/// </summary>
		[MessagePackMember(0)]
		public RewardDto rewards;
	}
	[System.Serializable]
	public class TrainingListResponseDto
	{
		/// <summary>
		/// Three independent arrays at ids 0 to 2. Nothing here ties their lengths or orders
		/// together, so each is read on its own, and any of them may be null.
		/// </summary>
		[MessagePackMember(0)]
		public TrainingListTrainingsResponseData[] trainings;
		[MessagePackMember(1)]
		public TrainingListCheersResponseData[] cheers;
		[MessagePackMember(2)]
		public TrainingListFramesResponseData[] frames;
	}
	[System.Serializable]
	public class TrainingListFramesResponseData
	{
		[MessagePackMember(0)]
		public string frame_id;
	}
	[System.Serializable]
	public class TrainingListCheersResponseData
	{
		[MessagePackMember(0)]
		public string cheer_id;
		[MessagePackMember(1)]
		public string name;
		/// <summary>
		/// Plain ints with no range enforced, so zero or negative values pass through unchanged.
		/// </summary>
		[MessagePackMember(2)]
		public int shortcut_time;
		[MessagePackMember(3)]
		public int need_point;
	}
	[System.Serializable]
	public class TrainingListTrainingsResponseData
	{
		[MessagePackMember(0)]
		public string training_id;
		[MessagePackMember(1)]
		public string name;
		[MessagePackMember(2)]
		public int need_time;
		[MessagePackMember(3)]
		public int point;
	}
	[System.Serializable]
	public class TrainingMultiEndResponseDto
	{
		/// <summary>
		/// Each element pairs a rewards object with a character_id string, so per-character results
		/// are matched by reading both fields of the same element.
		/// </summary>
		[MessagePackMember(0)]
		public TrainingMultiEndListResponseData[] list;
	}
	[System.Serializable]
	public class TrainingMultiEndListResponseData
	{
		[MessagePackMember(0)]
		public RewardDto rewards;
		[MessagePackMember(1)]
		public string character_id;
	}
	[System.Serializable]
	public class TrainingMultiStartResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class TrainingShortcutResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
		/// <summary>
		/// Holds a ConsumptionDto next to the success flag, so a reader gets the outcome and the
		/// consumed amounts from one object.
		/// </summary>
		[MessagePackMember(1)]
		public ConsumptionDto consumptions;
	}
	[System.Serializable]
	public class TrainingStartResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class TutorialAssetListResponseDto
	{
		/// <summary>
		/// A bare string array. An empty array and a null reference are different states here, and
		/// code iterating it must allow for both.
		/// </summary>
		[MessagePackMember(0)]
		public string[] list;
	}
	[System.Serializable]
	public class TutorialProceedResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
		[MessagePackMember(1)]
		public RewardDto rewards;
	}
	[System.Serializable]
	public class UserAbilityResponseDto
	{
		[MessagePackMember(0)]
		public UserAbilityAbilitiesResponseData[] abilities;
	}
	[System.Serializable]
	public class UserAbilityAbilitiesResponseData
	{
		[MessagePackMember(0)]
		public string user_ability_id;
		/// <summary>
		/// Typed as GameEnum.AbilityRarity rather than int or string, so the serializer's enum
		/// handling decides how this slot is packed and read.
		/// </summary>
		[MessagePackMember(1)]
		public GameEnum.AbilityRarity rarity;
		[MessagePackMember(2)]
		public int level;
		[MessagePackMember(3)]
		public string weapon_type;
		[MessagePackMember(4)]
		public string name;
		[MessagePackMember(5)]
		public int base_value;
		/// <summary>
		/// A single main effect at id 6, followed by an array of sub effects at id 7. Both use the
		/// same three fields: effect_type, value and value_type. They are still separate classes,
		/// so one cannot stand in for the other.
		/// </summary>
		[MessagePackMember(6)]
		public UserAbilityAbilitiesMainEffectResponseData main_effect;
		[MessagePackMember(7)]
		public UserAbilityAbilitiesSubEffectsResponseData[] sub_effects;
		/// <summary>
		/// Two ulong stamps, create and update. Nothing here orders them or checks that update is
		/// not earlier than create.
		/// </summary>
		[MessagePackMember(8)]
		public UserAbilityAbilitiesTimeResponseData time;
		[MessagePackMember(9)]
		public string resource_id;
		/// <summary>
		/// Id 10 is the last one, which makes an ability record an eleven-element array in the
		/// array layout.
		/// </summary>
		[MessagePackMember(10)]
		public int continuous_fail_count;
	}
	[System.Serializable]
	public class UserAbilityAbilitiesTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;
		[MessagePackMember(1)]
		public ulong update;
	}
	[System.Serializable]
	public class UserAbilityAbilitiesSubEffectsResponseData
	{
		[MessagePackMember(0)]
		public string effect_type;
		[MessagePackMember(1)]
		public int value;
		[MessagePackMember(2)]
		public string value_type;
	}
	[System.Serializable]
	public class UserAbilityAbilitiesMainEffectResponseData
	{
		[MessagePackMember(0)]
		public string effect_type;
		[MessagePackMember(1)]
		public int value;
		[MessagePackMember(2)]
		public string value_type;
	}
	[System.Serializable]
	public class UserAccessResponseDto
	{
		/// <summary>
		/// The access time sits one level down inside its own wrapper object, while the three login
		/// counters are direct ulong fields. Reading access.time therefore needs a null check on
		/// access first.
		/// </summary>
		[MessagePackMember(0)]
		public UserAccessAccessResponseData access;
		[MessagePackMember(1)]
		public ulong login;
		[MessagePackMember(2)]
		public ulong login_continuous;
		[MessagePackMember(3)]
		public ulong login_interval;
	}
	[System.Serializable]
	public class UserAccessAccessResponseData
	{
		[MessagePackMember(0)]
		public ulong time;
	}
	[System.Serializable]
	public class UserAlbumResponseDto
	{
		[MessagePackMember(0)]
		public UserAlbumAlbumCardsResponseData[] album_cards;
	}
	[System.Serializable]
	public class UserAlbumAlbumCardsResponseData
	{
		[MessagePackMember(0)]
		public string card_id;
		[MessagePackMember(1)]
		public ulong time;
	}
	[System.Serializable]
	public class UserBanResponseDto
	{
		[MessagePackMember(0)]
		public string ban_type;
		[MessagePackMember(1)]
		public string ban_message;
		/// <summary>
		/// Start and end are plain ulongs in a nested object. Nothing here checks that end is at
		/// least start.
		/// </summary>
		[MessagePackMember(2)]
		public UserBanTermResponseData term;
		[MessagePackMember(3)]
		public bool mark;
	}
	[System.Serializable]
	public class UserBanTermResponseData
	{
		[MessagePackMember(0)]
		public ulong start;
		[MessagePackMember(1)]
		public ulong end;
	}
	[System.Serializable]
	public class UserBaseResponseDto
	{
		[MessagePackMember(0)]
		public string user_id;
		[MessagePackMember(1)]
		public string name;
		/// <summary>
		/// Kept as a string, with no parsing or format check in this class.
		/// </summary>
		[MessagePackMember(2)]
		public string birthday;
		[MessagePackMember(3)]
		public int rank;
		[MessagePackMember(4)]
		public UserBaseExpResponseData exp;
		/// <summary>
		/// Stamina and bp use two distinct classes whose five fields match exactly: current, max,
		/// min and two ulong stamps. Code handling both must be written once per type.
		/// </summary>
		[MessagePackMember(5)]
		public UserBaseStaminaResponseData stamina;
		[MessagePackMember(6)]
		public UserBaseBpResponseData bp;
		[MessagePackMember(7)]
		public int card_limit;
		[MessagePackMember(8)]
		public int training_limit;
		[MessagePackMember(9)]
		public int luna;
		[MessagePackMember(10)]
		public int support_point;
		[MessagePackMember(11)]
		public UserBaseOptionsResponseData options;
		[MessagePackMember(12)]
		public ulong next_day_time;
		[MessagePackMember(13)]
		public string invitation_id;
		/// <summary>
		/// One entry per tutorial, each carrying its own step and cleared flag. Nothing here keeps
		/// tutorial_id values unique within the array.
		/// </summary>
		[MessagePackMember(14)]
		public UserBaseTutorialResponseData[] tutorial;
		[MessagePackMember(15)]
		public bool display_store_review;
		[MessagePackMember(16)]
		public ulong created_time;
	}
	[System.Serializable]
	public class UserBaseTutorialResponseData
	{
		[MessagePackMember(0)]
		public string tutorial_id;
		[MessagePackMember(1)]
		public int step;
		[MessagePackMember(2)]
		public bool is_cleared;
	}
	[System.Serializable]
	public class UserBaseOptionsResponseData
	{
		/// <summary>
		/// The notice flag is two objects deep, options then notice. Reading other safely needs
		/// both references to be non-null.
		/// </summary>
		[MessagePackMember(0)]
		public UserBaseOptionsNoticeResponseData notice;
	}
	[System.Serializable]
	public class UserBaseOptionsNoticeResponseData
	{
		[MessagePackMember(0)]
		public bool other;
	}
	[System.Serializable]
	public class UserBaseBpResponseData
	{
		[MessagePackMember(0)]
		public int current;
		[MessagePackMember(1)]
		public int max;
		[MessagePackMember(2)]
		public int min;
		[MessagePackMember(3)]
		public ulong last_decreased;
		[MessagePackMember(4)]
		public ulong last_recovered;
	}
	[System.Serializable]
	public class UserBaseStaminaResponseData
	{
		[MessagePackMember(0)]
		public int current;
		[MessagePackMember(1)]
		public int max;
		[MessagePackMember(2)]
		public int min;
		[MessagePackMember(3)]
		public ulong last_decreased;
		[MessagePackMember(4)]
		public ulong last_recovered;
	}
	[System.Serializable]
	public class UserBaseExpResponseData
	{
		/// <summary>
		/// Three ints with no relation enforced between them. A current value outside start to end
		/// would be stored as is.
		/// </summary>
		[MessagePackMember(0)]
		public int current;
		[MessagePackMember(1)]
		public int start;
		[MessagePackMember(2)]
		public int end;
	}
	[System.Serializable]
	public class UserCardResponseDto
	{
		[MessagePackMember(0)]
		public int limit;
		/// <summary>
		/// The limit travels alongside the cards array, but nothing here compares cards.Length with
		/// limit.
		/// </summary>
		[MessagePackMember(1)]
		public UserCardCardsResponseData[] cards;
	}
	[System.Serializable]
	public class UserCardCardsResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
		[MessagePackMember(2)]
		public int exp;
		[MessagePackMember(3)]
		public int level;
		[MessagePackMember(4)]
		public int phase;
		[MessagePackMember(5)]
		public bool locked;
		/// <summary>
		/// Skill levels and timestamps are nested objects, so a card record decodes into three
		/// objects per element: the card, its skill levels and its time.
		/// </summary>
		[MessagePackMember(6)]
		public UserCardCardsSkillLevelsResponseData skill_levels;
		[MessagePackMember(7)]
		public UserCardCardsTimeResponseData time;
	}
	[System.Serializable]
	public class UserCardCardsTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;
		[MessagePackMember(1)]
		public ulong update;
	}
	[System.Serializable]
	public class UserCardCardsSkillLevelsResponseData
	{
		[MessagePackMember(0)]
		public int skill1;
		[MessagePackMember(1)]
		public int skill2;
		[MessagePackMember(2)]
		public int skill3;
	}
	[System.Serializable]
	public class UserChangeBirthdayResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class UserChangeMessageResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class UserChangeNameResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
	[System.Serializable]
	public class UserCharacterResponseDto
	{
		[MessagePackMember(0)]
		public UserCharacterCharactersResponseData[] characters;
	}
	[System.Serializable]
	public class UserCharacterCharactersResponseData
	{
		[MessagePackMember(0)]
		public string character_id;
		[MessagePackMember(1)]
		public string feeling;
		[MessagePackMember(2)]
		public bool is_new;
		[MessagePackMember(3)]
		public bool has_new_character_story;
		[MessagePackMember(4)]
		public bool has_new_card_story;
		[MessagePackMember(5)]
		public bool has_new_dress;
		[MessagePackMember(6)]
		public UserCharacterCharactersIntimacyResponseData intimacy;
		[MessagePackMember(7)]
		public UserCharacterCharactersTimeResponseData time;
		/// <summary>
		/// Dresses form an array of type and id pairs, while abilities at id 9 is a single object
		/// with fixed slots.
		/// </summary>
		[MessagePackMember(8)]
		public UserCharacterCharactersDressesResponseData[] dresses;
		[MessagePackMember(9)]
		public UserCharacterCharactersAbilitiesResponseData abilities;
		[MessagePackMember(10)]
		public int sub_card_count;
		[MessagePackMember(11)]
		public UserCharacterCharactersWeaponEffectResponseData weapon_effect;
	}
	[System.Serializable]
	public class UserCharacterCharactersWeaponEffectResponseData
	{
		[MessagePackMember(0)]
		public string value_type;
		[MessagePackMember(1)]
		public int value;
	}
	[System.Serializable]
	public class UserCharacterCharactersAbilitiesResponseData
	{
		/// <summary>
		/// Six separately named string slots, ability0 to ability5, rather than an array. Code
		/// looping over them must name each field, and an empty slot shows up as null or an empty
		/// string, not as a shorter array.
		/// </summary>
		[MessagePackMember(0)]
		public string ability0;
		[MessagePackMember(1)]
		public string ability1;
		[MessagePackMember(2)]
		public string ability2;
		[MessagePackMember(3)]
		public string ability3;
		[MessagePackMember(4)]
		public string ability4;
		[MessagePackMember(5)]
		public string ability5;
	}
	[System.Serializable]
	public class UserCharacterCharactersDressesResponseData
	{
		[MessagePackMember(0)]
		public string dress_type;
		[MessagePackMember(1)]
		public string dress_id;
	}
	[System.Serializable]
	public class UserCharacterCharactersTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;
		[MessagePackMember(1)]
		public ulong update;
	}
	[System.Serializable]
	public class UserCharacterCharactersIntimacyResponseData
	{
		/// <summary>
		/// Level, exp, min and max are independent ints. No bound between exp and min or max is
		/// enforced here.
		/// </summary>
		[MessagePackMember(0)]
		public int level;
		[MessagePackMember(1)]
		public int exp;
		[MessagePackMember(2)]
		public int min;
		[MessagePackMember(3)]
		public int max;
	}
	[System.Serializable]
	public class UserChargeBonusResponseDto
	{
		[MessagePackMember(0)]
		public UserChargeBonusChargeBonusesResponseData[] charge_bonuses;
	}
	[System.Serializable]
	public class UserChargeBonusChargeBonusesResponseData
	{
		[MessagePackMember(0)]
		public string charge_bonus_id;
		[MessagePackMember(1)]
		public int count;
	}
	[System.Serializable]
	public class UserCheckInterruptedDataResponseDto
	{
		[MessagePackMember(0)]
		public bool is_valid;
	}
	[System.Serializable]
	public class UserDeckResponseDto
	{
		/// <summary>
		/// Wraps the deck object one level down, so readers check deck for null before reaching any
		/// deck slot.
		/// </summary>
		[MessagePackMember(0)]
		public UserDeckDeckResponseData deck;
	}
	[System.Serializable]
	public class UserDeckDeckResponseData
	{
		/// <summary>
		/// A string at id 0. Nothing in this class links its value to one of the DECK fields that
		/// follow.
		/// </summary>
		[MessagePackMember(0)]
		public string current;
		/// <summary>
		/// DECK1 to DECK10 sit at ids 1 to 10, each with its own class of identical shape: a cards
		/// array plus a time object. Generic code over decks cannot share one field type and has to
		/// handle each slot separately.
		/// </summary>
		[MessagePackMember(1)]
		public UserDeckDeckDECK1ResponseData DECK1;
		[MessagePackMember(2)]
		public UserDeckDeckDECK2ResponseData DECK2;
		[MessagePackMember(3)]
		public UserDeckDeckDECK3ResponseData DECK3;
		[MessagePackMember(4)]
		public UserDeckDeckDECK4ResponseData DECK4;
		[MessagePackMember(5)]
		public UserDeckDeckDECK5ResponseData DECK5;
		[MessagePackMember(6)]
		public UserDeckDeckDECK6ResponseData DECK6;
		[MessagePackMember(7)]
		public UserDeckDeckDECK7ResponseData DECK7;
		[MessagePackMember(8)]
		public UserDeckDeckDECK8ResponseData DECK8;
		[MessagePackMember(9)]
		public UserDeckDeckDECK9ResponseData DECK9;
		[MessagePackMember(10)]
		public UserDeckDeckDECK10ResponseData DECK10;
	}
	/// <summary>
	/// Each deck holds an array of card groups at id 0 and an update stamp at id 1.
	/// </summary>
	[System.Serializable]
	public class UserDeckDeckDECK10ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK10CardsResponseData[] cards;
		[MessagePackMember(1)]
		public UserDeckDeckDECK10TimeResponseData time;
	}
	[System.Serializable]
	public class UserDeckDeckDECK10TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[System.Serializable]
	public class UserDeckDeckDECK10CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK10CardsMainResponseData main;
		/// <summary>
		/// One main card object per group at id 0 and an array of sub cards at id 1. Both carry a
		/// user_card_id and a card_id string.
		/// </summary>
		[MessagePackMember(1)]
		public UserDeckDeckDECK10CardsSubResponseData[] sub;
	}
	[System.Serializable]
	public class UserDeckDeckDECK10CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK10CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK9ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK9CardsResponseData[] cards;
		[MessagePackMember(1)]
		public UserDeckDeckDECK9TimeResponseData time;
	}
	[System.Serializable]
	public class UserDeckDeckDECK9TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[System.Serializable]
	public class UserDeckDeckDECK9CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK9CardsMainResponseData main;
		[MessagePackMember(1)]
		public UserDeckDeckDECK9CardsSubResponseData[] sub;
	}
	[System.Serializable]
	public class UserDeckDeckDECK9CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK9CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK8ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK8CardsResponseData[] cards;
		[MessagePackMember(1)]
		public UserDeckDeckDECK8TimeResponseData time;
	}
	[System.Serializable]
	public class UserDeckDeckDECK8TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[System.Serializable]
	public class UserDeckDeckDECK8CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK8CardsMainResponseData main;
		[MessagePackMember(1)]
		public UserDeckDeckDECK8CardsSubResponseData[] sub;
	}
	[System.Serializable]
	public class UserDeckDeckDECK8CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK8CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK7ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK7CardsResponseData[] cards;
		[MessagePackMember(1)]
		public UserDeckDeckDECK7TimeResponseData time;
	}
	[System.Serializable]
	public class UserDeckDeckDECK7TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
	[System.Serializable]
	public class UserDeckDeckDECK7CardsResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK7CardsMainResponseData main;
		[MessagePackMember(1)]
		public UserDeckDeckDECK7CardsSubResponseData[] sub;
	}
	[System.Serializable]
	public class UserDeckDeckDECK7CardsSubResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	[System.Serializable]
	public class UserDeckDeckDECK7CardsMainResponseData
	{
		[MessagePackMember(0)]
		public string user_card_id;
		[MessagePackMember(1)]
		public string card_id;
	}
	/// <summary>
	/// Deck 6 uses the same cards-plus-time layout as the later decks, with its own dedicated time
	/// class.
	/// </summary>
	[System.Serializable]
	public class UserDeckDeckDECK6ResponseData
	{
		[MessagePackMember(0)]
		public UserDeckDeckDECK6CardsResponseData[] cards;
		[MessagePackMember(1)]
		public UserDeckDeckDECK6TimeResponseData time;
	}
	[System.Serializable]
	public class UserDeckDeckDECK6TimeResponseData
	{
		[MessagePackMember(0)]
		public ulong update;
	}
}

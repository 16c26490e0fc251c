/*
 * Names error code strings as static fields, one field per code. Most codes are dotted, with a
 * feature prefix followed by a reason, and some add a third segment. A trailing group holds bare
 * reasons with no prefix. The fields are static readonly rather than const, so their values are
 * read at run time. They cannot serve as switch case labels, and comparisons against them must use
 * string equality.
 */
namespace Network
{
	/// <summary>
	/// Holds only static fields and declares no constructor, so nothing is gained by creating an
	/// instance.
	/// </summary>
	public class NetworkErrorDefine
	{
		/// <summary>
		/// Ability codes come in two depths: ability.reason here, and ability.material.reason just
		/// below.
		/// </summary>
		public static readonly string ABILITY_ALREADY_MAX_LEVEL = "ability.already_max_level";
		public static readonly string ABILITY_ALREADY_USED = "ability.already_used";
		public static readonly string ABILITY_LIMIT = "ability.limit";
		public static readonly string ABILITY_NOT_HAVE = "ability.not_have";
		public static readonly string ABILITY_MATERIAL_ALREADY_USED = "ability.material.already_used";
		public static readonly string ABILITY_MATERIAL_LEVEL_DIFFERED = "ability.material.level_differed";
		public static readonly string ABILITY_MATERIAL_RARITY_LOW = "ability.material.rarity_low";
		/// <summary>
		/// cache.not_specified and the bare NOT_SPECIFIED share a last segment, so matching by
		/// suffix would confuse them. Only whole-string equality tells them apart.
		/// </summary>
		public static readonly string CACHE_NOT_SPECIFIED = "cache.not_specified";
		public static readonly string CARD_DUPLICATED = "card.duplicated";
		public static readonly string CARD_LIMIT = "card.limit";
		public static readonly string CHARGE_UNAVAILABLE = "charge.unavailable";
		public static readonly string DECK_LIMIT = "deck.limit";
		public static readonly string DRESS_NOT_HAVE = "dress.not_have";
		public static readonly string DRESS_INVALID_TYPE = "dress.invalid_type";
		public static readonly string DRESS_DUPLICATED = "dress.duplicated";
		/// <summary>
		/// EXCHANGE_MATERIAL_LIMIT's value starts with exchange_material rather than exchange., so
		/// a field name's prefix does not always predict the value's prefix.
		/// </summary>
		public static readonly string EXCHANGE_EXCHANGE_LIMIT = "exchange.exchange_limit";
		public static readonly string EXCHANGE_MATERIAL_LIMIT = "exchange_material.limit";
		public static readonly string FAVORITE_DECK_NOT_FOUND = "favorite.deck_not_found";
		public static readonly string FAVORITE_LIMIT = "favorite.limit";
		public static readonly string FAVORITE_CARD_NOT_HAVE = "favorite.card_not_have";
		public static readonly string FRIEND_ALREADY_FOLLOW = "friend.already_follow";
		public static readonly string FRIEND_ALREADY_FRIEND = "friend.already_friend";
		public static readonly string FRIEND_ALREADY_FAVORITE = "friend.already_favorite";
		public static readonly string FRIEND_ALREADY_UNFAVORITE = "friend.already_unfavorite";
		public static readonly string FRIEND_FOLLOW_LIMIT = "friend.follow_limit";
		public static readonly string FRIEND_FOLLOWER_LIMIT = "friend.follower_limit";
		/// <summary>
		/// Gacha codes come as max and min pairs for both per-day and total, giving four distinct
		/// strings.
		/// </summary>
		public static readonly string GACHA_DAY_MAX = "gacha.day_max";
		public static readonly string GACHA_DAY_MIN = "gacha.day_min";
		public static readonly string GACHA_TOTAL_MAX = "gacha.total_max";
		public static readonly string GACHA_TOTAL_MIN = "gacha.total_min";
		public static readonly string GIFT_LIMIT = "gift.limit";
		public static readonly string GROWTHPUSH_API_FAILURE = "growthpush.api_failure";
		public static readonly string INVITATION_ALREADY_REGISTERED = "invitation.already_registered";
		public static readonly string INVITATION_DUPLICATE_ID = "invitation.duplicate_id";
		public static readonly string INVITATION_SELF = "invitation.self";
		public static readonly string INVITATION_LIMIT = "invitation.limit";
		public static readonly string ITEM_EXPIRED = "item.expired";
		public static readonly string ITEM_LIMIT = "item.limit";
		public static readonly string ITEM_NOT_HAVE = "item.not_have";
		public static readonly string MAINTENANCE_UNDER_MAINTENANCE = "maintenance.under_maintenance";
		public static readonly string MISSION_ALREADY_RECEIVED = "mission.already_received";
		public static readonly string MISSION_NOT_CLEARED = "mission.not_cleared";
		public static readonly string SERIAL_ALREADY_REGISTERED = "serial.already_registered";
		public static readonly string SERIAL_EXPIRATION = "serial.expiration";
		public static readonly string SERIAL_LIMIT_PER_USER = "serial.limit_per_user";
		public static readonly string SERIAL_TOTAL_USAGE_LIMIT = "serial.total_usage_limit";
		public static readonly string SETTING_NOT_FOUND = "setting.not_found";
		public static readonly string SHOP_CARD_BOX_LIMIT = "shop.card_box_limit";
		/// <summary>
		/// The prefix stage_unlocked contains an underscore, so splitting codes on dots keeps it as
		/// one segment.
		/// </summary>
		public static readonly string STAGE_UNLOCKED_NOT_COMPLETED = "stage_unlocked.not_completed";
		public static readonly string STORY_LOCK = "story.lock";
		public static readonly string TRAINING_NOW = "training.now";
		public static readonly string TRAINING_NOT_NOW = "training.not_now";
		public static readonly string TRAINING_FULL = "training.full";
		public static readonly string TRAINING_LOCK = "training.lock";
		/// <summary>
		/// training.limit.max has three segments, unlike the other training codes, so a reader that
		/// expects exactly two segments would misread it.
		/// </summary>
		public static readonly string TRAINING_LIMIT_MAX = "training.limit.max";
		public static readonly string TUTORIAL_ILLEGAL = "tutorial.illegal";
		public static readonly string USER_POINT_FULL = "user.point_full";
		/// <summary>
		/// frommodules has no dot at all, yet it sits among the prefixed codes rather than with the
		/// bare reasons below.
		/// </summary>
		public static readonly string FROMMODULES = "frommodules";
		/// <summary>
		/// Condition codes nest three deep: condition, then time or day_of_week, then the reason.
		/// </summary>
		public static readonly string CONDITION_TIME_BEFORE_START = "condition.time.before_start";
		public static readonly string CONDITION_TIME_AFTER_END = "condition.time.after_end";
		public static readonly string CONDITION_DAY_OF_WEEK_DIFFERENT = "condition.day_of_week.different";
		/// <summary>
		/// Codes under the parrot and proteus prefixes use the same dotted form as the feature
		/// codes above.
		/// </summary>
		public static readonly string PARROT_FOUR_HUNDRED_SERIES = "parrot.four_hundred_series";
		public static readonly string PARROT_INVALID_TOKEN = "parrot.invalid_token";
		public static readonly string PARROT_INVALID_HTTP_STATUS = "parrot.invalid_http_status";
		public static readonly string PROTEUS_PARAMETER_INVALID = "proteus.parameter_invalid";
		/// <summary>
		/// Bare reasons with no prefix start here. Several repeat the last segment of a dotted code
		/// above, such as not_found and setting.not_found, which are still different strings.
		/// </summary>
		public static readonly string ALREADY_EXISTS = "already_exists";
		public static readonly string BAD_WORD = "bad_word";
		public static readonly string DUPLICATED = "duplicated";
		public static readonly string INCORRECT = "incorrect";
		public static readonly string INVALID = "invalid";
		public static readonly string INSUFFICIENT = "insufficient";
		public static readonly string MASTER_INVALID = "master_invalid";
		public static readonly string NOT_CLEARED = "not_cleared";
		public static readonly string NOT_FOUND = "not_found";
		public static readonly string NOT_SPECIFIED = "not_specified";
		public static readonly string PROVIDE_FAILURE = "provide_failure";
		public static readonly string UNAVAILABLE = "unavailable";
		public static readonly string UNKNOWN = "unknown";
		public static readonly string UNSPECIFIED = "unspecified";
	}
}

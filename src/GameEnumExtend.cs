/*
 * Maps game enums to the strings, colors and other enums that UI, resource and battle code use,
 * mostly as extension methods that switch on each member. Parse<T> turns a string or int into an
 * enum value and, when that fails, logs an error and falls back to default(T). The Convert methods
 * reuse Parse<T> to translate between enums that share member names, going through ToString.
 * EffectTypeToDescription builds on GetUIEffectKind and AttachEffectManager to assemble an effect
 * icon name. The class holds no mutable state, and DRESS_TYPES is its only field.
 */
using System.Collections.Generic;
using TalsaRa;
using GameEnum;

public static class GameEnumExtend
{
	#region Lazy

	/// <summary>
	/// One shared static instance that wraps Utility.GetEnumValues&lt;DressType&gt;, so callers get
	/// the DressType value array through Lazy rather than calling that method at each use.
	/// </summary>
	public static readonly Lazy<DressType[]> DRESS_TYPES = new Lazy<DressType[]>(Utility.GetEnumValues<DressType>);

	/// <summary>
	/// StringからEnum
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="type">Type.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Parse<T>(this string type)
		where T : struct, System.IConvertible, System.IFormattable, System.IComparable
	{
		T parseType;

		// Enum.Parse matches member names case-sensitively and also accepts numeric text. So
		// "ATTACK" gives Parameter.ATTACK, "attack" throws and lands in the catch, and "3" gives
		// the value 3 whether or not a member has it. A null string also throws here.
		try {
			parseType = (T)System.Enum.Parse(typeof(T), type);
		} catch {
			UnityEngine.Debug.LogError("Enum Parse Failed! type:" + typeof(T).Name + " value:" + type);
			// The caller is not told that parsing failed. default(T) is the zero value, which
			// looks the same as a successfully parsed zero member.
			parseType = default(T);
		}

		return parseType;
	}

	/// <summary>
	/// IntからEnum
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="type">Type.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Parse<T>(this int type)
		where T : struct, System.IConvertible, System.IFormattable, System.IComparable
	{
		T parseType;
	
		try {
			// ToObject does not check that the number is a defined member, so 99 becomes (T)99
			// without error. The catch is reached only when ToObject throws, for example when T is
			// a struct that is not an enum.
			parseType = (T)System.Enum.ToObject(typeof(T), type);
		} catch {
			UnityEngine.Debug.LogError("Enum Parse Failed! type:" + typeof(T).Name + " value:" + type);
			parseType = default(T);
		}
		
		return parseType;
	}
	/// <summary>
	/// IntからEnum
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="type">Type.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] Parse<T>(int[] type)
		where T : struct, System.IConvertible, System.IFormattable, System.IComparable
	{
		// Null or empty input yields a one-element array holding default(T), not an empty array,
		// so the result always has at least one value.
		if (type == null || type.Length == 0) {
			return new T[]{ default(T) };
		}
		
		var ret = new List<T>();

		// Each element goes through the int overload, so the output keeps the input's order and
		// length. For example, {1, 2} gives {(T)1, (T)2}.
		for (int i = 0; i < type.Length; ++i) {
			ret.Add(Parse<T>(type[i]));
		}

		return ret.ToArray();
	}
	#endregion


	/// <summary>
	/// Returns a localization key base for the seven listed parameters. Any other value gives null,
	/// which callers need to handle before using the result as a key.
	/// </summary>
	public static string GetLocalizeBase(this Parameter param)
	{
		switch (param)
		{
		case Parameter.ATTACK:
			return "common_parameter.attack";
		case Parameter.DEFENSE:
			return "common_parameter.defense";
		case Parameter.HEALTH:
			return "common_parameter.health";
		case Parameter.SPEED:
			return "common_parameter.speed";
		case Parameter.AGILITY:
			return "common_parameter.agility";
		case Parameter.ACCURACY:
			return "common_parameter.accuracy";
		case Parameter.CRITICAL_RATE:
			return "common_parameter.critical_rate";
		default:
			return null;
		}
	}

	/// <summary>
	/// Icon names do not all follow the enum names: AGILITY maps to the avoid icon, ACCURACY to
	/// aim, and CRITICAL_RATE to critical-up. Unlisted values give null.
	/// </summary>
	public static string GetAbulitySubEffectIconName(this Parameter param)
	{
		switch (param)
		{
		case Parameter.ATTACK:
			return "sub_ability_attack";
		case Parameter.DEFENSE:
			return "sub_ability_defence";
		case Parameter.HEALTH:
			return "sub_ability_health";
		case Parameter.SPEED:
			return "sub_ability_speed";
		case Parameter.AGILITY:
			return "sub_ability_avoid";
		case Parameter.ACCURACY:
			return "sub_ability_aim";
		case Parameter.CRITICAL_RATE:
			return "sub_ability_critical-up";
		default:
			return null;
		}
	}

	public static UnityEngine.Color32 GetParameterColor(this Parameter param)
	{
		// Reads the color by indexing GameDefine.PARAMETER_COLOR with the parameter.
		return GameDefine.PARAMETER_COLOR[param];
	}

	public static string GetLocalizeBase(this AbilityEffectValueType type)
	{
		switch (type)
		{
		case AbilityEffectValueType.RATE:
			return "ability.value.rate";
		case AbilityEffectValueType.FIXED:
			return "ability.value.fixed";
		default:
			return null;
		}
	}

	/// <summary>
	/// Only RATE values carry a suffix, "%". FIXED and every other type give an empty string rather
	/// than null, so the result can be appended directly.
	/// </summary>
	public static string GetSuffix(this AbilityEffectValueType type)
	{
		switch (type)
		{
		case AbilityEffectValueType.RATE:
			return "%";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Translates by case rather than by name, so any AbilityValueType other than RATE and FIXED
	/// becomes NONE.
	/// </summary>
	public static AbilityEffectValueType GetEffectValueType(this AbilityValueType type)
	{
		switch (type)
		{
		case AbilityValueType.RATE:
			return AbilityEffectValueType.RATE;
		case AbilityValueType.FIXED:
			return AbilityEffectValueType.FIXED;
		default:
			return AbilityEffectValueType.NONE;
		}
	}

	/// <summary>
	/// The large weapon icons use the pattern ico_weapon_x, while GetIconNameS below uses
	/// weapon_x_s. Both return null for unlisted weapon types.
	/// </summary>
	public static string GetIconName(this WeaponType type)
	{
		switch (type)
		{
		case WeaponType.GUN:
			return "ico_weapon_gun";
		case WeaponType.HAMMER:
			return "ico_weapon_hammer";
		case WeaponType.LANCE:
			return "ico_weapon_lance";
		case WeaponType.SATELLITE:
			return "ico_weapon_satellite";
		case WeaponType.SHOTEL:
			return "ico_weapon_shotel";
		case WeaponType.SWORD:
			return "ico_weapon_sword";
		default:
			return null;
		}
	}

	public static string GetIconNameS(this WeaponType type)
	{
		switch (type)
		{
		case WeaponType.GUN:
			return "weapon_gun_s";
		case WeaponType.HAMMER:
			return "weapon_hammer_s";
		case WeaponType.LANCE:
			return "weapon_lance_s";
		case WeaponType.SATELLITE:
			return "weapon_satellite_s";
		case WeaponType.SHOTEL:
			return "weapon_shotel_s";
		case WeaponType.SWORD:
			return "weapon_sword_s";
		default:
			return null;
		}
	}

	/// <summary>
	/// Localization key base per weapon. Like the two icon methods above, it returns null for
	/// unlisted weapon types.
	/// </summary>
	public static string GetLocalizeBase(this WeaponType type)
	{
		switch (type)
		{
		case WeaponType.GUN:
			return "common_weapon.gun";
		case WeaponType.HAMMER:
			return "common_weapon.hammer";
		case WeaponType.LANCE:
			return "common_weapon.lance";
		case WeaponType.SATELLITE:
			return "common_weapon.satellite";
		case WeaponType.SHOTEL:
			return "common_weapon.shotel";
		case WeaponType.SWORD:
			return "common_weapon.sword";
		default:
			return null;
		}
	}
	
	/// <summary>
	/// isAll overrides the attribute entirely. Otherwise the name is built from GetAttributeString,
	/// so BLUE gives ico_type_blue. For an unlisted attribute that method returns null, and
	/// concatenation treats null as empty, which leaves ico_type_.
	/// </summary>
	public static string GetIconName(this Attribute attr, bool isAll = false)
	{
		if (isAll)
		{
			return "ico_type_ult";	
		}
		return "ico_type_" + attr.GetAttributeString();
	}

	/// <summary>
	/// Follows the same rule as GetIconName with an _s suffix: BLUE gives ico_type_blue_s, and
	/// isAll gives ico_type_ult_s.
	/// </summary>
	public static string GetSmallIconName(this Attribute attr, bool isAll = false)
	{
		if (isAll)
		{
			return "ico_type_ult_s";	
		}
		return "ico_type_" + attr.GetAttributeString() + "_s";
	}
	
	/// <summary>
	/// Lowercase attribute words that both icon-name builders above append. Unlisted values give
	/// null.
	/// </summary>
	public static string GetAttributeString(this Attribute attr)
	{
		switch (attr)
		{
		case Attribute.BLACK:
			return "black";
		case Attribute.BLUE:
			return "blue";
		case Attribute.GREEN:
			return "green";
		case Attribute.RED:
			return "red";
		case Attribute.WHITE:
			return "white";
		default:
			return null;
		}
	}
	
	/// <summary>
	/// 属性をラベルの色に変換する
	/// </summary>
	public static DalnomexLabelColor.ColorType ConvertLabelColor(this Attribute attr)
	{
		switch (attr)
		{
		case Attribute.BLACK:
			return DalnomexLabelColor.ColorType.ATTRIBUTE_BLACK;
		case Attribute.BLUE:
			return DalnomexLabelColor.ColorType.ATTRIBUTE_BLUE;
		case Attribute.GREEN:
			return DalnomexLabelColor.ColorType.ATTRIBUTE_GREEN;
		case Attribute.RED:
			return DalnomexLabelColor.ColorType.ATTRIBUTE_RED;
		case Attribute.WHITE:
			return DalnomexLabelColor.ColorType.ATTRIBUTE_WHITE;
		default:
			// Unlisted attributes fall back to the blue label color rather than a neutral one.
			return DalnomexLabelColor.ColorType.ATTRIBUTE_BLUE;
		}
	}

	public static string GetFriendStatusTypeIcon(this FriendStatus type)
	{
		// The icon name follows the enum member name, lowercased, so a member named FOO maps to
		// ico_foo. Renaming a member therefore changes the sprite it asks for. ToLower uses the
		// current culture.
		return "ico_" + type.ToString().ToLower();
	}

	/// <summary>
	/// Two reaction names differ from their member names: HATE becomes dislike and EMBARRASSED
	/// becomes shy. Unlisted values give null.
	/// </summary>
	public static string GetDressReactionTypeName(this DressReactionType type)
	{
		switch (type)
		{
		case DressReactionType.LOVE:
			return "love";
		case DressReactionType.LIKE:
			return "like";
		case DressReactionType.NORMAL:
			return "normal";
		case DressReactionType.HATE:
			return "dislike";
		case DressReactionType.EMBARRASSED:
			return "shy";
		default:
			return null;
		}
	}


	public static string GetRarityIconName(this AbilityRarity type)
	{
		switch (type)
		{
		case AbilityRarity.N:
			return "rarity_n";
		case AbilityRarity.HN:
			return "rarity_hn";
		case AbilityRarity.R:
			return "rarity_r";
		case AbilityRarity.HR:
			return "rarity_hr";
		case AbilityRarity.SR:
			return "rarity_sr";
		case AbilityRarity.SSR:
			return "rarity_ssr";
		default:
			return null;
		}
	}

	/// <summary>
	/// Numbers start at 1 in case order. Unlisted personalities also give 1, the same as COOL.
	/// </summary>
	public static int GetPersonalityTypeNumber(this PersonalityType type)
	{
		switch (type)
		{
		case PersonalityType.COOL:
			return 1;
		case PersonalityType.SWEET:
			return 2;
		case PersonalityType.POP:
			return 3;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Rarities are paired into boxes: N and HN give bronze, R and HR silver, and SR and SSR gold.
	/// No ability rarity maps to RAINBOW, and unlisted values fall back to BRONZE.
	/// </summary>
	public static TreasureBoxType GetTreasureBoxTypeByAbilityRarity(AbilityRarity abilityRarity)
	{
		switch (abilityRarity)
		{
		case AbilityRarity.N:
		case AbilityRarity.HN:
			return TreasureBoxType.BRONZE;
		case AbilityRarity.R:
		case AbilityRarity.HR:
			return TreasureBoxType.SILVER;
		case AbilityRarity.SR:
		case AbilityRarity.SSR:
			return TreasureBoxType.GOLD;
		default:
			return TreasureBoxType.BRONZE;
		}
	}

	/// <summary>
	/// Item rarity 1 to 4 maps one to one onto BRONZE, SILVER, GOLD and RAINBOW. Zero, negative
	/// numbers and anything above 4 fall back to BRONZE.
	/// </summary>
	public static TreasureBoxType GetTreasureBoxTypeByItemRarity(int itemRarity)
	{
		switch (itemRarity)
		{
		case 1:
			return TreasureBoxType.BRONZE;
		case 2:
			return TreasureBoxType.SILVER;
		case 3:
			return TreasureBoxType.GOLD;
		case 4:
			return TreasureBoxType.RAINBOW;
			default:
			return TreasureBoxType.BRONZE;
		}
	}

	/// <summary>
	/// Card rarities sit one step lower than item rarities: 1 and 2 both give BRONZE, 3 gives
	/// SILVER and 4 gives GOLD. No card rarity reaches RAINBOW, and other numbers give BRONZE.
	/// </summary>
	public static TreasureBoxType GetTreasureBoxTypeByCardRarity(int itemRarity)
	{
		switch (itemRarity)
		{
		case 1:
		case 2:
			return TreasureBoxType.BRONZE;
		case 3:
			return TreasureBoxType.SILVER;
		case 4:
			return TreasureBoxType.GOLD;
		default:
			return TreasureBoxType.BRONZE;
		}
	}

	/// <summary>
	/// Uses the same table as GetTreasureBoxTypeByItemRarity, so rarity 4 gives RAINBOW and
	/// out-of-range values give BRONZE.
	/// </summary>
	public static TreasureBoxType GetTreasureBoxTypeByKeyItemRarity(int keyItemRarity)
	{
		switch (keyItemRarity)
		{
		case 1:
			return TreasureBoxType.BRONZE;
		case 2:
			return TreasureBoxType.SILVER;
		case 3:
			return TreasureBoxType.GOLD;
		case 4:
			return TreasureBoxType.RAINBOW;
		default:
			return TreasureBoxType.BRONZE;
		}
	}
	
	/// <summary>
	/// Resolves a box type to a PropModel resource name. Unlisted box types reuse the bronze model.
	/// </summary>
	public static string GetDropModelName(this TreasureBoxType boxType)
	{
		switch (boxType)
		{
		case TreasureBoxType.BRONZE:
			return DalnomexResourceDefine.PropModel.TREASURE_BOX_BRONZE;
		case TreasureBoxType.SILVER:
			return DalnomexResourceDefine.PropModel.TREASURE_BOX_SILVER;
		case TreasureBoxType.GOLD:
			return DalnomexResourceDefine.PropModel.TREASURE_BOX_GOLD;
		case TreasureBoxType.RAINBOW:
			return DalnomexResourceDefine.PropModel.TREASURE_BOX_RAINBOW;
		default:
			return DalnomexResourceDefine.PropModel.TREASURE_BOX_BRONZE;
		}
	}

	/// <summary>
	/// Uses the same fallback as GetDropModelName: any unlisted box type shows the bronze header
	/// icon.
	/// </summary>
	public static string GetDropIconName(this TreasureBoxType boxType)
	{
		switch (boxType)
		{
		case TreasureBoxType.BRONZE:
			return "img_ui_header_box-bronze";
		case TreasureBoxType.SILVER:
			return "img_ui_header_box-silver";
		case TreasureBoxType.GOLD:
			return "img_ui_header_box-gold";
		case TreasureBoxType.RAINBOW:
			return "img_ui_header_box-rainbow";
		default:
			return "img_ui_header_box-bronze";
		}
	}

	/// <summary>
	/// Returns the base name of the status icon for an attach effect. An empty string means the
	/// effect has no icon; it is returned for many DEF_UP and ANTI_ variants and for every unlisted
	/// type, and EffectTypeToDescription stops there. Several types share one base: the per-ailment
	/// RELEASE types for confusion, darkness, paralysis, poison and sleep all give release_ailment,
	/// and all seven IMPREGNABLE variants give barrier.
	/// </summary>
	public static string GetUIEffectKind(this Game.AttachEffect.AttachEffectType type)
	{
		switch (type) {
		// 各種Barrier(アビリティ手枷付き）
		case Game.AttachEffect.AttachEffectType.ANTI_DAMAGE:
			return string.Empty;
		// バッドステータスバリア
		case Game.AttachEffect.AttachEffectType.ANTI_STATE_ABNORMAL:
			return "ailment-barrier";
		// ステ手枷
		case Game.AttachEffect.AttachEffectType.ANTI_STRONG_UP:
			return "buf-lock";
		
		case Game.AttachEffect.AttachEffectType.ANTI_WEAKENING:
			return string.Empty;
		// ステ手枷・強化状態
		case Game.AttachEffect.AttachEffectType.ANTI_WEAKENING_UP:
			return "debuf-barrier";
		case Game.AttachEffect.AttachEffectType.ATK:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.ATK_UP:
			return "attack";
		// Auto回復
		case Game.AttachEffect.AttachEffectType.AUTO_RECOVERY:
			return "regeneration";


		
		case Game.AttachEffect.AttachEffectType.BLACK_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.BLUE_DEF_UP:
			return string.Empty;
		// 「混乱」状態
		case Game.AttachEffect.AttachEffectType.CONFUSION:
			return "confusion";
		case Game.AttachEffect.AttachEffectType.CONFUSION_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.CONFUSION_RELEASE:
			return "release_ailment";
		// クリティカル率UP
		case Game.AttachEffect.AttachEffectType.CRITICAL_UP:
			return "critical";
		case Game.AttachEffect.AttachEffectType.DARKNESS:
			return "darkness";
		case Game.AttachEffect.AttachEffectType.DARKNESS_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.DARKNESS_RELEASE:
			return "release_ailment";
		case Game.AttachEffect.AttachEffectType.DEF_IGNORE:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.DEF_UP:
			return "defense";
		// 命中UP
		case Game.AttachEffect.AttachEffectType.DEX_UP:
			return "accuracy";
		// 回避UP
		case Game.AttachEffect.AttachEffectType.EVA_UP:
			return "agility";
		case Game.AttachEffect.AttachEffectType.GREEN_DEF_UP:
			return string.Empty;
		// 回復
		case Game.AttachEffect.AttachEffectType.HEAL:
			return "heal";
		case Game.AttachEffect.AttachEffectType.HP_UP:
			return string.Empty;

		case Game.AttachEffect.AttachEffectType.BLACK_IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.BLUE_IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.GREEN_IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.PERFECT_IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.RED_IMPREGNABLE:
		case Game.AttachEffect.AttachEffectType.WHITE_IMPREGNABLE:
			return "barrier";

		case Game.AttachEffect.AttachEffectType.PARALYS:
			return "paralysis";
		case Game.AttachEffect.AttachEffectType.PARALYS_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.PARALYS_RELEASE:
			return "release_ailment";
		case Game.AttachEffect.AttachEffectType.PARAMETER_UP_RELEASE:
			return "release_buff";
		case Game.AttachEffect.AttachEffectType.PARAMETER_UP_RELEASE_ALL:
			return "release_buff";
		// 先制
		case Game.AttachEffect.AttachEffectType.PREEMPTIVE_ATTACK:
			return "preemptive_attack";


		case Game.AttachEffect.AttachEffectType.POISON:
			return "poison";
		case Game.AttachEffect.AttachEffectType.POISON_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.POISON_RELEASE:
			return "release_ailment";
		case Game.AttachEffect.AttachEffectType.RED_DEF_UP:
			return string.Empty;
		// 死亡回避
		case Game.AttachEffect.AttachEffectType.RESURRECTION:
			return "revival";
		case Game.AttachEffect.AttachEffectType.SLEEP:
			return "sleep";
		case Game.AttachEffect.AttachEffectType.SLEEP_DEF_UP:
			return string.Empty;
		case Game.AttachEffect.AttachEffectType.SLEEP_RELEASE:
			return "release_ailment";
		// 移動速度UP
		case Game.AttachEffect.AttachEffectType.SPD_UP:
			return "speed";
		// 特殊バッドステータス解除系
		case Game.AttachEffect.AttachEffectType.STATUS_AILMENT_RELEASE:
			return "release_ailment";
		case Game.AttachEffect.AttachEffectType.STATUS_AILMENT_RELEASE_ALL:
			return "release_ailment";
		case Game.AttachEffect.AttachEffectType.WEAKENING_RELEASE:
		case Game.AttachEffect.AttachEffectType.WEAKENING_RELEASE_ALL:
		case Game.AttachEffect.AttachEffectType.WEAKENING_RELEASE_TARGET:
			// Debuff removals share release_debuff, while the PARAMETER_UP_RELEASE types share
			// release_buff. EffectTypeToDescription can still add a direction suffix to either,
			// based on the effect value.
			return "release_debuff";
		case Game.AttachEffect.AttachEffectType.WHITE_DEF_UP:
			return string.Empty;
		
			
		
		// Attribute-specific attack buffs carry a color in the base name. EffectTypeToDescription
		// then appends the direction, giving attack-red-up when IsBuff is true.
		case Game.AttachEffect.AttachEffectType.BLACK_ATK_UP:
			return "attack-black";
		case Game.AttachEffect.AttachEffectType.BLUE_ATK_UP:
			return "attack-blue";
		case Game.AttachEffect.AttachEffectType.RED_ATK_UP:
			return "attack-red";
		case Game.AttachEffect.AttachEffectType.GREEN_ATK_UP:
			return "attack-green";
		case Game.AttachEffect.AttachEffectType.WHITE_ATK_UP:
			return "attack-white";

		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// UIEffectKindと値から最終的なアイコン名を決定する
	/// </summary>
	public static string EffectTypeToDescription(this Game.AttachEffect.AttachEffectType type, int effectValue, bool isAll = false)
	{
		// An empty base name short-circuits, so effects without an icon yield an empty string
		// whatever the value or isAll.
		var desc = type.GetUIEffectKind();
		if (string.IsNullOrEmpty(desc)) {
			return string.Empty;
		}
		
		// The direction depends on both type and value through AttachEffectManager. IsBuff is
		// tested first, so a value it accepts gets -up even if IsDebuff would also accept it. A
		// value that neither method accepts keeps the bare base name.
		if (Game.AttachEffectManager.IsBuff(type, effectValue)) {
			desc += "-up";
		} else if (Game.AttachEffectManager.IsDebuff(type, effectValue)) {
			desc += "-down";
		}
		
		// The _all marker goes after the direction, so ATK_UP with a buff value and isAll gives
		// attack-up_all.
		if (isAll) {
			desc += "_all";
		}
		
		return desc;
	}
	
	/// <summary>
	/// HARD and HELL have their own colors. NORMAL and any other difficulty share the normal white
	/// color.
	/// </summary>
	public static UnityEngine.Color GetLabelColorWhite(this Difficulty type)
	{
		switch(type)
		{
		case Difficulty.HARD:
			return DalnomexLabelColor.QUEST_DIFFICULTY.HARD_WHITE;

		case Difficulty.HELL:
			return DalnomexLabelColor.QUEST_DIFFICULTY.HELL_WHITE;

		default:
			return DalnomexLabelColor.QUEST_DIFFICULTY.NORMAL_WHITE;
		}
	}

	/// <summary>
	/// Black counterpart of GetLabelColorWhite, with the same fallback to the normal color.
	/// </summary>
	public static UnityEngine.Color GetLabelColorBlack(this Difficulty type)
	{
		switch(type)
		{
		case Difficulty.HARD:
			return DalnomexLabelColor.QUEST_DIFFICULTY.HARD_BLACK;
			
		case Difficulty.HELL:
			return DalnomexLabelColor.QUEST_DIFFICULTY.HELL_BLACK;
			
		default:
			return DalnomexLabelColor.QUEST_DIFFICULTY.NORMAL_BLACK;
		}
	}

	/// <summary>
	/// Each Convert translates between two enums by member name, not by number: the source value
	/// becomes its name, which is then parsed in the target enum. A name missing from the target
	/// logs an error and yields the target's default value, so the paired enums need matching
	/// member names.
	/// </summary>
	public static BattleTargetType Convert(this SkillEffectTarget type)
	{
		return Parse<BattleTargetType>(type.ToString());
	}
	
	public static BattleSkillType Convert(this SkillType type)
	{
		return Parse<BattleSkillType>(type.ToString());
	}
	
	public static BattleTargetGroup Convert(this SkillBattleTarget type)
	{
		return Parse<BattleTargetGroup>(type.ToString());
	}
	
	public static Game.AttachEffect.AttachEffectType Convert(this SkillEffectEffectType type)
	{
		return Parse<Game.AttachEffect.AttachEffectType>(type.ToString());
	}
	
	public static VoiceSituationType Convert(this VoiceSituation type)
	{
		return Parse<VoiceSituationType>(type.ToString());
	}

	public static GameEnum.Parameter Convert(this AbilityEffectType type)
	{
		return Parse<Parameter>(type.ToString());
	}
	
	/// <summary>
	/// For example, AbilityRarity.SR becomes Rarity.SR only if Rarity has a member spelled SR;
	/// otherwise the result is default(Rarity).
	/// </summary>
	public static Rarity Convert(this AbilityRarity type)
	{
		return Parse<Rarity>(type.ToString());
	}

	/// <summary>
	/// Unlike the other GetLocalizeBase overloads, which return null, this one logs an error for an
	/// unlisted point type and returns an empty string.
	/// </summary>
	public static string GetLocalizeBase(this PointType type)
	{
		switch (type) {
		case PointType.STAMINA:
			return "reward.point.stamina";

		case PointType.BP:
			return "reward.point.bp";

		case PointType.EXP:
			return "reward.point.exp";

		case PointType.RANK:
			return "reward.point.rank";
			
		case PointType.LUNA:
			return "reward.point.luna";

		case PointType.CARD_LIMIT:
			return "reward.point.card_limit";

		case PointType.FOLLOW_LIMIT:
			return "reward.point.follow_limit";

		case PointType.TRAINING_LIMIT:
			return "reward.point.training_limit";

		case PointType.SUPPORT:
			return "reward.point.support";

		case PointType.login:
			return "reward.point.login";

		case PointType.login_continuous:
			return "reward.point.login_continuous";

		default:
			UnityEngine.Debug.LogError("not found point type : " + type.ToString());
			return string.Empty;
		}
	}

	/// <summary>
	/// アビリティのレアリティ枠
	/// </summary>
	/// <returns>The frame name.</returns>
	/// <param name="rarity">Rarity.</param>
	public static string GetFrameName(this AbilityRarity rarity)
	{
		switch (rarity) 
		{
		case AbilityRarity.N:
			return "ability_frame_n";
		case AbilityRarity.HN:
			return "ability_frame_hn";
		case AbilityRarity.R:
			return "ability_frame_r";
		case AbilityRarity.HR:
			return "ability_frame_hr";
		case AbilityRarity.SR:
			return "ability_frame_sr";
		case AbilityRarity.SSR:
			return "ability_frame_ssr";
		default:
			return "ability_frame_n";
		}
	}

	/// <summary>
	/// チームのアイコン画像名
	/// </summary>
	/// <returns>The icon name.</returns>
	/// <param name="team">Team.</param>
	public static string GetIconName(this Team team)
	{
		switch (team) 
		{
		case Team.CAT:
			return "img_ui_cmn_emblem-cat";
		case Team.DOG:
			return "img_ui_cmn_emblem-dog";
		case Team.RABBIT:
			return "img_ui_cmn_emblem-rabbit";
		default:
			return "img_ui_cmn_emblem-cat";
		}
	}

	/// <summary>
	/// ダメージ色
	/// </summary>
	/// <returns>The damage color.</returns>
	/// <param name="attribute">Attribute.</param>
	public static DalnomexLabelColor.ColorType GetDamageColor(Attribute attribute)
	{
		switch (attribute) 
		{
		case Attribute.RED:
			return DalnomexLabelColor.ColorType.DAMAGE_RED;
			
		case Attribute.BLUE:
			return DalnomexLabelColor.ColorType.DAMAGE_BLUE;
			
		case Attribute.GREEN:
			return DalnomexLabelColor.ColorType.DAMAGE_GREEN;
			
		case Attribute.BLACK:
			return DalnomexLabelColor.ColorType.DAMAGE_BLACK;
			
		case Attribute.WHITE:
			return DalnomexLabelColor.ColorType.DAMAGE_WHITE;
			
		default:
			return DalnomexLabelColor.ColorType.DAMAGE_COMMON;
		}
	}

	/// <summary>
	/// LV and RARE map to the longer words level and rarity. Unlisted sort types give null.
	/// </summary>
	public static string GetLocalizeBase(this AbilitySortParameter.SortType type)
	{
		switch (type)
		{
		case AbilitySortParameter.SortType.PARAMETER:
			return "ability.sort.parameter";
		case AbilitySortParameter.SortType.LV:
			return "ability.sort.level";
		case AbilitySortParameter.SortType.RARE:
			return "ability.sort.rarity";
		case AbilitySortParameter.SortType.GET:
			return "ability.sort.get";
		case AbilitySortParameter.SortType.WEAPON:
			return "ability.sort.weapon";
		default:
			return null;
		}
	}

	/// <summary>
	/// サポーターのステータスからアイコン名取得.
	/// </summary>
	public static string GetImgName(this SupporterStatus supporterStatus)
	{
		switch (supporterStatus)
		{
		case SupporterStatus.FRIEND:
			return "ico_friend";
		case SupporterStatus.FOLLOW:
			return "ico_follow";
		case SupporterStatus.FOLLOWER:
			return "ico_follower";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The grade member name, lowercased, is appended to img_ui_icon_grade_, so renaming a grade
	/// member changes the sprite it asks for.
	/// </summary>
	public static string GetSpriteName(this QuestStageGrade grade)
	{
		return "img_ui_icon_grade_" + grade.ToString().ToLower();
	}

	/// <summary>
	/// Only the five base CYBER_ shaders are mapped. The _TYPE2 variants and every other shader
	/// fall back to RED.
	/// </summary>
	public static Attribute ToAttribute(this EnemyShader shaderType)
	{
		switch (shaderType)
		{
		case EnemyShader.CYBER_RED:
			return Attribute.RED;
		case EnemyShader.CYBER_BLUE:
			return Attribute.BLUE;
		case EnemyShader.CYBER_GREEN:
			return Attribute.GREEN;
		case EnemyShader.CYBER_BLACK:
			return Attribute.BLACK;
		case EnemyShader.CYBER_WHITE:
			return Attribute.WHITE;
		default:
			return Attribute.RED;
		}
	}

	/// <summary>
	/// Most types use their event word. ANNIVERSARY maps to the 1st icon, WHITEDAY to white, OTHER
	/// to the common icon, and unlisted types to an empty string.
	/// </summary>
	public static string GetSpriteName(this ForceStoryType type)
	{
		switch (type)
		{
		case ForceStoryType.BIRTHDAY:
			return "img_ui_icon_birthday-noti";
		case ForceStoryType.CHRISTMAS:
			return "img_ui_icon_christmas-noti";
		case ForceStoryType.HALLOWEEN:
			return "img_ui_icon_halloween-noti";
		case ForceStoryType.ANNIVERSARY:
			return "img_ui_icon_1st-noti";
		case ForceStoryType.APRILFOOL:
			return "img_ui_icon_aprilfool-noti";
		case ForceStoryType.MOON:
			return "img_ui_icon_moon-noti";
		case ForceStoryType.NEWYEAR:
			return "img_ui_icon_newyear-noti";
		case ForceStoryType.VALENTINE:
			return "img_ui_icon_valentine-noti";
		case ForceStoryType.WHITEDAY:
			return "img_ui_icon_white-noti";
		case ForceStoryType.OTHER:
			return "img_ui_icon_cmn-noti";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// クエストのタイプからバトルのタイプを返す
	/// </summary>
	public static BattleType ToBattleType(this StageQuestType questType, BattleType defaultValue)
	{
		switch (questType) {
		case StageQuestType.EVENT:
		case StageQuestType.SCORE_EVENT:
		case StageQuestType.EC:
			return BattleType.EVENT;
		case StageQuestType.TOWER:
		case StageQuestType.TOWER_BB:
			return BattleType.TOWER;
		case StageQuestType.NORMAL:
			return BattleType.STORY;
		default:
			return defaultValue;
		}
	}

	/// <summary>
	/// 「${0}達成報酬」
	/// </summary>
	public static string GetRewardTitle(this QuestStageGrade param)
	{
		// The uppercased grade member name is prefixed directly to the localized title text, with
		// no separator between them.
		return param.ToString().ToUpper() + Localize.Get("home.bigboss_info.gradereward.title");
	}

	/// <summary>
	/// Ten shaders count as cyber: the five base colors and their _TYPE2 variants. ToAttribute
	/// converts only the base five.
	/// </summary>
	public static bool IsCyberShader(this EnemyShader shader)
	{
		switch (shader)
		{
			case EnemyShader.CYBER_RED:
			case EnemyShader.CYBER_BLUE:
			case EnemyShader.CYBER_GREEN:
			case EnemyShader.CYBER_BLACK:
			case EnemyShader.CYBER_WHITE:
			case EnemyShader.CYBER_RED_TYPE2:
			case EnemyShader.CYBER_BLUE_TYPE2:
			case EnemyShader.CYBER_GREEN_TYPE2:
			case EnemyShader.CYBER_BLACK_TYPE2:
			case EnemyShader.CYBER_WHITE_TYPE2:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// BERSERK counts as dark alongside DARK.
	/// </summary>
	public static bool IsDarkShader(this EnemyShader shader)
	{
		return shader == EnemyShader.DARK || shader == EnemyShader.BERSERK;
	}

	public static bool IsShadyShader(this EnemyShader shader)
	{
		return shader == EnemyShader.SHADY;
	}

	public static bool IsAncientShader(this EnemyShader shader)
	{
		return shader == EnemyShader.ANCIENT;
	}

	/// <summary>
	/// COMMON matches any team. Each of the three team targets matches only its own team, and any
	/// other target matches none.
	/// </summary>
	public static bool IsMatch(this ItemTargetTeam targetTeam, Team team)
	{
		switch (targetTeam)
		{
			case ItemTargetTeam.CAT:
				return team == Team.CAT;

			case ItemTargetTeam.DOG:
				return team == Team.DOG;

			case ItemTargetTeam.RABBIT:
				return team == Team.RABBIT;

			case ItemTargetTeam.COMMON:
				return true;

			default:
				return false;
		}
	}
}

/*
 * Builds every asset name the game loads from fixed strings joined with ids, so a spelling here
 * must match the asset exactly; the Get methods only concatenate and never check that the asset
 * exists. Battle sound and effect names get their middle parts from the private AttackName and
 * EffectName, so for the same arguments an attack, once or loop sound and its effect differ only
 * in the "se_battle_" or "eff_battle_" start. Enum values enter names through
 * ToString().ToLower(), so renaming an enum member changes the asset it selects.
 */
using GameEnum;
using AttachEffectType = Game.AttachEffect.AttachEffectType;

namespace Dalnomex
{
	/// <summary>
	/// Names of the game's assets, by kind: each name is a prefix for its kind ("bgm_", "se_",
	/// "eff_", "img_", "mot_", "prop_", "stg_", "vo_") followed by what it shows, all in lower
	/// case. Character parts start with "chr_" and props with "prop_", the prefixes
	/// CharacterModelDefine.GetResourceType sorts parts by. The Get methods build a name from an
	/// id of the master data. Most callers name it DalnomexResourceDefine (the class of that
	/// name below); it holds only its nested classes.
	/// </summary>
	public class ResourceDefine
	{
		/// <summary>
		/// Protected, so only a subclass can create one; the sealed DalnomexResourceDefine below
		/// has a private constructor, so neither type can be created from outside.
		/// </summary>
		protected ResourceDefine()
		{
		}

		public static class BGM
		{
			public static class Top
			{
				public const string TOP = "bgm_top";
			}

			public static class Home
			{
				public const string BATTLE_RESULT = "bgm_battle_result";
				public const string CHARACTER_STORY = "bgm_character_story";
				public const string END_CONTENT = "bgm_end_content";
				public const string GACHA = "bgm_gacha";
				public const string GACHA_ANIMATION = "bgm_gacha_animation";
				public const string MYPAGE_VR = "bgm_mypage_vr";
				public const string MYROOM = "bgm_myroom";
				public const string TOWER = "bgm_tower";
				public const string TOWER_RESULT = "bgm_tower_result";
			}

			public static class Battle
			{
				public const string BATTLE_NORMAL01 = "bgm_battle_normal01";
				public const string BATTLE_QUEST01 = "bgm_battle_quest01";
				public const string BATTLE_EVENT01 = "bgm_battle_event01";
				public const string BATTLE_BOSS01 = "bgm_battle_boss01";
				public const string BATTLE_ARENA01 = "bgm_battle_arena01";
				public const string BATTLE_TOWER01 = "bgm_battle_tower01";
			}
		}

		public static class SE
		{
			/// <summary>
			/// The SE group that stays loaded the whole game: ASSET_NAME is its asset,
			/// GROUP_NAME the name SoundManager plays it by: the group's name, which is its asset's
			/// (AudioGroupDefine.groupName), so the code plays it by either.
			/// </summary>
			public static class Common
			{
				public const string ASSET_NAME = "se_common";
				public const string GROUP_NAME = "se_common";

				public const string OK = "se_ok";
				public const string BACK = "se_back";
				public const string CHANGE = "se_change";
				public const string MOVE = "se_move";
				public const string SWIPE = "se_swipe";
				public const string POPUP = "se_popup";
				public const string ERROR = "se_error";
				public const string GAUGE = "se_gauge";
				public const string STAMP = "se_stamp";
				public const string FIGURE = "se_figure";
				public const string DRESS = "se_dress";
				public const string ROAD1 = "se_road1";
				public const string DOOR_OPEN01 = "se_door_open01";
				public const string FIRE01 = "se_fire01";
				public const string BATTLE_LOSE = "se_battle_lose";
				public const string EVOLUTION01 = "se_evolution01";
				public const string EVOLUTION02 = "se_evolution02";
				public const string LIMITBREAK01 = "se_limitbreak01";
				public const string POWERUP01 = "se_powerup01";
				public const string POWERUP02 = "se_powerup02";
				public const string SEAL_PEEL = "se_seal_peel";
				public const string SEAL_STICK = "se_seal_stick";
				public const string SEAL_UP = "se_seal_up";
				public const string TREASURE02 = "se_treasure02";
				public const string TREASURE03 = "se_treasure03";
				public const string GACHA01 = "se_gacha01";
				public const string GACHA02 = "se_gacha02";
				public const string GACHA03 = "se_gacha03";
				public const string GACHA04 = "se_gacha04";
				public const string GACHA05 = "se_gacha05";
				public const string GACHA10 = "se_gacha10";
				public const string GACHA99 = "se_gacha99";
			}

			public static class Battle
			{
				/// <summary>
				/// Starts the same way as every name below and every name the Get methods here
				/// build, all of which begin with "se_battle_".
				/// </summary>
				public const string BATTLE_SE_SET_NAME = "se_battle";

				public const string SELECTED = "se_battle_selected";
				public const string DEAD = "se_battle_dead";
				public const string CONTINUE = "se_battle_continue";
				public const string CHANGE_LIGHT = "se_battle_change_light";
				public const string BOSS_DROP = "se_battle_boss_drop";
				public const string SKILL_CUTIN = "se_battle_skill_cutin";
				public const string SKILL_CUTIN_RED = "se_battle_skill_cutin_red";
				public const string SKILL_CUTIN_BLUE = "se_battle_skill_cutin_blue";
				public const string SKILL_CUTIN_GREEN = "se_battle_skill_cutin_green";
				public const string SKILL_CUTIN_WHITE = "se_battle_skill_cutin_white";
				public const string SKILL_CUTIN_BLACK = "se_battle_skill_cutin_black";
				public const string SKILL_CUTIN_HEAL = "se_battle_skill_cutin_heal";
				public const string SKILL_CUTIN_BUFF = "se_battle_skill_cutin_buff";
				public const string SKILL_CUTIN_DEBUFF = "se_battle_skill_cutin_debuff";
				public const string SKILL_CUTIN_AILMENT = "se_battle_skill_cutin_ailment";

				/// <summary>
				/// A hit of the weapon: "_critical" for a critical, "_miss" for a miss, and the
				/// attribute and its rank when the attack has one.
				/// </summary>
				public static string GetDamageSeId(WeaponType weapon, bool isCritical, bool isMiss, Attribute? attribute, int rank)
				{
					// On a miss the weapon, critical flag, attribute and rank are ignored and the
					// result is always "se_battle_miss".
					return "se_battle_" + AttackName(weapon, isCritical, isMiss, attribute, rank);
				}

				public static string GetDamageCutSeId(int rank)
				{
					// The rank goes in as plain decimal digits: rank 3 gives
					// "se_battle_damage_cut_3". Unlike GetDamageCutEffect, no attribute goes into
					// the sound's name.
					return "se_battle_damage_cut_" + rank;
				}

				public static string GetOnceSeId(AttachEffectType type, int rank, int value, bool isWide = false)
				{
					// Only the sign of value is used: a negative value with rank 2 and isWide
					// gives the type's lower-case name followed by "_down_2_all".
					return "se_battle_" + EffectName(type, rank, value, isWide);
				}

				public static string GetLoopSeId(AttachEffectType type, int rank, int value)
				{
					// Loop names are never wide, and "_loop" comes after the rank: rank 1 and a
					// positive value give the type's name, then "_1_loop".
					return "se_battle_" + EffectName(type, rank, value, false) + "_loop";
				}
			}
		}

		public static class Effect
		{
			public static class Home
			{
				public const string BATTLE_RESULT_WIN_EFFECT = "eff_home_battle_result_win";
				public const string BATTLE_RESULT_REWARD = "eff_home_battle_result_reward";
				public const string BATTLE_RESULT_LVUP = "eff_home_battle_result_lvup";
				public const string TRAINING_FINISH = "eff_home_training_finish";
			}

			public static class Battle
			{
				public const string BATTLE_EFFECT_SET_NAME = "eff_battle";

				public const string SELECTED = "eff_battle_selected";
				public const string DEAD = "eff_battle_dead";
				public const string CONTINUE_ALL = "eff_battle_continue_all";
				public const string CHANGE_LIGHT = "eff_battle_change_light";
				public const string DROP_LIGHT = "eff_battle_drop_light";
				public const string BIG_BOSS_BREAK = "eff_battle_big_boss_break";
				public const string ATK_UP_BY_AILMENT = "eff_battle_atk_up_by_ailment";
				public const string ATK_UP_BY_BUFF = "eff_battle_atk_up_by_buff";
				public const string ATK_UP_BY_DEBUFF = "eff_battle_atk_up_by_debuff";
				public const string ATK_UP_BY_SELF_ATTACK = "eff_battle_atk_up_by_self_attack";
				public const string SKILL_CUTIN_RED = "eff_battle_skill_cutin_red";
				public const string SKILL_CUTIN_BLUE = "eff_battle_skill_cutin_blue";
				public const string SKILL_CUTIN_GREEN = "eff_battle_skill_cutin_green";
				public const string SKILL_CUTIN_WHITE = "eff_battle_skill_cutin_white";
				public const string SKILL_CUTIN_BLACK = "eff_battle_skill_cutin_black";
				public const string SKILL_CUTIN_HEAL = "eff_battle_skill_cutin_heal";
				public const string SKILL_CUTIN_BUFF = "eff_battle_skill_cutin_buff";
				public const string SKILL_CUTIN_DEBUFF = "eff_battle_skill_cutin_debuff";
				public const string SKILL_CUTIN_AILMENT = "eff_battle_skill_cutin_ailment";

				public static string GetAttackEffectId(WeaponType weapon, bool isCritical, bool isMiss, Attribute? attribute, int rank)
				{
					return "eff_battle_" + AttackName(weapon, isCritical, isMiss, attribute, rank);
				}

				/// <summary>
				/// The barrier that cut the damage: of the attribute, or the plain one for null.
				/// </summary>
				public static string GetDamageCutEffect(Attribute? attribute, int rank)
				{
					// With an attribute, its lower-case name and "_" go before the rank; with null
					// only the rank follows, so rank 1 gives "eff_battle_damage_cut_1".
					return "eff_battle_damage_cut_" + (attribute.HasValue ? attribute.Value.ToString().ToLower() + "_" : string.Empty) + rank;
				}

				public static string GetOnceEffectId(AttachEffectType type, int rank, int value, bool isWide = false)
				{
					return "eff_battle_" + EffectName(type, rank, value, isWide);
				}

				public static string GetLoopEffectId(AttachEffectType type, int rank, int value)
				{
					return "eff_battle_" + EffectName(type, rank, value, false) + "_loop";
				}

				public static string GetCyberHologramDownId(EnemyShader shader)
				{
					// The shader's enum name, lower-cased, picks the asset, so each shader value
					// needs its own asset.
					return "eff_battle_hologram_down_" + shader.ToString().ToLower();
				}
			}
		}

		public static class Image
		{
			public const string CARD_STORY_ICON = "img_item_story";
			public const string TIPS_MANGA = "img_tips_manga";
			public const string UNKNOWN_CARD_L = "img_card_unknown_l";

			public static string GetItemIcon(string itemId) { return "img_item_" + itemId; }
			public static string GetQuartzIcon() { return "img_item_quartz"; }
			public static string GetSupportPTIcon() { return "img_item_supportpt"; }
			/// <summary>
			/// Card and character images come in three sizes told apart by suffix: "_s" for the
			/// icon, "_m" for the face, "_l" for the full picture; UNKNOWN_CARD_L uses the same
			/// "_l" form.
			/// </summary>
			public static string GetCardIcon(string cardId) { return "img_card_" + cardId + "_s"; }
			public static string GetCardFace(string cardId) { return "img_card_" + cardId + "_m"; }
			public static string GetCardFull(string cardId) { return "img_card_" + cardId + "_l"; }

			/// <summary>
			/// The asset id of the stand-in character, shown where a character is unknown.
			/// </summary>
			public static string GetComAssetName() { return "com_00"; }
			public static string GetCharacterIcon(string assetId) { return "img_chr_" + assetId + "_s"; }
			public static string GetCharacterFace(string assetId) { return "img_chr_" + assetId + "_m"; }
			public static string GetCharacterFull(string assetId) { return "img_chr_" + assetId + "_l"; }
			/// <summary>
			/// Gives "img_chr_com_00_m", the face-size image built from GetComAssetName.
			/// </summary>
			public static string GetEmptyCharacterFace() { return GetCharacterFace(GetComAssetName()); }
			public static string GetEnemyCharcterIcon(string resourceId) { return "img_enemy_" + resourceId + "_s"; }
			public static string GetAbilityIcon(string resourceId) { return "img_ability_" + resourceId; }
			public static string GetSkillIcon(string resourceId) { return "img_skill_" + resourceId; }
			public static string GetArenaIcon(string gradeId) { return "img_arena_" + gradeId; }
			public static string GetGradeEmblem(string gradeId) { return "img_grade_" + gradeId; }
			/// <summary>
			/// number is a string and is used as given, so any zero padding must already be in it.
			/// </summary>
			public static string GetDalnomexTexture(string number) { return "img_dalnomex_" + number; }

			/// <summary>
			/// A sprite name, like the other "ico_" names of the UI atlas.
			/// </summary>
			public static string GetTeamIcon(Team team) { return "ico_team_" + team.ToString().ToLower(); }

			/// <summary>
			/// A sprite name, with the prefix of TrainingMenuThumbnail's icons.
			/// </summary>
			public static string GetTrainingItemIcon(string name) { return "img_ui_training_" + name; }
		}

		public static class CharacterModel
		{
			public const string DALNOMEX_BODY = "chr_dalnomex_body";
			public const string DALNOMEX_FACE = "chr_dalnomex_face";

			/// <summary>
			/// A character set id is the character id, "_" and the set's number (as an asset id
			/// is the character id and "_00"): "c001_02" gives "c001".
			/// </summary>
			public static string GetCharacterId(string characterSetId)
			{
				// Null and empty come back unchanged instead of throwing.
				if (string.IsNullOrEmpty(characterSetId))
				{
					return characterSetId;
				}
				// Only the last underscore counts: "a_b_c" gives "a_b", and an id with no
				// underscore comes back whole.
				int index = characterSetId.LastIndexOf('_');
				return index < 0 ? characterSetId : characterSetId.Substring(0, index);
			}

			public static string GetWeaponResourceId(string characterId, int rarity)
			{
				// The rarity is written unpadded: character "c001" at rarity 3 gives
				// "chr_c001_wpn_3".
				return "chr_" + characterId + "_wpn_" + rarity;
			}
		}

		public static class PropModel
		{
			public const string LUNA = "prop_luna";
			public const string TREASURE_BOX_BRONZE = "prop_treasure_box_bronze";
			public const string TREASURE_BOX_SILVER = "prop_treasure_box_silver";
			public const string TREASURE_BOX_GOLD = "prop_treasure_box_gold";
			public const string TREASURE_BOX_RAINBOW = "prop_treasure_box_rainbow";
			public const string TRAINING_HOOP = "prop_training_hoop";
			public const string TRAINING_KENDO = "prop_training_kendo";
			public const string TRAINING_SKIPPING = "prop_training_skipping";

			public static string GetMypageVRPropName(string characterId) { return "prop_mypage_vr_" + characterId; }
		}

		public static class Motion
		{
			public const string BATTLE_CAMERA_SET = "mot_battle_camera_set";
			/// <summary>
			/// A prefix rather than a whole name, ending in "_" so GetMypageMotion can append the
			/// motion id directly.
			/// </summary>
			public const string MYPAGE_MOTION = "mot_mypage_";
			public const string MYPAGE_DALNOMEX_IDLE_MOTION = "mot_mypage_dalnomex_idle";
			public const string TRAINIG_MENU_MOTION = "mot_training_menu";
			public const string GAHCA_ANIME_RARE = "mot_gacha_anime_rare";
			public const string GAHCA_ANIME_DALNOMEX_END_IN = "mot_gacha_anime_dalnomex_end_in";
			public const string GAHCA_ANIME_DALNOMEX_END_LP = "mot_gacha_anime_dalnomex_end_lp";

			/// <summary>
			/// Starts with MYPAGE_MOTION, which tells these motions apart by name.
			/// </summary>
			public static string GetMypageMotion(string motionId) { return MYPAGE_MOTION + motionId; }
			/// <summary>
			/// ToString("00") pads to at least two digits: 3 gives "mot_mypage_dalnomex_react_03",
			/// and 123 stays "123".
			/// </summary>
			public static string GetMypageDalnomexReactMotion(int number) { return "mot_mypage_dalnomex_react_" + number.ToString("00"); }
			public static string GetHomeIdleMotion(string characterId) { return "mot_" + characterId + "_home_idle"; }
			public static string GetCharaTop(string characterId) { return "mot_" + characterId + "_chara_top"; }
			public static string GetDressingMotion(string characterId, DressReactionType type) { return "mot_" + characterId + "_dressing_" + type.ToString().ToLower(); }
			public static string GetBattleCharacterMotionSet(string motionSetId) { return "mot_battle_" + motionSetId; }
			public static string GetBattleWin(string characterId) { return "mot_" + characterId + "_battle_win"; }
			public static string GetBattleLose(string characterId) { return "mot_" + characterId + "_battle_lose"; }
			public static string GetBattleSkill(string resourceId) { return "mot_battle_skill_" + resourceId; }
			/// <summary>
			/// The start and loop motions share the stem built by GachaDalnomexAct: isMulti true
			/// and rarityType 4 give "mot_gacha_anime_dalnomex_act_multi_4_in".
			/// </summary>
			public static string GetGachaAnimDalnomexActIn(bool isMulti, int rarityType) { return GachaDalnomexAct(isMulti, rarityType) + "_in"; }
			public static string GetGachaAnimDalnomexActLp(bool isMulti, int rarityType) { return GachaDalnomexAct(isMulti, rarityType) + "_lp"; }
			public static string GetTrainingStretch() { return "mot_training_stretch"; }
			public static string GetTrainingHulahoop() { return "mot_training_hulahoop"; }
			public static string GetTrainingJumproop() { return "mot_training_jumprope"; }
			public static string GetTrainingKendo() { return "mot_training_kendo"; }
			public static string GetTrainingLP(string trainingMotionId) { return "mot_training_" + trainingMotionId + "_lp"; }
			public static string GetTrainingEnd(string characterId) { return "mot_" + characterId + "_training_end"; }
			public static string GetTrainingFinish(string characterId) { return "mot_" + characterId + "_training_finish"; }
			public static string GetTrainingThanks(string characterId) { return "mot_" + characterId + "_training_thanks"; }
			public static string GetTutorialIntroMotion(string characterId) { return "mot_" + characterId + "_tutorial_intro"; }
			public static string GetTutorialTouchMotion(string characterId) { return "mot_" + characterId + "_tutorial_touch"; }
			public static string GetTutorialHeadTouchMotion(string characterId) { return "mot_" + characterId + "_tutorial_head_touch"; }

			private static string GachaDalnomexAct(bool isMulti, int rarityType)
			{
				return "mot_gacha_anime_dalnomex_act_" + (isMulti ? "multi_" : "single_") + rarityType;
			}
		}

		public static class Voice
		{
			/// <summary>
			/// Has no "vo_" prefix, unlike the other constants here; passed through GetAssetName it
			/// becomes "vo_limitbreak".
			/// </summary>
			public const string CARD_LIMITBREAK_VOICE = "limitbreak";
			public const string DALNOMEX_ABILITY_START = "vo_dalnomex_ability_start";
			public const string DALNOMEX_ABILITY_SUCCESS = "vo_dalnomex_ability_success";
			public const string DALNOMEX_ABILITY_GREAT_SUCCESS = "vo_dalnomex_ability_great_success";
			public const string DALNOMEX_ABILITY_SUCCESS_LV_UP = "vo_dalnomex_ability_success_lv_up";

			public static string GetAssetName(string voiceId) { return "vo_" + voiceId; }
			public static string GetEndContentTop(string characterId) { return "vo_" + characterId + "_end_content_top"; }
			public static string GetGachaTopGreeting(string characterId) { return "vo_" + characterId + "_gacha_top"; }
			public static string GetGachaAnimationCharacter(string characterId) { return "vo_" + characterId + "_gacha_animation"; }
			/// <summary>
			/// Has the same multi/single and rarity form as the gacha act motions, under the
			/// "vo_dalnomex_gacha_act_" stem.
			/// </summary>
			public static string GetGachaAnimationDalnomexAct(bool isMulti, int rarityType) { return "vo_dalnomex_gacha_act_" + (isMulti ? "multi_" : "single_") + rarityType; }
			/// <summary>
			/// The number is unpadded here, unlike the react motions: 1 gives
			/// "..._loginbonus_start_1".
			/// </summary>
			public static string GetLoginbonusStart(string characterId, int number) { return "vo_" + characterId + "_loginbonus_start_" + number; }
			public static string GetLoginbonusEnd(string characterId, int number) { return "vo_" + characterId + "_loginbonus_end_" + number; }
			public static string GetLoginbonusReset(string characterId, int number) { return "vo_" + characterId + "_loginbonus_reset_" + number; }
			public static string GetTutorialCharaIntro(string characterId) { return "vo_" + characterId + "_tutorial_intro"; }
			public static string GetTutorialCharaTouch(string characterId) { return "vo_" + characterId + "_tutorial_touch"; }
			public static string GetTutorialCharaHeadTouch(string characterId) { return "vo_" + characterId + "_tutorial_head_touch"; }
		}

		public static class Stage
		{
			public const string PIROTI = "stg_piroti";
			public const string KOUTEI = "stg_koutei";
			public const string YAJUHANSHO = "stg_yajuhansho";
		}

		public static class SpineAnim
		{
			/// <summary>
			/// A folder path, not a prefixed asset name like the rest of this class.
			/// </summary>
			public const string MISSION_CLEAR_SPINE_PATH = "Spine/MissionClear";
		}

		/// <summary>
		/// "miss" for a miss, else the weapon, "_critical" for a critical, and the attribute and
		/// its rank when the attack has one: "sword_critical_red_2".
		/// </summary>
		private static string AttackName(WeaponType weapon, bool isCritical, bool isMiss, Attribute? attribute, int rank)
		{
			// A miss returns before anything else, so no weapon, critical or attribute part ever
			// follows "miss".
			if (isMiss)
			{
				return "miss";
			}
			string name = weapon.ToString().ToLower();
			if (isCritical)
			{
				name += "_critical";
			}
			// The rank is written only together with an attribute; without one it is dropped
			// entirely.
			if (attribute.HasValue)
			{
				name += "_" + attribute.Value.ToString().ToLower() + "_" + rank;
			}
			return name;
		}

		/// <summary>
		/// The effect type, "_down" when its value lowers the target, the rank, and "_all" when it
		/// covers the whole side: "atk_up_down_2_all".
		/// </summary>
		private static string EffectName(AttachEffectType type, int rank, int value, bool isWide)
		{
			// Zero counts as not lowering, so value 0 with rank 1 and not wide gives just the
			// type's name and "_1".
			return type.ToString().ToLower() + (value < 0 ? "_down" : string.Empty) + "_" + rank + (isWide ? "_all" : string.Empty);
		}
	}
}

/// <summary>
/// Dalnomex.ResourceDefine under the name most of the game uses.
/// </summary>
public sealed class DalnomexResourceDefine : Dalnomex.ResourceDefine
{
	/// <summary>
	/// Private, and the class is sealed, so the type serves only as a name for the nested classes
	/// it inherits, as in DalnomexResourceDefine.BGM.Top.TOP.
	/// </summary>
	private DalnomexResourceDefine()
	{
	}
}

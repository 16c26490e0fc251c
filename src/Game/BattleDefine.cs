/*
 * Holds battle-wide constants, layout tables and helpers shared by the battle scene. Tuning values
 * in BattleParameter are read from a settings master on every access, so SetSettingsMaster must
 * install it before any of them is read. The position helpers turn a character model or model
 * index into a UI point. They lift or scale a world point, project it through the main camera to
 * viewport space, and map that back out through the UI camera. Other helpers build sprite and icon
 * names from enums, match motion and voice asset names by substring, and load the animation curve
 * asset on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using GameEnum;
using Network;

using Game;

namespace Game
{
    public static class BattleDefine
	{
		#region binary data
		/// <summary>
		/// Integer codes for enemy rarity; only NORMAL and BOSS are named here.
		/// </summary>
		public class EnemyRarity
		{
			public const int NORMAL = 1;
            public const int BOSS = 3;
		}
        #endregion

        #region const
        public const int PLAYER_INDEX_DISTANCE = 10;
        public const int PERCENT_100 = 100;
        public const float PERCENT_100F = 100f;
        public const float ALLY_GAUGE_HEIGHT = 1.75f;
        private const float ENEMY_GAUGE_HEIGHT = 1.9f;
        private const float ENEMY_GAUGE_HEIGHT_BIGBOSS = 3.0f;
        public const int BIGBOSS_CHILD_EFFECT_ICON = 3;
        public const int SPECIAL_SKILL_CHARACTER_ID = 5;
        public const int PERMANENT_EFFECT_TURN = -1;
        public const int PERMANENT_EFFECT_USE_COUNT = -1;
        public const int ATTACK_GAUGE_MAX = 1000;
        public const float ALLY_SCALE = 0.7f;
        public const float ENEMY_SCALE = 1f;
        public static readonly string COLOR_DEFINE_PATH = "Config/BattleColorDefine";
        public static readonly string CURVE_DEFINE_PATH = "Config/BattleAnimationCurveDefine";
        public static readonly float[] BATTLE_SPEED = new float[] { 0f, 1f, ALLY_GAUGE_HEIGHT };
        public static readonly Vector3 LIGHT_ANGLES = new Vector3(50f, -20f, 0f);
        public static readonly ReadOnlyCollection<string> FALLBACK_ENEMY_MODEL_PARTS = new List<string> {
            "chr_bir01_01_body_black",
        }.AsReadOnly();
        public static readonly ReadOnlyCollection<string> MODEL_BODY_SET = new List<string> {
            "body",
            "drs",
        }.AsReadOnly();
        /// <summary>
        /// These are substrings, not full names: IsNonWeaponMotion matches a resource ID that
        /// contains any of them anywhere.
        /// </summary>
        public static readonly ReadOnlyCollection<string> NON_WEAPON_MOTIONS = new List<string> {
            "buf-01",
            "debuf-01",
            "heal-01",
            "state-01",
            "cmn_dead-01",
            "cheerl-01",
            "damage-01",
        }.AsReadOnly();
        /// <summary>
        /// IsShortTypeVoice looks for these substrings inside a voice asset name. Each is framed by
        /// an underscore and a hyphen, so a bare word such as win elsewhere in a name does not
        /// match.
        /// </summary>
        public static readonly ReadOnlyCollection<string> SHORT_TYPE_VOICES = new List<string> {
            "_start-",
            "_wave-",
            "_win-",
            "_lose-",
            "_damage-",
            "_attack-",
            "_buf-",
            "_debuf-",
            "_heal-",
            "_state-",
        }.AsReadOnly();
        private static readonly Vector3 IDLE_CAMERA_BASE_POSITION = new Vector3(0f, 0f, -0.3f);
        private static readonly Vector3 IDLE_CAMERA_BASE_POSITION_BIGBOSS = new Vector3(0f, 0f, 0.0f);
        /// <summary>
        /// One slot per party member, four in all, indexed by slot; the rotation tables below have
        /// the same four indices.
        /// </summary>
        public static readonly Vector3[] WAVE_ALLY_DEFAULT_POSITIONS = new Vector3[] { new Vector3(-0.88f, 0f, -4.724f), new Vector3(-0.33f, 0f, -4.724f), new Vector3(0.22f, 0f, -4.724f), new Vector3(0.77f, 0f, -4.724f) };
        /// <summary>
        /// Written in tenths and multiplied by 0.1, so the first slot ends up at (-0.9, 0, -5.23).
        /// </summary>
        public static readonly Vector3[] WAVE_ALLY_DEFAULT_POSITIONS_BIGBOSS = new Vector3[] { 0.1f * new Vector3(-9f, 0f, -52.3f), 0.1f * new Vector3(-2f, 0f, -52.3f), 0.1f * new Vector3(5f, 0f, -52.3f), 0.1f * new Vector3(12f, 0f, -52.3f) };
        public static readonly Quaternion[] WAVE_ALLY_DEFAULT_ROTATIONS = new Quaternion[] { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
        public static readonly Quaternion[] WAVE_ALLY_DEFAULT_ROTATIONS_BIGBOSS = new Quaternion[] { Quaternion.Euler(0f, 0f, 0f), Quaternion.Euler(0f, -15f, 0f), Quaternion.Euler(0f, -18f, 0f), Quaternion.Euler(0f, -20f, 0f) };
        /// <summary>
        /// Four entries, all zero from default array initialization.
        /// </summary>
        public static readonly float[] ALLY_DELAY_TIME = new float[4];
        /// <summary>
        /// Indexed first by the number of enemies in the wave, then by slot: entry n holds n
        /// positions, so a three-enemy wave reads [3][0] to [3][2]. Entry 0 is empty and there is
        /// no row for more than four enemies.
        /// </summary>
        public static readonly Vector3[][] WAVE_ENEMY_DEFAULT_POSITIONS = new Vector3[][] { new Vector3[0], new Vector3[] { new Vector3(-1.3f, 0f, 2.337f) }, new Vector3[] { new Vector3(-1.3f, 0f, 2.337f), new Vector3(-0.22f, 0f, 2.337f) }, new Vector3[] { new Vector3(-2.3f, 0f, 2.337f), new Vector3(-1.01f, 0f, 2.337f), new Vector3(0.21f, 0f, 2.337f) }, new Vector3[] { new Vector3(-2.38f, 0f, 2.337f), new Vector3(-1.3f, 0f, 2.337f), new Vector3(-0.22f, 0f, 2.337f), new Vector3(0.86f, 0f, 2.337f) } };
        /// <summary>
        /// Same shape as the table above, written in tenths; a lone enemy sits at the origin.
        /// </summary>
        public static readonly Vector3[][] WAVE_ENEMY_DEFAULT_POSITIONS_BIGBOSS = new Vector3[][] { new Vector3[0], new Vector3[] { 0.1f * new Vector3(0f, 0f, 0f) }, new Vector3[] { 0.1f * new Vector3(-30f, 0f, 0f), 0.1f * new Vector3(0f, 0f, 0f) }, new Vector3[] { 0.1f * new Vector3(-15f, 0f, -25f), 0.1f * new Vector3(0f, 0f, 0f), 0.1f * new Vector3(8f, 0f, -25f) }, new Vector3[] { 0.1f * new Vector3(-15f, 0f, 0f), 0.1f * new Vector3(0f, 0f, 0f), 0.1f * new Vector3(8f, 0f, 0f), 0.1f * new Vector3(20f, 0f, 0f) } };
        public static readonly float[] ENEMY_DELAY_TIME = new float[] { 0.33333334f, 0.5f, 0.16666667f, 0.33333334f };
        public static readonly Vector3 ALLY_SKILL_BASE_POSITION = new Vector3(0f, 0f, 7.2f);
        public static readonly Vector3 ENEMY_SKILL_BASE_POSITION = Vector3.zero;
        /// <summary>
        /// GetCompatibilitySpriteName appends these names to a prefix supplied by the caller.
        /// </summary>
        private static readonly Dictionary<GameEnum.Compatibility, string> _compatibility2SpriteName = new Dictionary<GameEnum.Compatibility, string> {
            {
                GameEnum.Compatibility.GOOD,
                "good"
            },
            {
                GameEnum.Compatibility.NORMAL,
                "common"
            },
            {
                GameEnum.Compatibility.BAD,
                "bad"
            }
        };
        /// <summary>
        /// {0} takes the effect description and {1} the size suffix from RankToIconSuffix;
        /// GetStatusIconName fills both.
        /// </summary>
        public static readonly string STATUS_ICON_FORMAT = "img_status_{0}-{1}";
        /// <summary>
        /// Row r (counted from 1) holds r offsets. Only the fourth row has nonzero entries, in its
        /// third and fourth slots. It is read through GetAddingGaugePosition.
        /// </summary>
        private static readonly List<List<Vector2>> ADDING_GAUGE_POSITION = new List<List<Vector2>> { new List<Vector2> { Vector2.zero }, new List<Vector2> { Vector2.zero, Vector2.zero }, new List<Vector2> { Vector2.zero, Vector2.zero, Vector2.zero }, new List<Vector2> { Vector2.zero, Vector2.zero, new Vector2(-0.06f, 0f), new Vector2(0.06f, 0f) } };
        /// <summary>
        /// Letters for slots 0 to 3; a big boss gets DISTINCTION_BOSS_TEXT instead.
        /// </summary>
        private static readonly string[] DISTINCTION_TEXT = new string[] { "A", "B", "C", "D" };
        private static readonly string DISTINCTION_BOSS_TEXT = "BOSS";
        /// <summary>
        /// GetCharacterCenter2DPosition uses this bone as a character's on-screen center when the
        /// bone exists.
        /// </summary>
        public static readonly string UI_TARGET_BONE_NAME = "E_Target";
        /// <summary>
        /// IsSpecialSkillMotion looks for this substring in a motion resource ID.
        /// </summary>
        public static readonly string SPECIAL_SKILL_NAME = "attacksp";
        #endregion

        public static class MotionEventName
		{
			public static readonly string ON_DAMAGE = "OnDamage";

			public static readonly string PLAY_SHAKE = "PlayShake";
		}

		/// <summary>
		/// Every getter calls GetInt on settingsMaster each time it is read, with no caching, so a
		/// newly installed master takes effect at once. Each getter passes its own built-in
		/// default, which is the value used when the key is missing.
		/// </summary>
		public static class BattleParameter
		{
		    public static int ARENA_TURN_LIMIT
		    {
		        get
		        {
		            return BattleDefine.settingsMaster.GetInt("arena.turn_limit", 140);
		        }
		    }

            public static int CRITICAL_DEFENSE_DOWN_PERCENT
            {
                get
                {
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.critical_defense_down_percent", 0);
                }
            }

            public static int CRITICAL_DAMAGE_UP_PERCENT
			{
				get
				{
					return BattleDefine.settingsMaster.GetInt("battle.parameter.critical_damage_up_percent", 50);
				}
			}

			public static int CRITICAL_HIT_PROBABILITY
			{
				get
				{
					return BattleDefine.settingsMaster.GetInt("battle.parameter.critical_hit_probability", 15);
				}
			}

			public static int NEAR_MISS_DAMAGE_RATE
			{
				get
				{
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.near_miss_damage_rate", 0);
				}
			}

			public static int ATTACK_COEFFICIENT
			{
				get
				{
					// The default is PERCENT_100, i.e. 100.
					return BattleDefine.settingsMaster.GetInt("battle.parameter.attack_coefficient", BattleDefine.PERCENT_100);
				}
			}

			public static int DEFENSE_COEFFICIENT
			{
				get
				{
					return BattleDefine.settingsMaster.GetInt("battle.parameter.defense_coefficient", 50);
				}
			}

            public static int DAMAGE_RANGE
			{
				get
				{
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.damage_range", 5);
				}
			}

			public static int SPEED_RANDOM_RANGE
			{
				get
				{
					return BattleDefine.settingsMaster.GetInt("battle.parameter.speed_range", 3);
				}
			}

			public static int ADVANTAGE_ATTRIBUTE_DAMAGE_FLUCTUATION
			{
				get
				{
					return BattleDefine.settingsMaster.GetInt("battle.parameter.advantage_attribute.damage_fluctuation", 50);
				}
			}

			public static int ADVANTAGE_ATTRIBUTE_EFFECT_PROBABILITY_FLUCTUATION
			{
				get
				{
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.advantage_attribute.effect_probability_fluctuation", 15);
				}
			}

			public static int DISADVANTAGE_ATTRIBUTE_DAMAGE_FLUCTUATION
			{
				get
				{
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.disadvantage_attribute.damage_fluctuation", 25);
				}
			}

			public static int DISADVANTAGE_ATTRIBUTE_EFFECT_PROBABILITY_FLUCTUATION
			{
				get
				{
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.disadvantage_attribute.effect_probability_fluctuation", 15);
				}
			}

            #region 確率付与関連
            public static int ATTACH_EFFECT_ACCURACY_BASE_UNIT_DEXTERITY
            {
                get
                {
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.attach_effect_accuracy.base_unit_dexterity", BattleDefine.PERCENT_100);
                }
            }

            public static int ATTACH_EFFECT_ACCURACY_BASE_UNIT_EVASION
            {
                get
                {
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.attach_effect_accuracy.base_unit_evasion", 5);
                }
            }

            /// <summary>
            /// This default and the evasion calibration default below reuse PLAYER_INDEX_DISTANCE
            /// for the number 10. The base dexterity default above reuses PERCENT_100 for 100.
            /// </summary>
            public static int ATTACH_EFFECT_ACCURACY_DEXTERITY_CALIBRATION_PERCENT
            {
                get
                {
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.attach_effect_accuracy.dexterity_calibration_percent", BattleDefine.PLAYER_INDEX_DISTANCE);
                }
            }

            public static int ATTACH_EFFECT_ACCURACY_EVASION_CALIBRATION_PERCENT
            {
                get
                {
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.attach_effect_accuracy.evasion_calibration_percent", BattleDefine.PLAYER_INDEX_DISTANCE);
                }
            }
            #endregion

            #region 武器相性
            public static float WEAK_WEAPON_COEFFICIENT
            {
                get
                {
                    // The setting is stored as an integer percent and turned into a fraction, so
                    // the default 50 becomes 0.5f. Dividing by the float 100f keeps integer
                    // division from truncating the result to 0.
                    return BattleDefine.settingsMaster.GetInt("battle.parameter.weak_weapon_coefficient", 50) / BattleDefine.PERCENT_100F;
                }
            }
            #endregion
        }

		public static class AttachEffectRank
		{
            public const int ZERO = 0;

            public const int NEGATIVE_DEFAULT = -1;

            public const int POSITIVE_DEFAULT = 1;
		}

		public static class ContinueLimit
		{
			public const int FREE = 0;

			public const int NO_CONTINUE = -1;
		}

        /// <summary>
        /// RECORD_COUNT is 200. PLAYER, ENEMY and BOSS are side codes, and BOSS shares the value 3
        /// with EnemyRarity.BOSS.
        /// </summary>
        public static class BattleRecordDefine
        {
            public const int RECORD_COUNT = 200;

            public const int PLAYER = 1;

            public const int ENEMY = 2;

            public const int BOSS = 3;
        }

        /// <summary>
        /// Stays null until SetSettingsMaster runs. Every BattleParameter getter dereferences it,
        /// so it must be set first.
        /// </summary>
        private static Network.SettingsMasterInfo settingsMaster = null;
        public static void SetSettingsMaster(Network.SettingsMasterInfo info)
        {
            // Replaces any earlier master, and later parameter reads see the new values.
            settingsMaster = info;
        }

        private static BattleAnimationCurveDefine _animationCurveDefine = null;

        public static BattleAnimationCurveDefine animationCurveDefine
        {
            get
            {
                // The asset is loaded from Resources on first read and kept afterwards. If the
                // load finds nothing, the field stays null and the next read tries again.
                if (_animationCurveDefine == null)
                {
                    _animationCurveDefine = Resources.Load<BattleAnimationCurveDefine>(CURVE_DEFINE_PATH);
                }
                return _animationCurveDefine;
            }
        }

        #region utility
        /// <summary>
        /// GetCharacter2DPosition uses this as its height lift: 3.0 in a big boss wave, 1.9
        /// otherwise.
        /// </summary>
        public static float GetEnemyGaugeHeight(bool isBigBossWave)
        {
            return isBigBossWave ? ENEMY_GAUGE_HEIGHT_BIGBOSS : ENEMY_GAUGE_HEIGHT;
        }

		/// <summary>
		///  指定したモーションのリソースIDが武器モーションではないか
		/// </summary>
		/// <param name="resourceId"></param>
		/// <returns></returns>
		public static bool IsNonWeaponMotion(string resourceId)
		{
			// Null or empty IDs return false, the same answer a weapon motion gets.
			if (string.IsNullOrEmpty(resourceId))
			{
				return false;
			}
			// This is a substring match: any ID containing heal-01 returns true, wherever it sits
			// in the name.
			foreach (string element in NON_WEAPON_MOTIONS)
			{
				if (resourceId.Contains(element))
				{
					return true;
				}
			}
			return false;
		}

        public static bool IsShortTypeVoice(string assetName)
        {
            // Null or empty names are reported as not short.
            if(string.IsNullOrEmpty(assetName))
            {
                return false;
            }
            foreach (string element in SHORT_TYPE_VOICES)
            {
                if (assetName.Contains(element))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the base position of the idle camera
        /// </summary>
        /// <returns> camera base position </returns>
        public static Vector3 GetIdleCameraBasePosition(bool isBigBoss)
        {
            return isBigBoss ? IDLE_CAMERA_BASE_POSITION_BIGBOSS : IDLE_CAMERA_BASE_POSITION;
        }

        public static bool IsZeroFrame(float duration)
        {
            // True when the duration is shorter than one frame at 60 frames per second. For
            // example, 0.01 is below 1/60 (about 0.0167) and gives true, while 0.02 gives false.
            return duration < 1f / 60f;
        }

        public static string GetCompatibilitySpriteName(Compatibility compatibility, string formatSpriteName = "")
        {
            // For example, GOOD with the prefix icon_ gives icon_good; with the default empty
            // prefix only the mapped name is returned.
            return formatSpriteName + _compatibility2SpriteName.GetSafe(compatibility);
        }

        public static string RankToIconSuffix(int rank)
        {
            // The three named rank levels map to s, m and l. Any other value is compared with
            // DOWN: values below DOWN give s, and everything else, including values above UP,
            // gives l.
            switch (rank)
            {
                case (int)GameDefine.RankLevel.DOWN:
                    return "s";
                case (int)GameDefine.RankLevel.EQUAL:
                    return "m";
                case (int)GameDefine.RankLevel.UP:
                    return "l";
                default:
                    return (rank < (int)GameDefine.RankLevel.DOWN ? "s" : "l");
            }
        }

        public static string GetStatusIconName(AttachEffect.AttachEffectType type, int rank, int effectValue)
        {
            // With an effect description D and the EQUAL rank, the name is img_status_D-m.
            return string.Format(STATUS_ICON_FORMAT, GameEnumExtend.EffectTypeToDescription(type, effectValue, false), RankToIconSuffix(rank));
        }

        public static Vector2 GetAddingGaugePosition(Vector2 location)
        {
            // location.y is a row number counted from 1 and location.x a slot counted from 0; both
            // are truncated to int for indexing, so y must be at least 1. For example, (2, 4)
            // passes both checks and returns (-0.06, 0), while (4, 4) fails the x check and
            // returns zero.
            if (location.y <= ADDING_GAUGE_POSITION.Count && location.x < ADDING_GAUGE_POSITION[(int)location.y - 1].Count)
            {
                return ADDING_GAUGE_POSITION[(int)location.y - 1][(int)location.x];
            }
            return Vector2.zero;
        }

        public static string IndexToDistinctionText(int index)
        {
            // Index 2 gives C; an index of 4 or more gives an empty string.
            if (index < DISTINCTION_TEXT.Length)
            {
                return DISTINCTION_TEXT[index];
            }
            return string.Empty;
        }

        public static string CharacterInfoToDistinctionText(BattleCharacterInfo info)
        {
            if(info == null)
            {
                return string.Empty;
            }

            // A big boss shows BOSS whatever its positionIndex is.
            if (info.isBigBoss == true)
            {
                return DISTINCTION_BOSS_TEXT;
            }

            return BattleDefine.IndexToDistinctionText(info.positionIndex);
        }

        public static Color32 GetAttributeTextColor(GameEnum.Attribute attribute)
        {
            // Starts as white, so any attribute without a case below keeps white text.
            Color32 white = Color.white;
            switch (attribute)
            {
                case GameEnum.Attribute.BLUE:
                    white = new Color32(138, 213, 255, 255);
                    break;

                case GameEnum.Attribute.RED:
                    white = new Color32(228, 123, 123, 255);
                    break;

                case GameEnum.Attribute.GREEN:
                    white = new Color32(180, 229, 128, 255);
                    break;

                case GameEnum.Attribute.WHITE:
                    white = new Color32(235, 210, 160, 255);
                    break;

                case GameEnum.Attribute.BLACK:
                    white = new Color32(187, 135, 200, 255);
                    break;
            }
            return white;
        }

        public static Vector4 GetGaugeColliderSetting(bool isPlayer, bool isBigBoss)
        {
            // The player check comes first, so a player passed with isBigBoss true still gets the
            // player setting.
            if (isPlayer)
            {
                return new Vector4(135f, 340f, 0f, -140f);
            }
            if (isBigBoss)
            {
                return new Vector4(160f, 300f, -160f, -85f);
            }
            return new Vector4(124f, 240f, 0f, -85f);
        }

        /// <summary>
        /// Return the center position of target in 2D coordinates 
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        public static Vector3 GetCharacter2DPosition(CharacterModelController character, bool isUser, bool ignoreAnimationPosition, bool isBigBossChild)
        {
            if (character != null)
            {
                // ignoreAnimationPosition picks the transform position instead of the one
                // GetPosition returns.
                Vector3 position = ignoreAnimationPosition ? character.transform.position : character.GetPosition();
                return GetCharacter2DPosition(position, isUser, ignoreAnimationPosition, isBigBossChild);
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Return the center position of target in 2D coordinates 
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Vector3 GetCharacter2DPosition(Vector3 position, bool isUser, bool ignoreAnimationPosition, bool isBigBossChild)
        {
            // Both cameras are fetched from their managers on every call.
            Camera uICamera = BattleUIManager.Instance.GetUICamera();
            Camera camera = Game3DManager.Instance.GetCameraController().GetMainCamera();
            // The point is lifted before projection: by 1.225 for allies, otherwise by the enemy
            // gauge height. For example, an enemy at y 0 outside a big boss wave is projected from
            // y 1.9.
            float d = isUser ? 1f * 1.225f : (1f * GetEnemyGaugeHeight(isBigBossChild));
            // The world point is converted to main camera viewport coordinates and then to a world
            // point seen through the UI camera, so the result lines up with the 3D model on
            // screen.
            Vector3 viewportPoint = camera.WorldToViewportPoint(new Vector3(position.x, position.y + d, position.z));
            return uICamera.ViewportToWorldPoint(viewportPoint);
        }

        /// <summary>
        /// Return the center position of target by Character index in 2D coordinates 
        /// </summary>
        /// <param name="modelIndex"></param>
        /// <returns></returns>
        public static Vector3 GetCharacter2DPosition(int modelIndex, bool isUser, bool ignoreAnimationPosition = false, bool isBigBossChild = false)
        {
            // An index that does not exist returns Vector3.zero before any model lookup.
            if (!CharacterManager.Instance.IsExist(modelIndex))
            {
                return Vector3.zero;
            }
            CharacterModelController characterModel = CharacterManager.Instance.GetCharacterModel(modelIndex);
            return GetCharacter2DPosition(characterModel, isUser, ignoreAnimationPosition, isBigBossChild);
        }

        /// <summary>
        /// Return the bone position in 2D coordinates 
        /// </summary>
        /// <param name="modelIndex"></param>
        /// <param name="boneName"></param>
        /// <returns></returns>
        public static Vector3 GetCharacterBone2DPosition(int modelIndex, string boneName, bool isUser)
        {
            if (!CharacterManager.Instance.IsExist(modelIndex))
            {
                return Vector3.zero;
            }
            CharacterModelController characterModel = CharacterManager.Instance.GetCharacterModel(modelIndex);
            if (characterModel == null)
            {
                return Vector3.zero;
            }
            Transform boneTransform = characterModel.GetBoneTransformByBoneName(boneName);
            // Falls back to the model root when the named bone is not found.
            boneTransform = boneTransform != null ? boneTransform : characterModel.transform;
            Vector3 position = boneTransform.position;
            Camera uICamera = BattleUIManager.Instance.GetUICamera();
            Camera camera = Game3DManager.Instance.GetCameraController().GetMainCamera();
            // The bone height is scaled, not lifted. For example, an ally bone at y 2 is projected
            // from y 1.4 (0.7 x 2), while an enemy bone stays at 2.
            float num = isUser ? ALLY_SCALE : ENEMY_SCALE;
            Vector3 viewportPoint = camera.WorldToViewportPoint(new Vector3(position.x, position.y * num, position.z));
            return uICamera.ViewportToWorldPoint(viewportPoint);
        }


        /// <summary>
        /// Returns the center position of target in 2D coordinates
        /// </summary>
        /// <param name="character"></param>
        /// <returns> 2D coordinates </returns>
        public static Vector3 GetCharacterCenter2DPosition(CharacterModelController character, bool isUser)
        {
            if (character == null)
            {
                return Vector3.zero;
            }
            Transform boneTransform = character.GetBoneTransformByBoneName(UI_TARGET_BONE_NAME);
            Vector3 position = character.transform.position;
            Bounds currentBounds;
            // The E_Target bone gives the center directly. Without it, the bounds center height
            // times characterHeightScale is added to the root height. For example, root y 0,
            // bounds center y 1.2 and scale 0.5 give y 0.6.
            if ( boneTransform != null)
            {
                position = boneTransform.position;
            }
            else
            {
                currentBounds = character.GetCurrentBounds();
                position.y = position.y + (currentBounds.center.y * character.characterHeightScale);
            }

            Camera uICamera = BattleUIManager.Instance.GetUICamera();
            Camera camera = Game3DManager.Instance.GetCameraController().GetMainCamera();
            Vector3 viewportPoint = camera.WorldToViewportPoint(new Vector3(position.x, position.y, position.z));
            return uICamera.ViewportToWorldPoint(viewportPoint);
        }

        /// <summary>
        /// Returns the center position of target in 2D coordinates
        /// </summary>
        /// <param name="modelIndex"></param>
        /// <returns> 2D coordinates </returns>
        public static Vector3 GetCharacterCenter2DPosition(int modelIndex, bool isUser)
        {
            if (!CharacterManager.Instance.IsExist(modelIndex))
            {
                return Vector3.zero;
            }
            CharacterModelController characterModel = CharacterManager.Instance.GetCharacterModel(modelIndex);
            return GetCharacterCenter2DPosition(characterModel, isUser);
        }

        public static bool IsSpecialSkillMotion(MotionDefine motion, bool isBigBoss)
        {
            if (motion == null || string.IsNullOrEmpty(motion.name))
            {
                return false;
            }
            return IsSpecialSkillMotion(motion.name, isBigBoss);
        }

        public static bool IsSpecialSkillMotion(string resourceId, bool isBigBoss = false)
        {
            // A big boss never reports a special skill motion, whatever the name.
            if (isBigBoss == true)
            {
                return false;
            }
            // This is a substring match, so any resource ID containing attacksp counts.
            return resourceId.Contains(SPECIAL_SKILL_NAME);
        }
        #endregion

        /// <summary>
        /// コンティニュー１回分のお値段
        /// </summary>
        public static int ContinuePrice
        {
            get
            {
				// The REVIVE shop entry is looked up on every read; nothing is cached.
				Network.ShopItemInfo continueInfo = DalnomexDataManager.GetMaster().GetShopInfo(GameEnum.ShopType.REVIVE);
				// A missing entry logs an error and gives a price of 0.
				if (continueInfo == null)
				{
					Debug.LogError("continueInfo == null)");
					return 0;
				}
                return continueInfo.price;
            }
        }
    }
}

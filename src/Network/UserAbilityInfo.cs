/*
 * Models an ability the user owns together with its effects, converting server strings for weapon
 * type, effect type and value type into game enums. Three constructors cover the full ability
 * response, values given with a weapon type string, and values with an already parsed weapon type
 * plus an id. Fields that a constructor does not set stay null or zero. AbilityEffectInfo holds
 * one main or sub effect as a parameter, an integer value and a value type.
 */
using System.Collections.Generic;

namespace Network {
	public class UserAbilityInfo {
		/// <summary>
		/// Only this constructor fills name, baseValue and time. The dto must be non-null and its
		/// main effect is read unchecked, while a null sub_effects array gives an empty list.
		/// </summary>
		public UserAbilityInfo(Dalnomex.Api.UserAbilityAbilitiesResponseData dto) {
			this.abilityId = dto.user_ability_id;
			this.rarity = dto.rarity;
			this.level = dto.level;
			this.weponType = GameEnumExtend.Parse<GameEnum.WeaponType>(dto.weapon_type);
			this.name = dto.name;
			this.baseValue = dto.base_value;
			this.time = dto.time;
			this.resourceId = dto.resource_id;
			this.mainEffect = new AbilityEffectInfo(dto.main_effect);
			this.subEffects = new List<AbilityEffectInfo>();
			if (dto.sub_effects != null) {
				foreach (Dalnomex.Api.UserAbilityAbilitiesSubEffectsResponseData effect in dto.sub_effects) {
					this.subEffects.Add (new AbilityEffectInfo (effect));
				}
			}

			this.failedCount = dto.continuous_fail_count;

		}

		/// <summary>
		/// Used for abilities built from other responses, such as the stage-score lists; abilityId,
		/// name, baseValue and time stay unset, and failedCount defaults to 0.
		/// </summary>
		public UserAbilityInfo(GameEnum.AbilityRarity rarity,
							   int level,
							   string weaponType,
							   string resourceId,
							   AbilityEffectInfo mainEffect,
							   List<AbilityEffectInfo> subEffects,
							   int failedCount = 0) {
			this.rarity = rarity;
			this.level = level;
			this.weponType = GameEnumExtend.Parse<GameEnum.WeaponType>(weaponType);
			this.resourceId = resourceId;
			this.mainEffect = mainEffect;
			// The given list is kept by reference, so later changes to it show through subEffects;
			// a null list stays null.
			this.subEffects = subEffects;
			this.failedCount = failedCount;
		}

		/// <summary>
		/// Takes an already parsed weapon type and an id, but like the previous constructor leaves
		/// name, baseValue and time unset.
		/// </summary>
		public UserAbilityInfo(string abilityId,
								GameEnum.AbilityRarity rarity,
								int level,
								GameEnum.WeaponType weaponType,
								string resourceId,
								AbilityEffectInfo mainEffect,
								List<AbilityEffectInfo> subEffects,
								int failedCount = 0
								) {
			this.abilityId = abilityId;
			this.rarity = rarity;
			this.level = level;
			this.weponType = weaponType;
			this.resourceId = resourceId;
			this.mainEffect = mainEffect;
			this.subEffects = subEffects;
			this.failedCount = failedCount;
		}

		public string abilityId { get; private set; }

		public GameEnum.AbilityRarity rarity { get; private set; }

		public int level { get; private set; }

		public GameEnum.WeaponType weponType { get; private set; }

		public string name { get; private set; }

		public int baseValue { get; private set; }

		public AbilityEffectInfo mainEffect { get; private set; }

		public List<AbilityEffectInfo> subEffects { get; private set; }

		public Dalnomex.Api.UserAbilityAbilitiesTimeResponseData time { get; private set; }

		public string resourceId { get; private set; }

		public int failedCount { get; private set; }
	}

	/// <summary>
	/// Each constructor turns the effect and value type strings into enums through
	/// GameEnumExtend.Parse and keeps the value as the integer received.
	/// </summary>
	public class AbilityEffectInfo {
		public AbilityEffectInfo(Dalnomex.Api.UserAbilityAbilitiesMainEffectResponseData data) {
			this.effectType = GameEnumExtend.Parse<GameEnum.Parameter> (data.effect_type);
			this.value = data.value;
			this.valueType = GameEnumExtend.Parse<GameEnum.AbilityEffectValueType> (data.value_type);
		}
		public AbilityEffectInfo(Dalnomex.Api.UserAbilityAbilitiesSubEffectsResponseData data) {
			this.effectType = GameEnumExtend.Parse<GameEnum.Parameter> (data.effect_type);
			this.value = data.value;
			this.valueType = GameEnumExtend.Parse<GameEnum.AbilityEffectValueType> (data.value_type);
		}

		public AbilityEffectInfo(string effectType, int value, string valueType) {
			this.effectType = GameEnumExtend.Parse<GameEnum.Parameter> (effectType);
			this.value = value;
			this.valueType = GameEnumExtend.Parse<GameEnum.AbilityEffectValueType> (valueType);
		}
		public GameEnum.Parameter effectType { get; private set; }

		public int value { get; private set; }

		public GameEnum.AbilityEffectValueType valueType { get; private set; }
	}
}

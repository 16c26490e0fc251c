/*
 * Turns deck card ability data from four stage-score list responses (tower and event, each as a
 * top list and a latest list) into UserAbilityInfo objects keyed by the slot string of each entry.
 * Each constructor walks its response array and builds the main effect directly. It builds the
 * sub-effects through the GetSubEffectList overload that matches that response type, then stores
 * the result with its slot. GetAbilityInfo later finds an ability by position index, first
 * converting the index to a slot name. The list is filled only while constructing and is not
 * changed afterwards.
 */
using System;
using System.Collections.Generic;

namespace Network {
	public class TowerWinnerSlotAbility {

		/// <summary>
		/// Each entry pairs the slot string from the response with the ability built from that
		/// element; order follows the response array and duplicate slots are kept.
		/// </summary>
		private List<Tuple<string, UserAbilityInfo>> abilities = new List<Tuple<string, UserAbilityInfo>>();

		/// <summary>
		/// Builds one entry per element of a tower top-list response, in array order. The main
		/// effect of each element is read without a null check, so every element needs one. The
		/// ability gets no id or name, and failedCount stays at its default 0.
		/// </summary>
		public TowerWinnerSlotAbility(Dalnomex.Api.TowerGetStageScoreTopListDeckCardsAbilitiesResponseData[] data) {
			// A null array leaves the list empty, so every later GetAbilityInfo call returns null.
			if (data == null) {
				return;
			}

			for (int index = 0; index < data.Length; index++) {
				this.abilities.Add(
					new Tuple<string, UserAbilityInfo>(
						data[index].slot,
						new UserAbilityInfo(data[index].rarity,
						data[index].level,
						data[index].weapon_type,
						data[index].resource_id,
						new AbilityEffectInfo(data[index].main_effect.effect_type,
							data[index].main_effect.value,
						data[index].main_effect.value_type),
						GetSubEffectList(data[index].sub_effects)
					)
					)
				);

			}

		}

		/// <summary>
		/// ハイスコア報酬
		/// </summary>
		/// <param name="data">Data.</param>
		public TowerWinnerSlotAbility(Dalnomex.Api.TowerGetStageScoreLatestListDeckCardsAbilitiesResponseData[] data) {
			// Same mapping as the top-list constructor, applied to the latest-list response type.
			if (data == null) {
				return;
			}

			for (int index = 0; index < data.Length; index++) {
				this.abilities.Add(
					new Tuple<string, UserAbilityInfo>(
						data[index].slot,
						new UserAbilityInfo(data[index].rarity,
							data[index].level,
							data[index].weapon_type,
							data[index].resource_id,
							new AbilityEffectInfo(data[index].main_effect.effect_type,
												  data[index].main_effect.value,
												  data[index].main_effect.value_type),
							GetSubEffectList(data[index].sub_effects)
						)
					)
				);
			}
		}

		/// <summary>
		/// Converts the position index to its slot name with AbilityHelper.GetSetPositionName and
		/// scans the entries in insertion order. The first entry whose slot string equals that name
		/// wins. Null is returned when nothing matches, including after a null or empty constructor
		/// array.
		/// </summary>
		public UserAbilityInfo GetAbilityInfo(int index) {
			var targetSlot = AbilityHelper.GetSetPositionName(index);

			for (int i = 0; i < this.abilities.Count; i++) {
				var abilitiesItem = this.abilities[i];

				if (abilitiesItem.Item1 == targetSlot) {
					return this.abilities[i].Item2;
				}
			}

			return null;
		}

		/// <summary>
		/// Turns sub-effect records into AbilityEffectInfo objects in array order; a null array
		/// yields an empty list rather than null. The three other overloads repeat this for the
		/// other response types.
		/// </summary>
		private List<AbilityEffectInfo> GetSubEffectList(Dalnomex.Api.TowerGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData[] subEffects) {
			var subEffectList = new List<AbilityEffectInfo>();

			if (subEffects != null) {
				for (int i = 0; i < subEffects.Length; i++) {
					subEffectList.Add(
						new AbilityEffectInfo(subEffects[i].effect_type,
											  subEffects[i].value,
											  subEffects[i].value_type)
					);
				}
			}

			return subEffectList;
		}

		private List<AbilityEffectInfo> GetSubEffectList(Dalnomex.Api.TowerGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData[] subEffects) {
			var subEffectList = new List<AbilityEffectInfo>();

			if (subEffects != null) {
				for (int i = 0; i < subEffects.Length; i++) {
					subEffectList.Add(
						new AbilityEffectInfo(subEffects[i].effect_type,
											  subEffects[i].value,
											  subEffects[i].value_type)
					);
				}
			}

			return subEffectList;
		}

		/// <summary>
		/// Event top-list counterpart of the tower constructors; null input leaves no entries.
		/// </summary>
		public TowerWinnerSlotAbility(Dalnomex.Api.EventGetStageScoreTopListDeckCardsAbilitiesResponseData[] data) {
			if (data == null) {
				return;
			}

			for (int index = 0; index < data.Length; index++) {
				this.abilities.Add(
					new Tuple<string, UserAbilityInfo>(
						data[index].slot,
						new UserAbilityInfo(data[index].rarity,
											data[index].level,
											data[index].weapon_type,
											data[index].resource_id,
											new AbilityEffectInfo(data[index].main_effect.effect_type,
																  data[index].main_effect.value,
																  data[index].main_effect.value_type),
											GetSubEffectList(data[index].sub_effects)
						)
					)
				);

			}

		}
		/// <summary>
		/// イベント記録ハイスコア報酬
		/// </summary>
		/// <param name="data">Data.</param>
		public TowerWinnerSlotAbility(Dalnomex.Api.EventGetStageScoreLatestListDeckCardsAbilitiesResponseData[] data) {
			if (data == null) {
				return;
			}

			for (int index = 0; index < data.Length; index++) {
				this.abilities.Add(
					new Tuple<string, UserAbilityInfo>(
						data[index].slot,
						new UserAbilityInfo(data[index].rarity,
											data[index].level,
											data[index].weapon_type,
											data[index].resource_id,
											new AbilityEffectInfo(data[index].main_effect.effect_type,
												  data[index].main_effect.value,
												  data[index].main_effect.value_type),
											GetSubEffectList(data[index].sub_effects)
						)
					)
				);
			}
		}

		private List<AbilityEffectInfo> GetSubEffectList(Dalnomex.Api.EventGetStageScoreTopListDeckCardsAbilitiesSubEffectsResponseData[] subEffects) {
			var subEffectList = new List<AbilityEffectInfo>();

			if (subEffects != null) {
				for (int i = 0; i < subEffects.Length; i++) {
					subEffectList.Add(
						new AbilityEffectInfo(subEffects[i].effect_type,
											  subEffects[i].value,
											  subEffects[i].value_type)
					);
				}
			}

			return subEffectList;
		}

		private List<AbilityEffectInfo> GetSubEffectList(Dalnomex.Api.EventGetStageScoreLatestListDeckCardsAbilitiesSubEffectsResponseData[] subEffects) {
			var subEffectList = new List<AbilityEffectInfo>();

			if (subEffects != null) {
				for (int i = 0; i < subEffects.Length; i++) {
					subEffectList.Add(
						new AbilityEffectInfo(subEffects[i].effect_type,
											  subEffects[i].value,
											  subEffects[i].value_type)
					);
				}
			}

			return subEffectList;
		}
	}
}

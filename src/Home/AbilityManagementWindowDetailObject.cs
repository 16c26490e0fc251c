/*
 * Shows one ability's detail: the base view, its sub effects reordered by
 * AbilityHelper.GetSubEffectOrder, and the localized name and value of its main effect.
 */
using UnityEngine;
using Network;
using System;
using System.Collections.Generic;

namespace Home {
	public class AbilityManagementWindowDetailObject : AbilityDetailBase {
		///<summary>
		///メインスキルの名前ラベル
		///</summary>
		[SerializeField] UILabel _mainAbilityNameLabel;
		///<summary>
		///メインスキルの大きさラベル
		///</summary>
		[SerializeField] UILabel _mainAbilityValueLabel;

		public override void SetView(UserAbilityInfo info) {
			base.SetView(info);

			InitSubAbilityAlpha();

			if (info != null && info.subEffects != null) {
                //ここで並べ替える
				List<AbilityEffectInfo> list = new List<AbilityEffectInfo>(info.subEffects);
				// Sorting a copy leaves info.subEffects in its stored order; a lower order number
				// is placed earlier in the list passed on.
				list.Sort((a, b) => {
					return AbilityHelper.GetSubEffectOrder(a.effectType) -  AbilityHelper.GetSubEffectOrder(b.effectType);
				});
				SetAndShowSubAbility(list);
			}

			_mainAbilityNameLabel.text = Localize.Get(info.mainEffect.effectType.GetLocalizeBase());
			_mainAbilityValueLabel.text = Localize.Get(info.mainEffect.valueType.GetLocalizeBase(), info.mainEffect.value);
		}
	}
}

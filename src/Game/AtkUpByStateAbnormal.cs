/*
 * Compounds the result's attack rate once for each matching condition counted for the acting
 * character. This happens only when that character is one of the effect's targets, and the rate is
 * clamped to cap + 100 when a cap is set.
 */
using System.Linq;
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		/// <summary>
		/// 攻撃強化（弱体反応）
		/// 1：効果値
		/// 2：対象弱体効果
		/// 3：（効果詳細）
		/// 4：付与対象
		/// 5：発動タイミング
		/// 
		/// 毎回発動カウントを積み重ねながら倍率を更新
		/// </summary>
		public class AtkUpByStateAbnormal : AtkUpByStateBase
		{

			public override void OnAttack (AttachEffectTempData temp)
			{
				if (!effectInfo.IsTargetCharacter (temp.runCharacter))
					return;
				var num = this._ConditionMatchCount (temp, effectInfo.targetSkillEffectCondition);
                this._RegisterAtkUpResult(temp, num);
                var atkUp = temp.result.attackUpRateByStateAbnormal;
				for (int i = 0; i < num; i++) {
					// The rate is a percentage based on 100. Starting at 100 with a value of 20
					// and two matches, it becomes 120 and then 144.
					atkUp = Mathf.CeilToInt (atkUp * ((signedEffectValue + 100.0f) / 100.0f));
					if (this.isNegative) {
						if (this.effectInfo.hasValueCap) {
							atkUp = Mathf.Max (atkUp, this.effectInfo.signedValueCap + 100);
						}
					} else {
						if (this.effectInfo.hasValueCap) {
							atkUp = Mathf.Min (atkUp, this.effectInfo.signedValueCap + 100);
						}
					}
				}
				temp.result.attackUpRateByStateAbnormal = atkUp;
			}
		}
	}
}

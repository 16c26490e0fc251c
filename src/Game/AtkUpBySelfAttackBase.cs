/*
 * Self-damage attack boost. Before the attack, the subclasses store on the target character a
 * raised attack rate computed from the HP it is about to lose. During Attack that same HP is taken
 * from the character and added to the result's damage sum. The loss is a percentage of current HP,
 * or of total HP in the Max variant, and it never leaves the character below 1 HP. A use is spent
 * only on post-attack, and only for the turn character.
 */
using System.Linq;
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		
		/// <summary>
		/// 自傷攻撃増幅
		/// 1：効果値
		/// 2：効果値2
		/// 5：発動タイミング
		/// </summary>
		public abstract class AtkUpBySelfAttackBase : ParameterUpBase
		{
			public override bool IsReduceUseCount (AttachEffectTempData temp, AttachEffectCallbackType callbackType)  
			{
				if (!temp.isTurnCharacter)
					return false;
				return callbackType == AttachEffectCallbackType.POST_ATTACK;
			}

			public override void Attack (AttachEffectTempData temp)
			{
				var reduceHP = this.CalculateReduceHP (temp);
				if (reduceHP <= 0)
					return;
				this._LogCallback (temp, BattleStringUtility.AttachEffectEventType.ATTACK);
				temp.targetCharacter.baseCharacter.Damage(reduceHP);

				temp.result.sumOfAttackedDamage += reduceHP;
				temp.result.attackRateUpBySelfAttack = true;
			}

			protected  virtual int CalculateEffectiveValue (AttachEffectTempData temp)
			{				
				var realDownHp = this.CalculateReduceHP (temp);
				// Lost HP converts to rate through value2: losing 30 HP with value2 = 50 adds
				// ceil(3000 / 50) = 60. That is added to the rate already stored, then clamped
				// toward the cap.
				int realUpP = Mathf.CeilToInt (realDownHp * 100.0f / signedEffectValue2);
				var upValue = temp.targetCharacter.attackUpRateBySelfAttack + realUpP;
				if (this.isNegative) {
					upValue = Mathf.Max (upValue, this.effectInfo.signedValueCap);
				} else {
					upValue = Mathf.Min (upValue, this.effectInfo.signedValueCap);
				}
				return upValue;
			}

			public int CalculateReduceHP (AttachEffectTempData temp)
			{
				var effectedHp = this.GetEffectedHp (temp);
				// Integer division truncates, so 7% of 150 HP gives 10 rather than 10.5.
				int downHp = effectedHp * signedEffectValue / 100;

				int calcHp = downHp;
				// Keeps at least 1 HP. With 100 current HP and a value of 100, the loss of 100 is
				// cut to 99. With 0 HP, the loss becomes -1 and Max lifts it to 0.
				if (calcHp >= temp.targetCharacter.baseCharacter.currentHp) {
					calcHp = temp.targetCharacter.baseCharacter.currentHp - 1;
				}
				calcHp = Mathf.Max (calcHp, 0);
				return calcHp;
			}

			protected virtual int GetEffectedHp (AttachEffectTempData temp)
			{				
				return temp.targetCharacter.baseCharacter.currentHp;
			}
		}

		// CurrentHP基準
		public class AtkUpBySelfAttackCurrent : AtkUpBySelfAttackBase
		{
			public override void PreAttack (AttachEffectTempData temp)
			{
				temp.targetCharacter.attackUpRateBySelfAttack = CalculateEffectiveValue (temp);
			}
		}

		// MAXHP基準
		public class AtkUpBySelfAttackMax : AtkUpBySelfAttackBase
		{
			public override void PreAttack (AttachEffectTempData temp)
			{
				temp.targetCharacter.attackUpRateBySelfAttack = CalculateEffectiveValue (temp);
			}

			protected override int GetEffectedHp (AttachEffectTempData temp)
			{				
				return temp.targetCharacter.baseCharacter.totalHealth;
			}
		}
	}
}

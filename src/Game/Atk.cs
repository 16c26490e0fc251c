/*
 * Attack effect that wakes only on the ATTACK callback. It first lets every effect on the acting
 * and target characters react through OnAttack, then passes a scaled value to
 * AttachEffectManager.ExecuteAttack and marks itself for destruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Log;

namespace Game
{
	namespace AttachEffect
	{
		/// <summary>
		/// 攻撃効果
		/// </summary>
		public class Atk : AttachEffectBase
		{
			public override EffectFlag effectFlag {
				get {
					return EffectFlag.ATTACK;
				}
			}

			public override bool IsSuccessful (AttachEffectTempData temp)  
			{
				return true;
			}

			public override bool IsWakeUpTiming (AttachEffectTempData temp, AttachEffectCallbackType callbackType)
			{
				return callbackType == AttachEffectCallbackType.ATTACK;
			}

			public override bool IsReduceUseCount (AttachEffectTempData temp, AttachEffectCallbackType callbackType)  
			{			
				return false;
			}

			public override void Attack (AttachEffectTempData temp)
			{
				this._LogCallback (temp, BattleStringUtility.AttachEffectEventType.ATTACK);

				List<AttachEffectBase> attackApplyEffects = new List<AttachEffectBase> ();
				attackApplyEffects.AddRange (temp.runCharacterEffects);
				attackApplyEffects.AddRange (temp.targetCharacterEffects);
				// The HashSet pass drops an effect that appears in both lists, so its OnAttack
				// runs once. Because a HashSet loses order, the sort afterwards is required.
				attackApplyEffects = new List<AttachEffectBase> (new HashSet<AttachEffectBase> (attackApplyEffects));
				attackApplyEffects.Sort (AttachEffectBase.ExecutionSorter);
				attackApplyEffects.ForEach ((effect) => { 
					effect.OnAttack (temp);
				});

				// Both rates are percentages: a value of 50 with rates of 120 and 100 gives
				// ceil(50 * 1.2 * 1.0) = 60. The OnAttack calls must run first, since they can
				// raise attackUpRateByStateAbnormal.
				var factor = Mathf.CeilToInt (effectInfo.signedValue * (temp.result.attackUpRateByStateAbnormal / 100.0f) * (temp.runCharacter.attackUpRate / 100.0f));
				AttachEffectManager.ExecuteAttack (temp, factor, effectInfo.signedValue2, effectInfo.probability);
				temp.result.attackAttributeRank = Mathf.Max (temp.result.attackAttributeRank, effectInfo.signedRank);
				this.MarkDestroy ();
			}
		}
	}
}

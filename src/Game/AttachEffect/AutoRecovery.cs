
/*
 * Heals the target at every turn end and adds the amount to the result's heal sum. The effect
 * stays across wave ends. Its use count drops at each TURN_END, regardless of whose turn it was.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public class AutoRecovery : AttachEffectBase
    {
        public override bool destroyOnWaveEnd { get { return false; } }

        public override bool ignoreDexEvaAdjustment { get { return true; } }

#region AttachEffectBase

        public override EffectFlag effectFlag { get { return EffectFlag.ENHANCE; } }

        public override string GetIdleEffect()
        {
            return DalnomexResourceDefine.Effect.Battle.GetOnceEffectId(sourceType, unsignedRank, signedEffectValue, false);
        }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.TURN_END);
        }

        public override void OnTurnEnd(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.TURN_END);

            // A zero value skips healing, but the log entry above is still written.
            if (effectInfo.unsignedValue == 0) return;

            var valueCondition = CreateValueCondition();
            // The heal is computed from totalHealth, not from current HP.
            int healValue = valueCondition.CalculateValue(0f, temp.targetCharacter.totalHealth);

            temp.targetCharacter.baseCharacter.Heal(healValue);
            temp.result.sumOfHeal += healValue;
        }
#endregion
    }
}

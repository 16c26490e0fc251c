
/*
 * Heals once, when the ATTACK callback wakes it. The amount is computed from the target's total
 * health and added to the result's heal sum. The effect then marks itself for removal, so its use
 * count is never reduced.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class Heal : AttachEffectBase
    {
#region AttachEffectBase
        public override bool IsWakeUpTiming(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.ATTACK);
        }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return false;
        }

        public override bool ignoreDexEvaAdjustment { get { return true; } }

        public override void Attack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.ATTACK);

            // A zero value returns before MarkDestroy, so the effect remains attached.
            if (effectInfo.unsignedValue == 0) return;

            var valueCondition = CreateValueCondition();
            int healValue = valueCondition.CalculateValue(0f, temp.targetCharacter.totalHealth);

            temp.targetCharacter.baseCharacter.Heal(healValue);
            temp.result.sumOfHeal += healValue;

            MarkDestroy(false);
        }
#endregion
    }
}

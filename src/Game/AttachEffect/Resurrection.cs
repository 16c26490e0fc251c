/*
 * Revives a dead target once, when woken on ATTACK. The heal is the value condition measured
 * against total health. The effect destroys itself whether or not revival happened, and it never
 * spends use count.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 蘇生
    /// </summary>
    public class Resurrection : AttachEffectBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.RESURRECTION; }
        }

        public override bool ignoreDexEvaAdjustment
        {
            get { return true; }
        }

        public override bool IsWakeUpTiming(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return callbackType == AttachEffectCallbackType.ATTACK;
        }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return false;
        }

        public override void Attack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.ATTACK);

            var baseCharacter = temp.targetCharacter.baseCharacter;
            // A living target wastes the effect: it is destroyed without healing.
            if (baseCharacter.isAlive)
            {
                MarkDestroy();
                return;
            }

            var condition = CreateValueCondition();
            var healValue = condition.CalculateValue(0, temp.targetCharacter.totalHealth);
            baseCharacter.Resurrection(healValue);
            // The heal total, the resurrected flag and the effect clearing apply only if
            // Resurrection actually left the character alive.
            if (baseCharacter.isAlive)
            {
                baseCharacter.RemoveNonPermanentAttachEffects();

                temp.result.sumOfHeal += healValue;
                temp.result.isResurrected = true;
            }

            MarkDestroy();
        }
    }
}

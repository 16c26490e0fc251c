
/*
 * Lets the target act first. Before the time count, it fills the attack gauge to ATTACK_GAUGE_MAX
 * and copies the value into the temporary status. On its own turn's PreAttack, it flags the result
 * as preemptive and marks itself for removal. Use counts are never reduced.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public class PreemptiveAttack : AttachEffectBase
    {
#region AttachEffectBase
        public override EffectFlag effectFlag { get { return EffectFlag.ENHANCE; } }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return false;
        }

        public override void PreCountTime(AttachEffectTempData temp)
        {
            temp.targetCharacter.baseCharacter.ChargeAttackGauge(BattleDefine.ATTACK_GAUGE_MAX);
            temp.targetCharacter.attackGauge = temp.targetCharacter.baseCharacter.attackGauge;
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            if (temp.isTurnCharacter)
            {
                temp.result.isPreemptive = true;
                MarkDestroy(true);
            }
        }
#endregion
    }
}

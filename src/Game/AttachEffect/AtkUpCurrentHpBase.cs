
/*
 * Base for HP-dependent attack boosts; the use count drops only after the turn character's own
 * attack.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    public abstract class AtkUpCurrentHpBase : ParameterUpBase
    {
        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            if (!temp.isTurnCharacter) return false;
            return (callbackType == AttachEffectCallbackType.POST_ATTACK);
        }
    }
}


/*
 * Base for attack-side stat boosts whose use count drops only after the turn character's own
 * attack completes.
 */
namespace Game.AttachEffect
{
    public abstract class AtkParameterUpBase : ParameterUpBase
    {
        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            if (!temp.isTurnCharacter) return false;
            return (callbackType == AttachEffectCallbackType.POST_ATTACK);
        }
    }
}

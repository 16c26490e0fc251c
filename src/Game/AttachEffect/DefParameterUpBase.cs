
/*
 * Base for defensive stat boosts whose use count drops at the DEFENSE callback.
 */
namespace Game.AttachEffect
{
    public abstract class DefParameterUpBase : ParameterUpBase
    {
        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.DEFENSE);
        }
    }
}


/*
 * Carries only the DEFENCE_IGNORE flag, which ImpregnableBase checks to skip its reduction. The
 * use count drops after each attack.
 */
using Game.Log; 

namespace Game.AttachEffect
{
    public class DefIgnore : AttachEffectBase
    {
#region AttachEffectBase

        public override EffectFlag effectFlag { get { return EffectFlag.DEFENCE_IGNORE; } }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.POST_ATTACK);
        }
#endregion
    }
}

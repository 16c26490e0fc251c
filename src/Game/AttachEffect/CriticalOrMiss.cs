
/*
 * Before an attack, sets the target's criticalOrMiss flag and rolls canCritical with unsignedValue
 * out of 100. The use count drops after each attack.
 */
namespace Game.AttachEffect
{
    public class CriticalOrMiss : AttachEffectBase
    {
#region AttachEffectBase

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return (callbackType == AttachEffectCallbackType.POST_ATTACK);
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            temp.targetCharacter.criticalOrMiss = true;
            temp.targetCharacter.canCritical = BattleUtility.RandomCheck(effectInfo.unsignedValue, 100);
        }
#endregion
    }
}


/*
 * On the ATTACK callback, marks for removal each non-permanent effect on the target that
 * IsReleaseTarget accepts. It then marks itself, so it fires once.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public abstract class ReleaseAllEffectBase : ReleaseEffectBase
    {
        public override void Attack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.ATTACK);

            foreach (AttachEffectBase effect in temp.targetCharacterEffects)
            {
                if(effect.isPermanent) continue;

                if (!IsReleaseTarget(temp, effect)) continue;

                effect.MarkDestroy(false);
            }

            MarkDestroy(false);
        }
    }
}

/*
 * Shared base for status ailments. Each subclass must report its own EffectFlag. The base switches
 * the idle motion to SICK, spends use count only at TURN_END, and picks a looping idle effect from
 * the effect type, unsigned rank and signed value.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 状態異常
    /// </summary>
    public abstract class AilmentBase : AttachEffectBase
    {
        public abstract override EffectFlag effectFlag
        {
            get;
        }

        public override BattleResourceManager.CharacterMotionType GetOverrideIdleMotion()
        {
            return BattleResourceManager.CharacterMotionType.SICK;
        }

        public override bool IsReduceUseCount(
            AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return callbackType == AttachEffectCallbackType.TURN_END;
        }

        public override string GetIdleEffect()
        {
            return DalnomexResourceDefine.Effect.Battle.GetLoopEffectId(
                sourceType, unsignedRank, signedEffectValue);
        }
    }
}

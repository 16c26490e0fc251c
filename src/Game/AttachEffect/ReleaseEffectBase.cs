/*
 * One-shot removal of an effect from the target. It wakes only on ATTACK, never spends use count,
 * and passes ignoreDexEvaAdjustment as true to the probability calculation. Attack gathers the
 * target's non-permanent, not yet destroyed effects whose flag overlaps the subclass's release
 * flag. It destroys one picked by BattleUtility.GetRandomIndex, then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.AttachEffect
{
    /// <summary>
    /// 効果無効化（基底）
    /// </summary>
    public abstract class ReleaseEffectBase : AttachEffectBase
    {
        protected abstract EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp);

        public override bool ignoreDexEvaAdjustment
        {
            get { return true; }
        }

        /// <summary>
        /// Matches when any bit is shared, e.g. a STATUS_AILMENT mask matches a POISON effect.
        /// </summary>
        public virtual bool IsReleaseTarget(AttachEffectTempData temp, AttachEffectBase releaseTarget)
        {
            return (_GetReleaseEffectFlag(temp) & releaseTarget.effectFlag) != EffectFlag.NONE;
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

            var list = new List<AttachEffectBase>();
            foreach (var effect in temp.targetCharacterEffects)
            {
                if (effect.isPermanent)
                {
                    continue;
                }

                if (effect.destroyed)
                {
                    continue;
                }

                if (IsReleaseTarget(temp, effect))
                {
                    list.Add(effect);
                }
            }

            // With no match nothing is removed, but this effect is still consumed below.
            if (list.Count > 0)
            {
                list[BattleUtility.GetRandomIndex(list.Count - 1)].MarkDestroy();
            }

            MarkDestroy();
        }
    }
}

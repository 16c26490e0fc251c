
/*
 * Reduces incoming damage in the defense callback. OnDefense leaves damage unchanged when the
 * attacker ignores defence, when a positive effect meets a critical hit or non-positive damage, or
 * when IsEnable rejects the attacker's attribute. Otherwise it subtracts a share of the undefended
 * damage, records its rank in the battle result and keeps at least 1. Subclasses restrict the
 * attacker attribute through targetAttribute.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public abstract class ImpregnableBase : AttachEffectBase
    {
#region AttachEffectBase
        public override bool ignoreDexEvaAdjustment { get { return true; } }

        public override bool destroyOnWaveEnd { get { return false; } }

        public override EffectFlag effectFlag { get { return (isNegative) ? EffectFlag.WEAKENING : EffectFlag.ENHANCE; } }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            // Passes 1 for both damages, so only the attribute check decides whether a defense
            // consumes a use.
            if(!IsEnable(temp, 1, 1)) return false;

            return (callbackType == AttachEffectCallbackType.DEFENSE);
        }
#endregion

#region ImpregnableBase
        protected virtual System.Nullable<GameEnum.Attribute> targetAttribute { get { return null; } }

        public override int OnDefense(AttachEffectTempData temp, AttachEffectBase.AttackResult result)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.DEFENSE);

            if (result == null) return 0;
            // A null temp returns the damage unreduced.
            if (temp == null) return result.defensedDamage;

            // 防御無視状態なら軽減しない
            if (AttachEffectManager.CheckFlag(temp.runCharacterEffects, EffectFlag.DEFENCE_IGNORE)) return result.defensedDamage;

            // プラス効果は会心ダメージなら軽減しない
            if (!effectInfo.isNegative && result.isCritical) return result.defensedDamage;

            // 防御属性以下のダメージなら軽減しない
            if (!effectInfo.isNegative && result.defensedDamage <= 0) return result.defensedDamage;

            if (!IsEnable(temp, result.plainDamage, result.defensedDamage)) return result.defensedDamage;

            // The reduction is computed from plainDamage, the damage before defence. Example:
            // plain 250 with value 15 gives ceil(37.5) = 38, taken off defensedDamage.
            int calcValue = CalcDecreaseDamage(temp, result.plainDamage, result.defensedDamage);

            if (temp.result != null)
            {
                RegisterImpregnableRank(temp, targetAttribute);
            }

            //// 削った値でダメージを1以下になっていなければ防御成功判定するのでminを1に
            return Mathf.Max(1, result.defensedDamage - calcValue);
        }

        protected virtual bool IsEnable(AttachEffectTempData temp, int baseDamage, int defensedDamage)
        {
            if (targetAttribute == null) return true;

            return temp.runCharacter.baseCharacter.mainAttribute == targetAttribute.Value;
        }

        protected virtual int CalcDecreaseDamage(AttachEffectTempData temp, int baseDamage, int defensedDamage)
        {
            return Mathf.CeilToInt((baseDamage * effectInfo.signedValue) / 100.0f);
        }

        /// <summary>
        /// Records this rank in the battle result, per attribute or in the attribute-less slot,
        /// keeping the value with the larger magnitude.
        /// </summary>
        protected virtual void RegisterImpregnableRank(AttachEffectTempData temp, System.Nullable<GameEnum.Attribute> attribute)
        {
            if (attribute == null)
            {
                temp.result.noneAttributeImpregnableRank = ChooseByAbs(effectInfo.signedRank, temp.result.noneAttributeImpregnableRank);
            }
            else
            {
                var targetValue = ChooseByAbs(effectInfo.signedRank, Utility.GetSafe(temp.result.impregnableRanks, attribute.Value));
                // Then takes the max with this rank. Example: stored −3 and this rank 2;
                // ChooseByAbs picks −3, and Max gives 2.
                temp.result.impregnableRanks[attribute.Value] = Mathf.Max(effectInfo.signedRank, targetValue);
            }
        }

        /// <summary>
        /// Returns r unless l has a strictly larger magnitude, so ties keep r.
        /// </summary>
        protected int ChooseByAbs(int l, int r) { return Mathf.Abs(l) <= Mathf.Abs(r) ? r : l; }
#endregion
    }
}

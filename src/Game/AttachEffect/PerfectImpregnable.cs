
/*
 * Damage reduction like ImpregnableBase, except that OnDefense skips the DEFENCE_IGNORE and
 * critical-hit checks. Damage passes unreduced only for non-positive damage on a positive effect
 * or a failed attribute check. The reduced result still never drops below 1.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public class PerfectImpregnable : ImpregnableBase
    {
#region AttachEffectBase

#region ImpregnableBase
        public override int OnDefense(AttachEffectTempData temp, AttachEffectBase.AttackResult result)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.DEFENSE);

            if (result == null) return 0;
            if (null == temp) return result.defensedDamage;

            //// プラス効果で防御属性以下のダメージなら軽減しない
            if (!effectInfo.isNegative && result.defensedDamage <= 0) return result.defensedDamage;

            if (!IsEnable(temp, result.plainDamage, result.defensedDamage)) return result.defensedDamage;

            int calcValue = CalcDecreaseDamage(temp, result.plainDamage, result.defensedDamage);

            if (temp.result != null)
            {
                RegisterImpregnableRank(temp, targetAttribute);
            }

            //// 削った値でダメージを1以下になっていなければ防御成功判定するのでminを1に
            return Mathf.Max(1, result.defensedDamage - calcValue);
        }
#endregion

#endregion
    }
}

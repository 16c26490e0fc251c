/*
 * Like the high-HP version, but it squares the missing share, 1 minus the current HP rate.
 * Example: value 20 at rate 0.2 adds 20 × 0.64 = 12.8. The clamped total is then rounded up with
 * CeilToInt only after adding.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    public class AtkUpCurrentHpLow : AtkUpCurrentHpBase
    {
#region AttachEffectBase
        public override void PreAttack(AttachEffectTempData temp)
        {
            float adjustValue = signedEffectValue / (float)100.0f;

            //// 対象の現在ＨＰ取得
            var currentHp = 1f - temp.targetCharacter.baseCharacter.currentHpRate;

            //// 補正量を算出
            var newRate = temp.targetCharacter.attackUpRateByCurrentHp + (adjustValue * Mathf.Pow(currentHp, 2f) * 100);
            if (isNegative)
            {
                newRate = Mathf.Max(newRate, effectInfo.signedValueCap);
            }
            else
            {
                newRate = Mathf.Min(newRate, effectInfo.signedValueCap);
            }

            temp.targetCharacter.attackUpRateByCurrentHp = Mathf.CeilToInt(newRate);
        }
#endregion
    }
}

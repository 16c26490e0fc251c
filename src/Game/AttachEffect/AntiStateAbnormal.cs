/*
 * On each PreAttack callback, adds the signed effect value to the target's antiStateProbability,
 * so a negative value lowers it.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 状態異常無効
    /// </summary>
    public class AntiStateAbnormal : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            temp.targetCharacter.speciality.antiStateProbability += effectInfo.signedValue;
        }
    }
}

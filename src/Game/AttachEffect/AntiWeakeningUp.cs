/*
 * On each PreAttack callback, adds the signed effect value to the target's
 * antiWeakeningProbability; a negative value lowers it.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// デバフ効果耐性アップ
    /// </summary>
    public class AntiWeakeningUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            temp.targetCharacter.speciality.antiWeakeningProbability += effectInfo.signedValue;
        }
    }
}

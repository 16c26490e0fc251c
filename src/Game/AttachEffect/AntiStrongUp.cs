using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 強力耐性アップ
    /// </summary>
    public class AntiStrongUp : DefParameterUpBase
    {
        /// <summary>
        /// A negative value reports WEAKENING and a positive one reports ENHANCE; release effects
        /// use this flag when picking targets.
        /// </summary>
        public override AttachEffectBase.EffectFlag effectFlag
        {
            get { return isNegative ? EffectFlag.WEAKENING : EffectFlag.ENHANCE; }
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            // Adds the signed value to the strong-resistance probability.
            temp.targetCharacter.speciality.antiStrongProbability += effectInfo.signedValue;
        }
    }
}

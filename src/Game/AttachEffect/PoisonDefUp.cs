/*
 * Logs a PRE_ATTACK event, then adds the signed effect value to the target's antiPoisonProbability
 * on each PreAttack; a negative value lowers it.
 */
using UnityEngine;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 毒防御力アップ
    /// </summary>
    public class PoisonDefUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.PRE_ATTACK);

            temp.targetCharacter.speciality.antiPoisonProbability += effectInfo.signedValue;
        }
    }
}

/*
 * Logs a PRE_ATTACK event, then adds the signed effect value to the target's
 * antiConfusionProbability on each PreAttack; a negative value lowers it.
 */
using UnityEngine;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 混乱防御力アップ
    /// </summary>
    public class ConfusionDefUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.PRE_ATTACK);

            temp.targetCharacter.speciality.antiConfusionProbability += effectInfo.signedValue;
        }
    }
}

/*
 * Logs a PRE_ATTACK event, then adds the signed effect value to the target's newMoonDefense on
 * each PreAttack; a negative value lowers it.
 */
using UnityEngine;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 闇属性防御力アップ
    /// </summary>
    public class BlackDefUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.PRE_ATTACK);

            temp.targetCharacter.speciality.newMoonDefense += effectInfo.signedValue;
        }
    }
}

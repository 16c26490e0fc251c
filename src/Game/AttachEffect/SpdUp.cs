
/*
 * Adds a boost derived from each part's base speed to its temporary speed, both before the time
 * count and before an attack. Both callbacks go through the shared _ModifySpeed action. Fixed
 * values affect only the main part.
 */
using Game.Log;

using UnityEngine;

namespace Game.AttachEffect
{
    public class SpdUp : ParameterUpBase
    {
#region AttachEffectBase

        public override void PreCountTime(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_COUNT_TIME);
            _ModifyParameters(temp, _ModifySpeed);
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);
            _ModifyParameters(temp, _ModifySpeed);
        }
#endregion

        private void _ModifySpeed(
            ValueCondition condition,
            bool isMain,
            BattleCharacterParameterInfo baseParameter,
            TempParameter tempParameter
            )
        {
            tempParameter.speed += condition.CalculateValue(0f, baseParameter.speed) * _AdjustmentFactor(isMain, condition.valueType);
        }
    }
}


/*
 * Before an attack, adds a boost derived from each part's base evasion to its temporary evasion;
 * fixed-value boosts reach only the main part.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class EvaUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);
            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                tempParameter.evasion += condition.CalculateValue(0f, baseParameter.evasion) * _AdjustmentFactor(isMain, condition.valueType);
            });
        }
    }
}

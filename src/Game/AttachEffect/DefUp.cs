
/*
 * Before an attack, adds a boost derived from each part's base defense to its temporary defense;
 * fixed-value boosts reach only the main part.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class DefUp : DefParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);
            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                tempParameter.defense += condition.CalculateValue(0f, baseParameter.defense) * _AdjustmentFactor(isMain, condition.valueType);
            });
        }
    }
}


/*
 * Before an attack, adds a boost derived from each part's base attack to that part's temporary
 * attack; fixed-value boosts reach only the main part.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class AtkUp : AtkParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);
            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                tempParameter.attack += condition.CalculateValue(0f, baseParameter.attack) * _AdjustmentFactor(isMain, condition.valueType);
            });
        }
    }
}


/*
 * Before an attack, adds a boost derived from each part's base dexterity to its temporary
 * dexterity; fixed values affect only the main part.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class DexUp : AtkParameterUpBase
    {
        public override void PreAttack(AttachEffectTempData temp)
        {
            _LogCallback(temp, BattleStringUtility.AttachEffectEventType.PRE_ATTACK);
            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                tempParameter.dexterity += condition.CalculateValue(0f, baseParameter.dexterity) * _AdjustmentFactor(isMain, condition.valueType);
            });
        }
    }
}

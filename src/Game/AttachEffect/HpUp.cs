
/*
 * On a successful attach, extends each eligible part's health by the computed amount. It heals by
 * the summed increase so current HP rises with it, then marks itself for removal. Its PreAttack
 * does nothing.
 */
using Game.Log;

namespace Game.AttachEffect
{
    public class HpUp : ParameterUpBase
    {
#region AttachEffectBase
        public override bool IsWakeUpTiming(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            return true;
        }

        public override void OnAttachSuccess(AttachEffectTempData temp)
        {
            base.OnAttachSuccess(temp);

            int sumOfUpValue = 0;

            _ModifyParameters(temp, (condition, isMain, baseParameter, tempParameter) =>
            {
                // With FIXED_VALUE, sub parts get factor 0 and add nothing to the sum.
                int upValue = condition.CalculateValue(0f, baseParameter.health) * _AdjustmentFactor(isMain, condition.valueType);
                baseParameter.ExtendHealth(upValue);
                sumOfUpValue += upValue;
            });

            // 回復したＨＰ分の量を加算する
            temp.targetCharacter.baseCharacter.Heal(sumOfUpValue);

            MarkDestroy(false);
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
        }
#endregion
    }
}

/*
 * Raises attack for one attribute during PreAttack. The callback passed to _ModifyParameters skips
 * temp parameters whose attribute differs from UpTarget. Otherwise it adds the value computed
 * against the base attack, scaled by _AdjustmentFactor.
 */
using UnityEngine;
using Mathf = UnityEngine.Mathf;

namespace Game.AttachEffect
{
    /// <summary>
    /// 属性別攻撃力アップ
    /// </summary>
    public abstract class AttributeAtkUpBase : AtkParameterUpBase
    {
        /// <summary>
        /// Defaults to RED, so a subclass that does not override it boosts RED.
        /// </summary>
        public virtual GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.RED; }
        }

        public override void PreAttack(AttachEffectTempData temp)
        {
            var attr = UpTarget;
            _ModifyParameters(temp,
                (condition, isMain, baseParameter, tempParameter) =>
                {
                    if (tempParameter.attribute != attr)
                    {
                        return;
                    }

                    tempParameter.attack +=
                        condition.CalculateValue(0, baseParameter.attack) * _AdjustmentFactor(isMain, condition.valueType);
                });
        }
    }
}

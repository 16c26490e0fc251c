/*
 * Sets UpTarget to RED, the same as the base default, so the boost applies only to RED temp
 * parameters.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 赤属性攻撃力アップ
    /// </summary>
    public class RedAtkUp : AttributeAtkUpBase
    {
        public override GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.RED; }
        }
    }
}

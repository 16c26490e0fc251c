/*
 * Sets UpTarget to BLACK, so the attack boost applies only to BLACK temp parameters.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 闇属性攻撃力アップ
    /// </summary>
    public class BlackAtkUp : AttributeAtkUpBase
    {
        public override GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.BLACK; }
        }
    }
}

/*
 * Sets UpTarget to BLUE, so the attack boost applies only to BLUE temp parameters.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 青属性攻撃力アップ
    /// </summary>
    public class BlueAtkUp : AttributeAtkUpBase
    {
        public override GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.BLUE; }
        }
    }
}

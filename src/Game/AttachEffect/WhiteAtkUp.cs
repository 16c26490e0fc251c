/*
 * Sets UpTarget to WHITE, so the attack boost applies only to WHITE temp parameters.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 白属性攻撃力アップ
    /// </summary>
    public class WhiteAtkUp : AttributeAtkUpBase
    {
        public override GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.WHITE; }
        }
    }
}

/*
 * Sets UpTarget to GREEN, so the attack boost applies only to GREEN temp parameters.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 緑属性攻撃力アップ
    /// </summary>
    public class GreenAtkUp : AttributeAtkUpBase
    {
        public override GameEnum.Attribute UpTarget
        {
            get { return GameEnum.Attribute.GREEN; }
        }
    }
}

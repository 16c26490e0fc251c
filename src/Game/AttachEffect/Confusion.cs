/*
 * Tags this ailment with CONFUSION; all its behaviour comes from the AilmentBase defaults.
 */
using UnityEngine;

namespace Game.AttachEffect
{
    /// <summary>
    /// 混乱
    /// </summary>
    public class Confusion : AilmentBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.CONFUSION; }
        }
    }
}

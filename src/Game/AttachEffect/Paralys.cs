/*
 * Tags this ailment with the STOP flag, so STATUS_AILMENT masks include it; its behaviour is the
 * AilmentBase default.
 */
using UnityEngine;
using Log = Game.Log;
using Game.AttachEffect;

namespace Game.AttachEffect
{
    /// <summary>
    /// 麻痺
    /// </summary>
    public class Paralys : AilmentBase
    {
        public override EffectFlag effectFlag
        {
            get { return EffectFlag.STOP; }
        }
    }
}

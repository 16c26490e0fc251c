/*
 * Gives ReleaseAllEffectBase STATUS_AILMENT, covering all five ailment bits, as its release flag.
 */
using Game;

namespace Game.AttachEffect
{
    /// <summary>
    /// 状態異常無効化（全員）
    /// </summary>
    public class StatusAilmentReleaseAll : ReleaseAllEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.STATUS_AILMENT;
        }
    }
}

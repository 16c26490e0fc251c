/*
 * Gives ReleaseAllEffectBase WEAKENING as its release flag, through the same override as the
 * single-target version.
 */
using Game;

namespace Game.AttachEffect
{
    /// <summary>
    /// デバフ効果無効化（全員）
    /// </summary>
    public class WeakeningReleaseAll : ReleaseAllEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.WEAKENING;
        }
    }
}

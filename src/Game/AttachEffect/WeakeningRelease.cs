/*
 * Returns WEAKENING as the release flag, so ReleaseEffectBase removes one random non-permanent
 * weakening effect from the target.
 */
using Game;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// デバフ効果無効化
    /// </summary>
    public class WeakeningRelease : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.WEAKENING;
        }
    }
}

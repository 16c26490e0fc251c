/*
 * Returns SLEEP as the release flag, so ReleaseEffectBase removes one random non-permanent SLEEP
 * effect.
 */
using Game;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// 眠り無効化
    /// </summary>
    public class SleepRelease : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.SLEEP;
        }
    }
}

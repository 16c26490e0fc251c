
/*
 * Picks darkness as the ailment flag for ReleaseEffectBase to release.
 */
namespace Game.AttachEffect
{
    /// <summary>
    /// Clears darkness.
    /// </summary>
    public class DarknessRelease : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            // The temp data is ignored, so the flag never varies.
            return EffectFlag.DARKNESS;
        }
    }
}

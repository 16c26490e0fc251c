
/*
 * Picks poison as the ailment flag for ReleaseEffectBase to release.
 */
namespace Game.AttachEffect
{
    /// <summary>
    /// Clears poison.
    /// </summary>
    public class PoisonRelease : ReleaseEffectBase
    {
        /// <summary>
        /// The temp data is ignored, so the flag never varies.
        /// </summary>
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.POISON;
        }
    }
}

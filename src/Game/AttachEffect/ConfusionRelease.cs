
/*
 * Picks confusion as the ailment flag for the shared release behaviour in ReleaseEffectBase.
 */
namespace Game.AttachEffect
{
    /// <summary>
    /// Clears confusion.
    /// </summary>
    public class ConfusionRelease : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.CONFUSION;
        }
    }
}


/*
 * Release effect whose target flag is STOP, the flag matched for paralysis.
 */
namespace Game.AttachEffect
{
    public class ParalysRelease : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.STOP;
        }
    }
}

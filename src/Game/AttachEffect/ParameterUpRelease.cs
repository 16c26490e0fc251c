
/*
 * Release effect aimed at ENHANCE-flagged effects, with dex/eva adjustment left enabled.
 */
namespace Game.AttachEffect
{
    public class ParameterUpRelease : ReleaseEffectBase
    {
        public override bool ignoreDexEvaAdjustment { get { return false; } }

        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.ENHANCE;
        }
    }
}

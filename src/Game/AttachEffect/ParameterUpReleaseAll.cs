
/*
 * Release-all variant aimed at ENHANCE-flagged effects, with dex/eva adjustment enabled.
 */
namespace Game.AttachEffect
{
    public class ParameterUpReleaseAll : ReleaseAllEffectBase
    {
        public override bool ignoreDexEvaAdjustment { get { return false; } }

        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.ENHANCE;
        }
    }
}

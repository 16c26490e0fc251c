/*
 * Removes up to signedValue weakening effects of one chosen kind from the target. IsReleaseTarget
 * requires a WEAKENING bit, a non-permanent effect and a type match from
 * targetSkillEffectCondition. Attack destroys matches in list order, then destroys itself.
 */
using Game;
using Game.Log;

namespace Game.AttachEffect
{
    /// <summary>
    /// デバフ効果無効化（対象指定）
    /// </summary>
    public class WeakeningReleaseTarget : ReleaseEffectBase
    {
        protected override EffectFlag _GetReleaseEffectFlag(AttachEffectTempData temp)
        {
            return EffectFlag.WEAKENING;
        }

        public override bool IsReleaseTarget(AttachEffectTempData temp, AttachEffectBase releaseTarget)
        {
            if ((_GetReleaseEffectFlag(temp) & releaseTarget.effectFlag) == EffectFlag.NONE)
            {
                return false;
            }

            if (releaseTarget.isPermanent)
            {
                return false;
            }

            // A condition not listed below matches nothing, so such a release only consumes
            // itself.
            switch (effectInfo.targetSkillEffectCondition)
            {
                case GameEnum.SkillTargetSkillEffectType.ATK_UP:
                    return releaseTarget is AtkUp;
                case GameEnum.SkillTargetSkillEffectType.DEF_UP:
                    return releaseTarget is DefUp;
                case GameEnum.SkillTargetSkillEffectType.DEX_UP:
                    return releaseTarget is DexUp;
                case GameEnum.SkillTargetSkillEffectType.EVA_UP:
                    return releaseTarget is EvaUp;
                case GameEnum.SkillTargetSkillEffectType.SPD_UP:
                    return releaseTarget is SpdUp;
                // DEBUFF accepts any of the five parameter effect types.
                case GameEnum.SkillTargetSkillEffectType.DEBUFF:
                    return releaseTarget is AtkUp
                        || releaseTarget is DefUp
                        || releaseTarget is DexUp
                        || releaseTarget is EvaUp
                        || releaseTarget is SpdUp;
                default:
                    return false;
            }
        }

        public override void Attack(AttachEffectTempData temp)
        {
            _LogCallback(temp, Log.BattleStringUtility.AttachEffectEventType.ATTACK);

            var count = 0;
            // Unlike the base Attack, this loop does not skip already destroyed effects, so they
            // can count toward the limit.
            foreach (var effect in temp.targetCharacterEffects)
            {
                if (IsReleaseTarget(temp, effect))
                {
                    effect.MarkDestroy();
                    // The check follows the destroy, so signedValue 2 with three matches removes
                    // two, and 0 or less still removes one.
                    if (++count >= effectInfo.signedValue)
                    {
                        break;
                    }
                }
            }

            MarkDestroy();
        }
    }
}

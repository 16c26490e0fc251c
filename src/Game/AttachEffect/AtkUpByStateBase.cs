
/*
 * Base for attack boosts that depend on buffs, debuffs or ailments found on characters in battle.
 * It replaces the inherited PreAttack with an empty one and provides shared counting helpers.
 * _ConditionMatchCount picks which character's effect list to inspect, copies and filters it, and
 * counts matches. _RegisterAtkUpResult marks the battle result with the kind of state that
 * triggered the boost. The use count drops only after the turn character's own attack.
 */
namespace Game.AttachEffect
{
    public abstract class AtkUpByStateBase : ParameterUpBase
    {

#region AttachEffectBase

        /// <summary>
        /// Empty override that satisfies the abstract PreAttack from ParameterUpBase without
        /// changing any parameter.
        /// </summary>
        public override void PreAttack(AttachEffectTempData temp)
        {
        }

        public override bool IsReduceUseCount(AttachEffectTempData temp, AttachEffectCallbackType callbackType)
        {
            if (!temp.isTurnCharacter) return false;
            return (callbackType == AttachEffectCallbackType.POST_ATTACK);
        }
#endregion

#region AtkUpByStateBase

        /// <summary>
        /// Sets one flag on the battle result according to the state kind this effect targets. A
        /// zero count sets nothing, and target kinds not listed fall through the switch untouched.
        /// </summary>
        protected void _RegisterAtkUpResult(AttachEffectTempData temp, int matchCount)
        {
            if (matchCount == 0) return;
            switch (effectInfo.targetSkillEffectCondition)
            {
                case GameEnum.SkillTargetSkillEffectType.BUFF:      temp.result.attackRateUpByBuff = true;   break;
                case GameEnum.SkillTargetSkillEffectType.DEBUFF:    temp.result.attackRateUpByDebuff = true; break;
                case GameEnum.SkillTargetSkillEffectType.POISON:
                case GameEnum.SkillTargetSkillEffectType.PARALYS:
                case GameEnum.SkillTargetSkillEffectType.SLEEP:
                case GameEnum.SkillTargetSkillEffectType.CONFUSION:
                case GameEnum.SkillTargetSkillEffectType.DARKNESS:
                case GameEnum.SkillTargetSkillEffectType.STATE_ABNORMAL:
                    temp.result.attackRateUpByAilment = true; break;
            }
        }

        /// <summary>
        /// BUFF inspects the acting character's effects, and every other condition inspects the
        /// target's. Both copy the list before RemoveAll, so the shared effect lists are left as
        /// they are. Both drop state-based boosts and permanent effects, which keeps them out of
        /// the count.
        /// </summary>
        protected int _ConditionMatchCount(AttachEffectTempData temp, GameEnum.SkillTargetSkillEffectType targetCondition)
        {
            switch (targetCondition)
            {
                case GameEnum.SkillTargetSkillEffectType.BUFF:
                    {
                        var runCharacterTargetEffectCandicates = new System.Collections.Generic.List<AttachEffectBase>(temp.runCharacterEffects);
                        runCharacterTargetEffectCandicates.RemoveAll((AttachEffectBase effect) => { return ((effect is AtkUpByStateBase) || effect.isPermanent); });

                        return _ConditionMatchCount(runCharacterTargetEffectCandicates, targetCondition);
                    }
                default:
                    {
                        var targetCharacterTargetEffectCandidates = new System.Collections.Generic.List<AttachEffectBase>(temp.targetCharacterEffects);
                        targetCharacterTargetEffectCandidates.RemoveAll((AttachEffectBase effect) => { return ((effect is AtkUpByStateBase) || effect.isPermanent); });

                        return _ConditionMatchCount(targetCharacterTargetEffectCandidates, targetCondition);
                    }
            }
        }

        /// <summary>
        /// Expects a list the caller may modify. BUFF and DEBUFF remove non-matching entries in
        /// place and return how many remain. Each single ailment returns 1 when
        /// AttachEffectManager.CheckFlag reports its flag, else 0.
        /// </summary>
        protected int _ConditionMatchCount(System.Collections.Generic.List<AttachEffectBase> effects, GameEnum.SkillTargetSkillEffectType targetCondition)
        {
            switch (targetCondition)
            {
                case GameEnum.SkillTargetSkillEffectType.BUFF:      effects.RemoveAll((AttachEffectBase effect) => { return ((effect.effectFlag & EffectFlag.ENHANCE) == 0); }); return effects.Count;
                case GameEnum.SkillTargetSkillEffectType.DEBUFF:    effects.RemoveAll((AttachEffectBase effect) => { return ((effect.effectFlag & EffectFlag.WEAKENING) == 0); }); return effects.Count;
                case GameEnum.SkillTargetSkillEffectType.CONFUSION: return AttachEffectManager.CheckFlag(effects.AsReadOnly(), EffectFlag.CONFUSION) ? 1 : 0;
                case GameEnum.SkillTargetSkillEffectType.DARKNESS:  return AttachEffectManager.CheckFlag(effects.AsReadOnly(), EffectFlag.DARKNESS) ? 1 : 0;
                // PARALYS is matched through the STOP flag.
                case GameEnum.SkillTargetSkillEffectType.PARALYS:   return AttachEffectManager.CheckFlag(effects.AsReadOnly(), EffectFlag.STOP) ? 1 : 0;
                case GameEnum.SkillTargetSkillEffectType.POISON:    return AttachEffectManager.CheckFlag(effects.AsReadOnly(), EffectFlag.POISON) ? 1 : 0;
                case GameEnum.SkillTargetSkillEffectType.SLEEP:     return AttachEffectManager.CheckFlag(effects.AsReadOnly(), EffectFlag.SLEEP) ? 1 : 0;
                // Counts ailment kinds, not effects: two poison effects still add only 1, so the
                // sum ranges from 0 to 5.
                case GameEnum.SkillTargetSkillEffectType.STATE_ABNORMAL:
                    {
                        var effectsView = effects.AsReadOnly();
                        int sumOfMatch = 0;
                        sumOfMatch += AttachEffectManager.CheckFlag(effectsView, EffectFlag.CONFUSION) ? 1 : 0;
                        sumOfMatch += AttachEffectManager.CheckFlag(effectsView, EffectFlag.DARKNESS) ? 1 : 0;
                        sumOfMatch += AttachEffectManager.CheckFlag(effectsView, EffectFlag.STOP) ? 1 : 0;
                        sumOfMatch += AttachEffectManager.CheckFlag(effectsView, EffectFlag.POISON) ? 1 : 0;
                        sumOfMatch += AttachEffectManager.CheckFlag(effectsView, EffectFlag.SLEEP) ? 1 : 0;
                        return sumOfMatch;
                    }
                // Unknown conditions log an error and count as no match.
                default:
                    UnityEngine.Debug.LogError("_HasConditionTargetEffects Unsupported condition: " + targetCondition);
                    return 0;
            }
        }
#endregion
    }
}

/*
 * Runs battle skills and turn-phase attach-effect callbacks against one shared BattleInfo, which
 * Initialize must set before any other call. ExecuteSkill picks the skill and target to use, with
 * a confused caster swapped to a copied default skill, and creates an effect for each eligible
 * character. Passive effects attach at once, while active ones wait in the unstable-effects cache.
 * The turn methods wrap a character in AttachEffectTempData, wake the cached effects due at that
 * callback, run the callback over a snapshot of the attached effects, and then lower use counts.
 * Public methods check the BattleInfo checksum on entry and refresh it after their changes.
 */
namespace Game
{
    using TalsaRa;
    using Game.AttachEffect;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class BattleSkillManager : MonoBehaviour
    {
        /// <summary>
        /// Shared battle state assigned by Initialize. The properties below read it without a null
        /// check, so calling a public method before Initialize throws once executeInfo or
        /// battleType is read.
        /// </summary>
        private BattleInfo _battleInfo;
        
        /// <summary>
        /// Mutable per-battle state: the character list, the recorder, play statistics and the
        /// cache of effects not yet attached.
        /// </summary>
        private BattleExecuteInfo executeInfo
        {
            get
            {
                return this._battleInfo.executeInfo;
            }
        }

        /// <summary>
        /// Battle type from the fixed situation, passed into each AttachEffectTempData built by the
        /// turn methods.
        /// </summary>
        private GameEnum.BattleType battleType
        {
            get
            {
                return this._battleInfo.fixedInfo.situation.battleType;
            }
        }

        public void Initialize(BattleInfo battleInfo)
        {
            this._battleInfo = battleInfo;
        }

        /// <summary>
        /// Returns the skill that actually ran, which for a confused caster is a new copied skill
        /// rather than the argument, or null when the executor is null or no skill could be
        /// resolved. Each effect of the resolved skill is tested against every character situation,
        /// and a matching character gets its own effect instance.
        /// </summary>
        public BattleCharacterSkillInfo ExecuteSkill(BattleCharacterInfo executor, BattleCharacterSkillInfo skill, int target)
        {
            // Verified before any state is read. The early null returns below leave the checksum
            // as verified and do not refresh it.
            this._Checksum();
            if (executor == null)
            {
                return null;
            }
            // Confusion can replace both the skill and the target, so the locals are overwritten
            // from the result before any further use.
            SkillAndTarget skillAndTarget = this._SelectSkillAndTarget(skill, target);
            if (skillAndTarget.IsEmpty)
            {
                return null;
            }
            skill = skillAndTarget.skill;
            target = skillAndTarget.targetIndex;
            // Effects of non-active skills attach to the character right away. Active-skill
            // effects stay cached until _WakeUpUnstableEffects resolves them at a matching
            // callback.
            bool attachImmediate = skill.type != GameEnum.BattleSkillType.ACTIVE;
            // The executor is appended so it can be matched even if executeInfo.characters has no
            // entry with its index; the HP ranks on each situation are filled in here for
            // CheckTarget.
            List<AttachEffectManager.CharacterSituation> situationList = this._CreateCharacterSituationList(new BattleCharacterInfo[] { executor });
            foreach (BattleCharacterSkillEffectInfo info in skill.effects)
            {
                foreach (AttachEffectManager.CharacterSituation situation in situationList)
                {
                    if (AttachEffectManager.CheckTarget(situation, skill, info, target, true))
                    {
                        // The run index is the owner of the resolved skill, which
                        // _CreateAttachEffectData compares with the target to decide whether the
                        // effect gets an extra turn.
                        this._RegisterEffect(situation.character, skill.target, info, skill.character.index, attachImmediate);
                    }
                }
            }
            // Runs after all effects are registered or cached.
            skill.Execute();
            // Command counts, skip counts and the skill record are kept only for active skills;
            // passive executions leave the statistics unchanged.
            if (skill.isActiveSkill)
            {
                if (executor.isUser)
                {
                    this.executeInfo.userPlayingInfo.CountUpPlayerCommandCount();
                }
                if (MonoBehaviourExtendSingleton<BattleManager>.Instance.skipAttackAnimations)
                {
                    this.executeInfo.userPlayingInfo.CountUpSkipSkillAnimation();
                }
                // The record is filed under the current wave and uses the resolved target, so a
                // confused random pick is recorded rather than the requested index.
                this.executeInfo.recorder.AddSkillRecord(this.executeInfo.waveInfo.waveCount, skill, skill.character, this.executeInfo.GetCharacterInfo(skillAndTarget.targetIndex));
            }
            this._Updatesum();
            return skill;
        }

        /// <summary>
        /// Runs the attack phases for the current character against every turn and dead character.
        /// Each phase runs for all characters before the next phase starts, so ATTACK callbacks see
        /// every PRE_ATTACK change. The caller's turnCharacters and deadCharacters lists are
        /// mutated when an effect resurrects someone, and the returned map holds one result per
        /// character.
        /// </summary>
        public Dictionary<BattleCharacterInfo, AttachEffectTempResult> AttackTurn(BattleCharacterInfo currentCharacterInfo, List<BattleCharacterInfo> turnCharacters, List<BattleCharacterInfo> deadCharacters)
        {
            this._Checksum();
            Dictionary<BattleCharacterInfo, AttachEffectTempResult> dictionary = new Dictionary<BattleCharacterInfo, AttachEffectTempResult>();
            List<AttachEffectTempData> list = new List<AttachEffectTempData>();
            // Dead characters get a status too, so attack effects can act on them and resurrection
            // can be detected afterwards. A character present in both lists ends up with one
            // entry.
            Dictionary<BattleCharacterInfo, TempStatus> tempStatusMap = this._CreateTempStatusMap(new ICollection<BattleCharacterInfo>[] { turnCharacters, deadCharacters });
            TempStatus ownerStatus;
            // The current character may be absent from both lists; a status is created so every
            // temp data below has an owner.
            if (!tempStatusMap.TryGetValue(currentCharacterInfo, out ownerStatus) || (ownerStatus == null))
            {
                ownerStatus = new TempStatus(currentCharacterInfo);
                tempStatusMap[currentCharacterInfo] = ownerStatus;
            }
            foreach (TempStatus status in tempStatusMap.Values)
            {
                // Each entry pairs the acting owner with one target status, including the owner
                // paired with itself.
                AttachEffectTempData item = new AttachEffectTempData(this.battleType, ownerStatus, status);
                // Allies and enemies are looked up by the target's player index, not the owner's.
                item.allies = this.executeInfo.GetAllyCharacter(status.baseCharacter.playerIndex);
                item.enemies = this.executeInfo.GetEnemyCharacter(status.baseCharacter.playerIndex, false);
                list.Add(item);
            }
            foreach (AttachEffectTempData temp in list)
            {
                this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.PRE_ATTACK);
                // The snapshot lets an effect callback add or remove effects without breaking the
                // loop.
                this._ForeachWithCopy<AttachEffectBase>(temp.targetCharacterEffects, delegate (AttachEffectBase effect) {
                    effect.PreAttack(temp);
                });
                this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.PRE_ATTACK);
            }
            foreach (AttachEffectTempData temp in list)
            {
                this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.ATTACK);
                this._ForeachWithCopy<AttachEffectBase>(temp.targetCharacterEffects, delegate (AttachEffectBase effect) {
                    effect.Attack(temp);
                    // Damage is logged after every single effect, reading the result as it stands
                    // at that point.
                    this._LogAttackDamage(temp.result, effect);
                });
                this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.ATTACK);
            }
            foreach (AttachEffectTempData temp in list)
            {
                this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.POST_ATTACK);
                this._ForeachWithCopy<AttachEffectBase>(temp.targetCharacterEffects, delegate (AttachEffectBase effect) {
                    effect.PostAttack(temp);
                });
                this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.POST_ATTACK);
            }
            foreach (AttachEffectTempData temp in list)
            {
                // Remove returns true only if the character was still in the dead list, and
                // Contains stops a second entry in the turn list. Example: a resurrected character
                // listed only as dead moves to the end of turnCharacters.
                if (temp.result.isResurrected && (deadCharacters.Remove(temp.targetCharacter.baseCharacter) && !turnCharacters.Contains(temp.targetCharacter.baseCharacter)))
                {
                    turnCharacters.Add(temp.targetCharacter.baseCharacter);
                }
            }
            foreach (AttachEffectTempData temp in list)
            {
                // Keys are unique because the list was built from the status map, so no result
                // overwrites another.
                dictionary[temp.targetCharacter.baseCharacter] = temp.result;
            }
            this._Updatesum();
            return dictionary;
        }

        /// <summary>
        /// Starts the character's turn: skill cooldowns tick first, then due cached effects wake
        /// for TURN_BEGIN, then each attached effect gets OnTurnBegin, then use counts drop.
        /// </summary>
        public void PrepareTurn(BattleCharacterInfo currentCharacterInfo)
        {
            this._Checksum();
            BattleCharacterInfo baseCharacter = currentCharacterInfo;
            baseCharacter.CoolDownSkills();
            AttachEffectTempData temp = new AttachEffectTempData(this.battleType, currentCharacterInfo);
            this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.TURN_BEGIN);
            this._ForeachWithCopy<AttachEffectBase>(currentCharacterInfo.attachEffects, delegate (AttachEffectBase effect) {
                effect.OnTurnBegin(temp);
            });
            this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.TURN_BEGIN);
            this._Updatesum();
        }

        /// <summary>
        /// Ends the character's turn. The attack gauge is reset before callbacks. Every attached
        /// effect gets OnTurnEnd and then loses one remaining turn in the same pass, and expired
        /// effects are pruned on all turn characters, not only the current one. Returns the
        /// TURN_END result so the caller can show poison or similar outcomes.
        /// </summary>
        public AttachEffectTempResult FinalizeTurn(BattleCharacterInfo currentCharacterInfo, List<BattleCharacterInfo> turnCharacters)
        {
            this._Checksum();
            currentCharacterInfo.ResetAttackGauge();
            AttachEffectTempData temp = new AttachEffectTempData(this.battleType, currentCharacterInfo);
            this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.TURN_END);
            this._ForeachWithCopy<AttachEffectBase>(currentCharacterInfo.attachEffects, delegate (AttachEffectBase effect) {
                effect.OnTurnEnd(temp);
                // Remaining turns drop by one at each of the owner's turn ends, including the turn
                // in which a self-applied effect was cast; _CreateAttachEffectData adds one turn
                // for that case.
                effect.ReduceTurn(1);
            });
            this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.TURN_END);
            // Pruning runs only after all callbacks and use-count updates, so an effect that
            // expires here still ran its OnTurnEnd.
            foreach (BattleCharacterInfo info in turnCharacters)
            {
                info.RemoveExpiredAttachEffects();
            }
            // Poison damage dealt at turn end counts toward big-boss damage only when the result's
            // target is a big boss and poison damage happened.
            if (((temp.result.baseTargetCharacter != null) && temp.result.baseTargetCharacter.isBigBoss) && temp.result.hasPoisonDamage)
            {
                this.executeInfo.userPlayingInfo.AddBigBossDamage(temp.result.sumOfPoisonDamage);
            }
            this._Updatesum();
            return temp.result;
        }

        /// <summary>
        /// Marks every effect flagged for wave end on each non-null character, then prunes. A null
        /// list does nothing, including no checksum refresh.
        /// </summary>
        public void FinalizeWave(List<BattleCharacterInfo> turnCharacters)
        {
            this._Checksum();
            if (turnCharacters == null)
            {
            }
            else
            {
                turnCharacters.ForEach(delegate (BattleCharacterInfo character) {
                    if (character != null)
                    {
                        foreach (AttachEffectBase effect in character.attachEffects)
                        {
                            // Effects are only marked inside this loop; removal is left to
                            // RemoveExpiredAttachEffects after the loop ends.
                            if (effect.destroyOnWaveEnd)
                            {
                                effect.MarkDestroy(false);
                            }
                        }
                        character.RemoveExpiredAttachEffects();
                    }
                });
                this._Updatesum();
            }
        }

        /// <summary>
        /// Runs PRE_COUNT_TIME for turn and dead characters before gauges charge. A null list
        /// counts as empty, and a character listed in both is processed twice. Only characters not
        /// dead after their callbacks are returned, so the caller charges gauges just for those.
        /// </summary>
        public List<AttachEffectTempData> PreChargeAttackGauge(List<BattleCharacterInfo> turnCharacters, List<BattleCharacterInfo> deadCharacters)
        {
            this._Checksum();
            List<AttachEffectTempData> list = new List<AttachEffectTempData>();
            List<BattleCharacterInfo> characters = new List<BattleCharacterInfo>();
            if (turnCharacters != null)
            {
                characters.AddRange(turnCharacters);
            }
            if (deadCharacters != null)
            {
                characters.AddRange(deadCharacters);
            }
            foreach (BattleCharacterInfo info in characters)
            {
                // Battle type here comes from the BattleManager singleton rather than from this
                // instance's BattleInfo.
                AttachEffectTempData temp = new AttachEffectTempData(MonoBehaviourExtendSingleton<BattleManager>.Instance.battleType, info);
                this._WakeUpUnstableEffects(temp, AttachEffectBase.AttachEffectCallbackType.PRE_COUNT_TIME);
                this._ForeachWithCopy<AttachEffectBase>(info.attachEffects, delegate (AttachEffectBase effect) {
                    effect.PreCountTime(temp);
                });
                this._ReduceUseCounts(temp, AttachEffectBase.AttachEffectCallbackType.PRE_COUNT_TIME);
                // Checked after the callbacks, so an effect that revives or kills during
                // PRE_COUNT_TIME decides whether the character is returned.
                if (temp.targetCharacter.baseCharacter.isDie)
                {
                }
                else
                {
                    list.Add(temp);
                }
            }
            this._Updatesum();
            return list;
        }

        /// <summary>
        /// Builds one situation per non-null battle character plus any appended character whose
        /// index is not already present, then fills in HP ranks. Without execute info or its
        /// character list the result is empty and appends are ignored. The returned list keeps
        /// insertion order; only the per-side copies are sorted.
        /// </summary>
        private List<AttachEffectManager.CharacterSituation> _CreateCharacterSituationList(params BattleCharacterInfo[] appends)
        {
            List<AttachEffectManager.CharacterSituation> list = new List<AttachEffectManager.CharacterSituation>();
            if ((this.executeInfo == null) || (this.executeInfo.characters == null))
            {
                return list;
            }
            foreach (BattleCharacterInfo info in this.executeInfo.characters)
            {
                if (info != null)
                {
                    list.Add(new AttachEffectManager.CharacterSituation(info));
                }
            }
            if ((appends != null) && (appends.Length > 0))
            {
                foreach (BattleCharacterInfo append in appends)
                {
                    if (append == null)
                    {
                        continue;
                    }
                    // Duplicates are detected by character index, not by reference, so an appended
                    // object sharing an index with a listed one is skipped.
                    if (list.Exists(listNode => listNode.characterIndex == append.index))
                    {
                        continue;
                    }
                    list.Add(new AttachEffectManager.CharacterSituation(append));
                }
            }

            // Ranks are computed separately for the user side and the other side, so each side has
            // its own rank 0. The rank fields are set on the same situation objects held in the
            // returned list.
            List<AttachEffectManager.CharacterSituation> userSituations = new List<AttachEffectManager.CharacterSituation>();
            List<AttachEffectManager.CharacterSituation> nonUserSituations = new List<AttachEffectManager.CharacterSituation>();
            foreach (AttachEffectManager.CharacterSituation situation in list)
            {
                if (situation.character.isUser)
                {
                    userSituations.Add(situation);
                }
                else
                {
                    nonUserSituations.Add(situation);
                }
            }
            this._UpdateHpAsc(userSituations);
            this._UpdateHpAsc(nonUserSituations);
            return list;
        }

        /// <summary>
        /// Sorts by current HP rate ascending, then gives each entry the count of living characters
        /// before it (ascending rank) and after it (descending rank). Example: rates 0.2 dead, 0.5
        /// alive, 0.8 alive give ascending 0, 0, 1 and descending 2, 1, 0. Dead characters do not
        /// advance the count, and List.Sort gives no set order for equal rates.
        /// </summary>
        private void _UpdateHpAsc(List<AttachEffectManager.CharacterSituation> list)
        {
            list.Sort((c0, c1) => c0.character.currentHpRate.CompareTo(c1.character.currentHpRate));
            int ascRank = 0;
            for (int i = 0; i < list.Count; i++)
            {
                list[i].currentHpAsc = ascRank;
                ascRank += list[i].character.isAlive ? 1 : 0;
            }
            int discRank = 0;
            for (int j = list.Count - 1; j >= 0; j--)
            {
                list[j].currentHpDisc = discRank;
                discRank += list[j].character.isAlive ? 1 : 0;
            }
        }

        /// <summary>
        /// Adds attack damage to the player statistics only when the running character is a user,
        /// the effect carries the ATTACK flag and the statistics exist. Damage to a boss also
        /// counts as boss damage on the last wave only, and any targeted damage counts as big-boss
        /// damage whenever the battle has a big boss.
        /// </summary>
        private void _LogAttackDamage(AttachEffectTempResult result, AttachEffectBase effect)
        {
            if ((effect == null) || (result == null))
            {
            }
            else if (((result.runCharacter == null) || (result.runCharacter.baseCharacter == null)) || !result.runCharacter.baseCharacter.isUser)
            {
            }
            else
            {
                if ((effect.effectFlag & AttachEffectBase.EffectFlag.ATTACK) == 0)
                {
                    return;
                }
                if ((this._battleInfo == null) || (this._battleInfo.executeInfo == null))
                {
                    return;
                }
                if (this._battleInfo.executeInfo.userPlayingInfo == null)
                {
                    return;
                }
                this._battleInfo.executeInfo.userPlayingInfo.AddPlayerAttackDamage(result.sumOfAttackedDamage);
                if (result.baseTargetCharacter != null)
                {
                    if (result.baseTargetCharacter.isBoss && MonoBehaviourExtendSingleton<BattleManager>.Instance.isLastWave)
                    {
                        this._battleInfo.executeInfo.userPlayingInfo.AddBossDamage(result.sumOfAttackedDamage);
                    }
                    if (MonoBehaviourExtendSingleton<BattleManager>.Instance.hasBigBossBattle)
                    {
                        this._battleInfo.executeInfo.userPlayingInfo.AddBigBossDamage(result.sumOfAttackedDamage);
                    }
                }
            }
        }

        /// <summary>
        /// A confused character ignores the requested skill and uses a confusion copy of its
        /// default active skill. A null skill or a skill without a character gives Empty.
        /// </summary>
        private SkillAndTarget _SelectSkillAndTarget(BattleCharacterSkillInfo skill, int targetIndex)
        {
            if ((skill == null) || (skill.character == null))
            {
                return SkillAndTarget.Empty;
            }
            BattleCharacterInfo character = skill.character;
            if (AttachEffectManager.IsConfusionTurn(character))
            {
                return this._CreateConfusionSkill(character.defaultActiveSkill, targetIndex);
            }
            return new SkillAndTarget(skill, targetIndex);
        }

        /// <summary>
        /// Copies the skill data and flips its target group: ENEMY and ALL become USER, USER
        /// becomes ENEMY, and any other group is kept. The target is picked at random from
        /// characters the copy may target. If none qualify, the requested index is kept. A null
        /// original gives Empty.
        /// </summary>
        private SkillAndTarget _CreateConfusionSkill(BattleCharacterSkillInfo originalSkill, int targetIndex)
        {
            if (originalSkill == null)
            {
                return SkillAndTarget.Empty;
            }
            BattleCharacterInfo owner = originalSkill.character;
            BattleCharacterSkillData data = originalSkill.CreateCopiedSkillData();
            switch (data.target)
            {
                case GameEnum.BattleTargetGroup.ENEMY:
                case GameEnum.BattleTargetGroup.ALL:
                    data.target = GameEnum.BattleTargetGroup.USER;
                    break;

                case GameEnum.BattleTargetGroup.USER:
                    data.target = GameEnum.BattleTargetGroup.ENEMY;
                    break;
            }
            BattleCharacterSkillInfo confusionSkill = new BattleCharacterSkillInfo(data, owner);
            int index = targetIndex;
            List<BattleCharacterInfo> characters = new List<BattleCharacterInfo>();
            foreach (BattleCharacterInfo character in this.executeInfo.characters)
            {
                if (AttachEffectManager.CanSelectSkillTarget(character, confusionSkill))
                {
                    characters.Add(character);
                }
            }
            if (characters.Count > 0)
            {
                index = global::Utility.RandomPick<BattleCharacterInfo>(characters).index;
            }
            return new SkillAndTarget(confusionSkill, index);
        }

        /// <summary>
        /// Creates an effect of the configured class and fills it from the skill effect data. An
        /// unknown class is skipped without error. An effect blocked by the target's combined
        /// disallow flags is neither cached nor attached.
        /// </summary>
        private void _RegisterEffect(BattleCharacterInfo target, GameEnum.BattleTargetGroup groupType, BattleCharacterSkillEffectInfo info, int runIndex, bool attachImmediate)
        {
            AttachEffectBase effect = AttachEffectManager.CreateAttachEffectInstance(info.effectClass);
            if (effect == null)
            {
            }
            else
            {
                AttachEffectData data = this._CreateAttachEffectData(target, groupType, info, runIndex);
                AttachEffectManager.InitializeAttachEffect(data, effect);
                if (!effect.CheckDisallowFlag(target.GetTotalDisallowFlag()))
                {
                    // Every allowed effect is cached first. Immediate effects are attached,
                    // notified and removed from the cache at once; deferred ones stay cached for
                    // _WakeUpUnstableEffects.
                    this.executeInfo.unstableAttachEffectsInfo.Caching(data, effect);
                    if (attachImmediate)
                    {
                        this.executeInfo.unstableAttachEffectsInfo.RegisterAttachEffectToBattleCharacter(target, effect);
                        effect.OnAttachSuccess(new AttachEffectTempData(this._battleInfo.fixedInfo.situation.battleType, target));
                        this.executeInfo.unstableAttachEffectsInfo.Remove(effect);
                    }
                }
            }
        }

        /// <summary>
        /// Converts skill effect data into attach data for one target; null info logs an error and
        /// returns null. Example: a two-turn effect cast by a character on itself gets remainTurn 3
        /// while turn stays 2, and a useCount of 0 or below becomes the permanent use-count
        /// constant.
        /// </summary>
        private AttachEffectData _CreateAttachEffectData(BattleCharacterInfo target, GameEnum.BattleTargetGroup targetGroup, BattleCharacterSkillEffectInfo info, int runIndex)
        {
            if (info == null)
            {
                Debug.LogError("_CreateAttachEffectData");
                return null;
            }
            int turn = info.turn;
            if ((turn > 0) && (runIndex == target.index))
            {
                turn++;
            }
            int useCount = info.useCount;
            if (useCount < 1)
            {
                useCount = BattleDefine.PERMANENT_EFFECT_USE_COUNT;
            }
            AttachEffectData data = new AttachEffectData {
                type = info.type,
                rank = info.rank,
                runCharacterIndex = runIndex,
                targetCharacterIndex = target.index,
                value = info.value,
                value2 = info.value2,
                valueType = info.valueType,
                valueCap = info.valueCap,
                valueCapType = info.valueCapType,
                probability = info.probability,
                turn = info.turn,
                remainTurn = turn,
                useCount = useCount,
                remainUseCount = useCount,
                isMainGroup = info.isMainGroup,
                targetType = info.target,
                groupType = targetGroup,
                targetSkillEffectCondition = info.targetSkillEffectCondition
            };
            return data;
        }

        /// <summary>
        /// Resolves cached effects aimed at this character whose wake timing matches the callback.
        /// A successful effect is recorded, attached and notified. A missed one is recorded and,
        /// without resistance, marked destroyed. Cached effects that are not due stay in the cache
        /// for a later callback.
        /// </summary>
        private void _WakeUpUnstableEffects(AttachEffectTempData temp, AttachEffectBase.AttachEffectCallbackType callbackType)
        {
            var effectList = this.executeInfo.unstableAttachEffectsInfo.FindEffectsByTarget(temp.targetCharacter.baseCharacter.index);
            List<AttachEffectBase> list = new List<AttachEffectBase>(effectList.Count);
            foreach (AttachEffectBase effect in effectList)
            {
                if (effect.IsWakeUpTiming(temp, callbackType))
                {
                    list.Add(effect);
                    if (effect.IsSuccessful(temp))
                    {
                        temp.result.AddSuccessEffect(effect);
                        this.executeInfo.unstableAttachEffectsInfo.RegisterAttachEffectToBattleCharacter(temp.targetCharacter.baseCharacter, effect);
                        effect.OnAttachSuccess(temp);
                    }
                    else
                    {
                        temp.result.AddMissEffect(effect);
                        TempStatus targetCharacter = temp.targetCharacter;
                        // A resistance speciality above zero sets the resist flag and then one
                        // immunity flag, chosen by whether the effect is an ailment, a buff or
                        // otherwise a weakening.
                        if (AttachEffectManager.GetAntiAlimentSpeciality(targetCharacter, effect.effectFlag) > 0)
                        {
                            temp.result.hasResistEffect = true;
                            if (AttachEffectManager.IsAilment(effect.sourceType))
                            {
                                if (targetCharacter.speciality.antiStateProbability > 0)
                                {
                                    AttachEffectType? nullable = AttachEffectManager.GetAntiAilmentEffectType(effect.effectFlag);
                                    if (nullable.HasValue)
                                    {
                                        // Immunity to the ailment is reported only when the target
                                        // lacks the inherence of the matching anti-ailment type;
                                        // if no such type exists the flag is left unchanged.
                                        temp.result.hasImmunityDebuffEffect = !targetCharacter.baseCharacter.HasInherence(nullable.GetValueOrDefault(), null);
                                    }
                                }
                            }
                            else if (AttachEffectManager.IsBuff(effect))
                            {
                                temp.result.hasImmunityBuffEffect = targetCharacter.speciality.antiStrongProbability > 0;
                            }
                            else
                            {
                                // Weakening immunity needs a positive anti-weakening probability
                                // and the absence of the ANTI_WEAKENING_UP inherence.
                                temp.result.hasImmunityDebuffEffect = (targetCharacter.speciality.antiWeakeningProbability > 0) && !targetCharacter.baseCharacter.HasInherence(AttachEffectType.ANTI_WEAKENING_UP, true);
                            }
                        }
                        else
                        {
                            // Within one call the last missed effect decides the resist flag,
                            // since a non-resisted miss resets it to false.
                            temp.result.hasResistEffect = false;
                            effect.MarkDestroy(false);
                        }
                    }
                }
            }
            // Woken effects leave the cache only after the loop, not while it iterates, whether
            // they succeeded or missed.
            list.ForEach(new Action<AttachEffectBase>(this.executeInfo.unstableAttachEffectsInfo.Remove));
        }

        /// <summary>
        /// Each effect on the target that reports this timing as a use loses one use. It runs after
        /// the phase callbacks, so each effect is charged at most once per phase.
        /// </summary>
        private void _ReduceUseCounts(AttachEffectTempData temp, AttachEffectBase.AttachEffectCallbackType callbackTiming)
        {
            this._ForeachWithCopy<AttachEffectBase>(temp.targetCharacterEffects, delegate (AttachEffectBase effect) {
                if (effect.IsReduceUseCount(temp, callbackTiming))
                {
                    effect.ReduceUseCount(1);
                }
            });
        }

        /// <summary>
        /// Iterates a snapshot so the action can change the source collection. Null items are
        /// skipped, effects removed during the loop are still visited, and effects added during it
        /// are not. Null arguments log an error and do nothing.
        /// </summary>
        private void _ForeachWithCopy<T>(IEnumerable<T> collection, Action<T> action)
        {
            if ((action == null) || (collection == null))
            {
                Debug.LogError("(action == null) || (collection == null)");
            }
            else
            {
                foreach (T local in new List<T>(collection))
                {
                    if (local != null)
                    {
                        action(local);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh status for every non-null character across all sets. A character found
        /// in more than one set keeps only the status from the last set.
        /// </summary>
        private Dictionary<BattleCharacterInfo, TempStatus> _CreateTempStatusMap(params ICollection<BattleCharacterInfo>[] characterSets)
        {
            Dictionary<BattleCharacterInfo, TempStatus> dictionary = new Dictionary<BattleCharacterInfo, TempStatus>();
            if (global::Utility.IsNullOrEmpty<ICollection<BattleCharacterInfo>>(characterSets))
            {
                return dictionary;
            }
            foreach (ICollection<BattleCharacterInfo> infos in characterSets)
            {
                if (!global::Utility.IsNullOrEmpty<BattleCharacterInfo>(infos))
                {
                    foreach (BattleCharacterInfo info in infos)
                    {
                        if (info != null)
                        {
                            dictionary[info] = new TempStatus(info);
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Array form of the map builder; null entries are skipped, and a repeated character keeps
        /// one fresh status.
        /// </summary>
        private Dictionary<BattleCharacterInfo, TempStatus> _CreateTempStatusMap(params BattleCharacterInfo[] characters)
        {
            Dictionary<BattleCharacterInfo, TempStatus> dictionary = new Dictionary<BattleCharacterInfo, TempStatus>();
            if (global::Utility.IsNullOrEmpty<BattleCharacterInfo>(characters))
            {
                return dictionary;
            }
            foreach (BattleCharacterInfo info in characters)
            {
                if (info != null)
                {
                    dictionary[info] = new TempStatus(info);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Verifies the stored checksum before a public method changes state; without BattleInfo it
        /// does nothing.
        /// </summary>
        private void _Checksum()
        {
            if (this._battleInfo != null)
            {
                this._battleInfo.CheckSum();
            }
        }

        /// <summary>
        /// Recomputes the checksum after changes so the next _Checksum call matches.
        /// </summary>
        private void _Updatesum()
        {
            if (this._battleInfo != null)
            {
                this._battleInfo.UpdateCheckSum();
            }
        }

        /// <summary>
        /// Immutable pair of the skill to run and its target index. Empty makes a new instance with
        /// a null skill and index -1, and IsEmpty looks only at the skill.
        /// </summary>
        private class SkillAndTarget
        {
            public SkillAndTarget(BattleCharacterSkillInfo skill, int targetIndex)
            {
                this.skill = skill;
                this.targetIndex = targetIndex;
            }

            public static BattleSkillManager.SkillAndTarget Empty
            {
                get
                {
                    return new BattleSkillManager.SkillAndTarget(null, -1);
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return (this.skill == null);
                }
            }

            public BattleCharacterSkillInfo skill { get; private set; }

            public int targetIndex { get; private set; }
        }
    }
}

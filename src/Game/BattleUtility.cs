/*
 * Static helpers for the battle scene: random rolls, turn limits, attribute compatibility, fade
 * tweens, model and effect placement, sound-effect loading, and a simulated action order built
 * from attack gauges. Several helpers share one path: they resolve a character's model through
 * GetModel, then work on it or return a neutral value (null, zero or false) when no model exists.
 * Asset-backed helpers check IsAssetBundleExists before loading. Loads finish in callbacks, so
 * results reach callers through onPlay or onLoad delegates rather than return values. Every public
 * method first guards against null input and returns an empty or default result.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
    public static class BattleUtility
    {
        /// <summary>
        /// Adds getter(each) over the collection; a null collection or null getter gives 0 rather
        /// than an exception.
        /// </summary>
        public static int SumOf<T>(ICollection<T> collection, System.Func<T, int> getter)
        {
            int result = 0;
            if (collection == null || getter == null)
            {
                return result;
            }

            foreach (T each in collection)
            {
                result += getter(each);
            }
            return result;
        }

        /// <summary>
        /// Reports whether another turn may start; any missing info counts as no next turn.
        /// </summary>
        public static bool HasNextTurn(BattleExecuteInfo executeInfo, BattleFixedInfo fixedInfo)
        {
            if (executeInfo == null ||
                executeInfo.userPlayingInfo == null ||
                fixedInfo == null ||
                fixedInfo.situation == null)
            {
                return false;
            }

            if (!fixedInfo.situation.hasTurnLimit)
            {
                return true;
            }
            // The limit grows with each continue. For example, turnLimit 10 and continueCount 1
            // give 20 turns, so turnCount 19 returns true and 20 returns false.
            return executeInfo.turnCount < fixedInfo.situation.turnLimit * (executeInfo.userPlayingInfo.continueCount + 1);
        }

        /// <summary>
        /// Succeeds when target is above a float drawn from 0 to lotRandom, so target reads as a
        /// percentage by default: 30 succeeds about 30% of the time, 0 never does, and anything
        /// above lotRandom always does.
        /// </summary>
        public static bool RandomCheck(float target, float lotRandom = 100f)
        {
            float rand = Random.Range(0.0F, lotRandom);
            return target > rand;
        }

        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so this returns an index from 0
        /// to length - 1.
        /// </summary>
        public static int GetRandomIndex(int length)
        {
            return Random.Range(0, length);
        }

        /// <summary>
        /// Compares the two characters' main attributes; the lookup is told whether an enemy is the
        /// attacker, since GameDefine takes that into account.
        /// </summary>
        public static GameEnum.Compatibility GetCompatibility(GameEnum.BattleType battleType, BattleCharacterInfo attacker, BattleCharacterInfo target)
        {
            if (attacker == null || target == null)
            {
                Debug.LogError("(attacker == null) || (target == null)");
                return GameEnum.Compatibility.NORMAL;
            }

            // Which side is attacking comes only from attacker.isUser; the target's side is not
            // consulted.
            bool isEnemyAttacking = !attacker.isUser;

            return GameDefine.GetCompatibility(attacker.mainAttribute, target.mainAttribute, battleType, isEnemyAttacking);
        }

        /// <summary>
        /// Uses the underlying characters, so any temporary attribute changes held in TempStatus
        /// play no part in the result.
        /// </summary>
        public static GameEnum.Compatibility GetCompatibility(GameEnum.BattleType battleType, AttachEffect.TempStatus attacker, AttachEffect.TempStatus target)
        {
            if (attacker == null || target == null)
            {
                Debug.LogError("(attacker == null) || (target == null)");
                return GameEnum.Compatibility.NORMAL;
            }

            return GetCompatibility(battleType, attacker.baseCharacter, target.baseCharacter);
        }

        /// <summary>
        /// Unlike the other overloads, this one reads the temporary attributes and takes the
        /// attacking side from the caller, because TempParameter carries no side flag here.
        /// </summary>
        public static GameEnum.Compatibility GetCompatibility(GameEnum.BattleType battleType, AttachEffect.TempParameter attacker, AttachEffect.TempParameter target, bool isEnemyAttacking)
        {
            if (attacker == null || target == null)
            {
                Debug.LogError("(attacker == null) || (target == null)");
                return GameEnum.Compatibility.NORMAL;
            }

            return GameDefine.GetCompatibility(attacker.attribute, target.attribute, battleType, isEnemyAttacking);
        }

        /// <summary>
        /// Puts the model at the origin with identity rotation and unit scale, and restores its
        /// original mesh; returns false, and does nothing, when the character has no model.
        /// </summary>
        public static bool SetupDefaultTransformAndMesh(BattleCharacterInfo info)
        {
            CharacterModelController model = GetModel(info);
            if (model == null)
            {
                return false;
            }

            BattleCharacterModelManager.Instance.SetCharacterTransform(info, Vector3.zero, Quaternion.identity);
            model.SetModelScale(Vector3.one);
            model.SwitchMesh(CharacterPartsMeshType.ORIGINAL);
            return true;
        }

        /// <summary>
        /// Builds a linear DOTween alpha tween on a UI rect and optionally tags it with tweenTarget
        /// so it can be looked up or killed by that object; returns null for a null rect.
        /// </summary>
        public static Tween FadeTo(UIRect uiRect, float toValue, float duration, Object tweenTarget = null)
        {
            if (uiRect == null)
            {
                return null;
            }

            // A duration below epsilon sets the alpha at once, so the final value shows before the
            // tween's first update; the tween is still created and returned.
            if (duration < Mathf.Epsilon)
            {
                uiRect.alpha = toValue;
            }

            Tween tween = DOTween.To(() => uiRect.alpha, (alpha) => uiRect.alpha = alpha, toValue, duration)
                .SetEase(Ease.Linear);

            if (tweenTarget != null)
            {
                tween.SetTarget(tweenTarget);
            }

            return tween;
        }

        /// <summary>
        /// Fades several rects together: each tween is joined into one sequence, so they run in
        /// parallel, and null rects are skipped.
        /// </summary>
        public static Sequence FadeTo(IEnumerable<UIRect> uiRects, float toValue, float duration, Object tweenTarget = null)
        {
            if (uiRects == null)
            {
                return null;
            }

            Sequence sequence = DOTween.Sequence();

            foreach (var each in uiRects)
            {
                Tween tween = FadeTo(each, toValue, duration, tweenTarget);
                if (tween == null)
                {
                    continue;
                }

                sequence.Join(tween);
            }

            if (tweenTarget != null)
            {
                sequence.SetTarget(tweenTarget);
            }

            // The sequence is started here, so callers get a running sequence back.
            sequence.Play();

            return sequence;
        }

        /// <summary>
        /// Turns the colliders of the given buttons on or off, skipping null entries; a null array
        /// is logged and ignored.
        /// </summary>
        public static void SetButtonColliderActivity(bool isActive, params DalnomexButtonBase[] buttons)
        {
            if (buttons == null)
            {
                Debug.LogError("buttons == null");
                return;
            }

            foreach (DalnomexButtonBase each in buttons)
            {
                if (each == null)
                {
                    continue;
                }

                each.enabledCollider = isActive;
            }
        }

        /// <summary>
        /// Looks up the model by the character's modelIndex through CharacterManager; most helpers
        /// in this class resolve models through here, and a null info gives null.
        /// </summary>
        [System.Obsolete("use BattleCharacterModelManager.GetModel")]
        public static CharacterModelController GetModel(BattleCharacterInfo info)
        {
            if (info == null)
            {
                return null;
            }
            return CharacterManager.Instance.GetCharacterModel(info.modelIndex);
        }

        /// <summary>
        /// Shows or hides the whole model; characters without a model are ignored.
        /// </summary>
        public static void SetModelVisibility(BattleCharacterInfo info, bool isVisible)
        {
            CharacterModelController model = GetModel(info);
            if (model != null)
            {
                model.SetModelActive(isVisible);
            }
        }

        /// <summary>
        /// Toggles only the weapon child resource, leaving the body as it is.
        /// </summary>
        public static void SetWeaponVisibility(BattleCharacterInfo info, bool isVisible)
        {
            CharacterModelController model = GetModel(info);
            if (model != null)
            {
                model.SetChildModelActive(Character.ChildResourceType.WEAPON, isVisible);
            }
        }

        /// <summary>
        /// Ally and enemy models use separate base scales, each multiplied by the model's own
        /// height scale; 0 means there is no model or info.
        /// </summary>
        public static float CalculateModelScale(BattleCharacterInfo info)
        {
            CharacterModelController model = GetModel(info);
            if (info == null || model == null)
            {
                return 0f;
            }

            if (info.isUser)
            {
                return BattleDefine.ALLY_SCALE * model.characterHeightScale;
            }

            return BattleDefine.ENEMY_SCALE * model.characterHeightScale;
        }

        /// <summary>
        /// Loads the effect's asset bundle, then plays it on the character, sized to the model, and
        /// reports (success, effect) through onPlay. A null id or a failed prepare reports (false,
        /// null).
        /// </summary>
        public static void PlayScaledEffect(BattleCharacterInfo info, string effectId, System.Action<bool, CachingEffect> onPlay = null, float customBaseScale = 1f)
        {
            if (effectId == null)
            {
                Debug.LogError("effectId == null");
                onPlay.InvokeSafe(false, null);
                return;
            }

            // The bundle name comes from GetEffectAssetBundleName, so effects without their own
            // bundle load from the shared battle effect set.
            CachingAssetBundleEffector.Instance.PrepareByEffectDefineId(GetEffectAssetBundleName(effectId), effectId, (isSuccess) =>
            {
                if (!isSuccess)
                {
                    onPlay.InvokeSafe(false, null);
                    return;
                }

                CharacterModelController model = GetModel(info);
                EffectDefine loadedDefine = CachingAssetBundleEffector.Instance.GetLoadedDefine(effectId);
                CachingEffect.PlayArgs playArgs = CachingEffectorHelper.CreatePlayArgsFrom(loadedDefine, model, false);

                float scale = 1f;
                // An effect with a container follows a bone and keeps scale 1. Otherwise it is
                // sized by CalculateModelScale, so allies and enemies of different heights get
                // matching proportions.
                if (!string.IsNullOrEmpty(loadedDefine.container))
                {
                    playArgs.targetBoneTransform = FindEffectBone(model, loadedDefine);
                }
                else
                {
                    scale = CalculateModelScale(info);
                }

                // customBaseScale applies only to the effect's size, not to its offset. For
                // example, a model scale of 1.2 with customBaseScale 0.5 gives a size of 0.6 on
                // each axis and an offset multiplied by 1.2.
                playArgs.scale = scale * customBaseScale * Vector3.one;
                playArgs.localPosition *= scale;

                CachingAssetBundleEffector.Instance.PlayEffectByEffectDefineId(effectId, playArgs, (effect) =>
                    {
                        onPlay.InvokeSafe(effect != null, effect);
                    });
            });
        }
        /// <summary>
        /// Plays a scaled effect after a delay; an empty id reports failure at once.
        /// </summary>
        static public void PlayScaledEffect(BattleCharacterInfo info, string effectId, float scale, System.Action<bool, CachingEffect> onPlay, float delay)
        {
            if (string.IsNullOrEmpty(effectId))
            {
                onPlay.InvokeSafe(false, null);
                return;
            }
            // With no real delay the first overload runs at once, passing 1f as its
            // customBaseScale.
            if (BattleDefine.IsZeroFrame(delay))
            {
                PlayScaledEffect(info, effectId, onPlay, 1f);
                return;
            }
            // Loading starts before the delay, with no callback, so the bundle may already be
            // prepared when the delayed call runs its own prepare.
            CachingAssetBundleEffector.Instance.PrepareByEffectDefineId(GetEffectAssetBundleName(effectId), effectId, null);
            DelayCaller.DelayCall(delay, () =>
            {
                PlayScaledEffect(info, effectId, onPlay, scale);
            });
        }

        /// <summary>
        /// Finds the transform an effect should attach to. The model root is used when there is no
        /// define or no container name, then the named bone, then the same name with its first
        /// character replaced by "J", then any descendant, inactive ones included, with that exact
        /// name. The result is null if all of these fail.
        /// </summary>
        public static Transform FindEffectBone(CharacterModelController model, EffectDefine effectDefine)
        {
            if (model == null)
            {
                return null;
            }

            if (effectDefine == null)
            {
                return model.transform;
            }

            if (string.IsNullOrEmpty(effectDefine.container))
            {
                return model.transform;
            }

            Transform transform = model.GetBoneTransformByBoneName(effectDefine.container);
            if (transform != null)
            {
                return transform;
            }

            // For example, a container "Xspine" is retried as "Jspine"; Remove(0, 1) needs a name
            // of at least one character, which the IsNullOrEmpty check above ensures.
            transform = model.GetBoneTransformByBoneName(effectDefine.container.Remove(0, 1).Insert(0, "J"));
            if (transform != null)
            {
                return transform;
            }

            // The error is logged before the child scan, so it appears even when the scan then
            // finds the transform.
            Debug.LogError("not found target bone " + effectDefine.container);

            // The full child scan is the slowest lookup, so it runs only after both bone-name
            // lookups fail.
            var transforms = model.GetComponentsInChildren<Transform>(true);
            foreach (var each in transforms)
            {
                if (each.name == effectDefine.container)
                {
                    return each;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns how many charge steps a character needs to fill its gauge: 0 if it is already at
        /// or above ATTACK_GAUGE_MAX, and int.MaxValue if its speed is below 1, meaning it never
        /// fills.
        /// </summary>
        public static int CalculateActionCost(int currentGauge, int chargeSpeed)
        {
            int remainGauge = BattleDefine.ATTACK_GAUGE_MAX - currentGauge;
            if (remainGauge <= 0)
            {
                return 0;
            }

            if (chargeSpeed < 1)
            {
                return int.MaxValue;
            }

            // Rounds up, so a partial step counts as a whole one. For example, 250 remaining at
            // speed 100 gives ceil(2.5) = 3 steps.
            return Mathf.CeilToInt((float)remainGauge / (float)chargeSpeed);
        }

        /// <summary>
        /// Predicts the next entrySize actors by simulating gauges on a copy. Each round,
        /// characters whose gauge is full act, in sorted order, and go back to 0. If none is full,
        /// every gauge advances by speed times the fewest steps any character needs. The input
        /// statuses are never changed, and empty input or entrySize &lt;= 0 gives an empty list.
        /// </summary>
        public static List<AttachEffect.TempStatus> CreateActionOrder(List<AttachEffect.TempStatus> characters, int entrySize)
        {
            if (characters.IsNullOrEmpty() || entrySize <= 0)
            {
                return new List<AttachEffect.TempStatus>();
            }

            // Pairs each status with its starting attackGauge so the simulation can overwrite
            // gauges in this array only.
            var characterAndGauges = characters.ConvertList((AttachEffect.TempStatus c) => new Tuple<AttachEffect.TempStatus, int>(c, c.attackGauge)).ToArray();

            var result = new List<AttachEffect.TempStatus>();
            var waitingIndices = new List<int>();

            int maxTimes = entrySize + 1;
            int times = 0;

            while (result.Count < entrySize && times < maxTimes)
            {
                // Each pass finds the fewest steps to a full gauge and collects the characters
                // that are already full.
                int minActionCost = int.MaxValue;

                for (int i = 0; i < characterAndGauges.Length; ++i)
                {
                    var entry = characterAndGauges[i];
                    AttachEffect.TempStatus character = entry.Item1;
                    int currentGauge = entry.Item2;
                    int actionCost = CalculateActionCost(currentGauge, character.mainSpeed);
                    if (actionCost <= 0)
                    {
                        waitingIndices.Add(i);
                    }

                    minActionCost = Mathf.Min(minActionCost, actionCost);
                }

                // Reaching here means no character is full and none can charge (all speeds below
                // 1), so the input order is returned as a copy instead of looping forever.
                if (minActionCost == int.MaxValue)
                {
                    return new List<AttachEffect.TempStatus>(characters);
                }

                // Full characters act before any further charging.
                if (0 < waitingIndices.Count)
                {
                    // Actors are ordered by higher gauge first, so one that overshot the maximum
                    // leads, then by higher speed, then by lower baseCharacter.index. For example,
                    // with a maximum of 100, A (speed 30, gauge 40) and B (speed 50, gauge 0) both
                    // need 2 steps; both reach 100, tie on gauge, and B goes first on speed.
                    waitingIndices.Sort((index0, index1) =>
                    {
                        if (characterAndGauges[index0].Item2 == characterAndGauges[index1].Item2)
                        {
                            if (characterAndGauges[index0].Item1.mainSpeed == characterAndGauges[index1].Item1.mainSpeed)
                            {
                                return characterAndGauges[index0].Item1.baseCharacter.index - characterAndGauges[index1].Item1.baseCharacter.index;
                            }
                            return characterAndGauges[index1].Item1.mainSpeed - characterAndGauges[index0].Item1.mainSpeed;
                        }
                        return characterAndGauges[index1].Item2 - characterAndGauges[index0].Item2;
                    });

                    for (int i = 0; i < waitingIndices.Count; ++i)
                    {
                        int index = waitingIndices[i];
                        result.Add(characterAndGauges[index].Item1);
                        // Acting empties the gauge, so this character must charge fully again
                        // before it reappears in the order.
                        characterAndGauges[index] = new Tuple<AttachEffect.TempStatus, int>(characterAndGauges[index].Item1, 0);
                    }
                    waitingIndices.Clear();
                }
                else
                {
                    // Advancing every gauge by speed × minActionCost jumps straight to the first
                    // step where someone is full, rather than charging one step at a time.
                    for (int i = 0; i < characterAndGauges.Length; ++i)
                    {
                        AttachEffect.TempStatus character = characterAndGauges[i].Item1;
                        int currentGauge = characterAndGauges[i].Item2;

                        characterAndGauges[i] = new Tuple<AttachEffect.TempStatus, int>(character, character.mainSpeed * minActionCost + currentGauge);
                    }
                }
            }

            // One round can add several actors, so the list may pass entrySize; the extra entries
            // at the end are dropped.
            while (result.Count > entrySize)
            {
                result.RemoveAt(result.Count - 1);
            }
            return result;
        }

        /// <summary>
        /// True when the character's special-skill model parts differ from its normal parts. If
        /// either list is missing or empty, the answer is false.
        /// </summary>
        public static bool IsModifiedDress(BattleCharacterInfo info)
        {
            if (info == null)
            {
                return false;
            }

            var parts = info.GetModelPartIds();
            var specialParts = info.GetSpecialSkillModelPartIds();

            if (parts.IsNullOrEmpty() || specialParts.IsNullOrEmpty())
            {
                return false;
            }

            // Different counts are always a difference, so the set comparison can assume equal
            // lengths.
            if (parts.Count != specialParts.Count)
            {
                return true;
            }

            // Each special part must remove a distinct entry. For example, parts {a, b} against
            // {b, a} give false, but against {a, a} the second a fails to remove and gives true.
            HashSet<string> set = new HashSet<string>(parts);
            foreach (string each in specialParts)
            {
                if (!set.Remove(each))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Averages the world positions of the characters that have a model; those without one are
        /// skipped rather than counted as the origin.
        /// </summary>
        public static Vector3 GetCenterPosition(List<BattleCharacterInfo> characterList)
        {
            if (characterList.IsNullOrEmpty())
            {
                return Vector3.zero;
            }

            int count = 0;
            Vector3 sum = Vector3.zero;
            foreach (BattleCharacterInfo each in characterList)
            {
                CharacterModelController model = GetModel(each);
                if (model != null)
                {
                    sum += model.transform.position;
                    ++count;
                }
            }

            // If none of the characters had a model, the origin is returned instead of dividing by
            // zero.
            return count == 0 ? Vector3.zero : (sum / count);
        }

        /// <summary>
        /// Plain average of the given points; null or empty input gives the origin.
        /// </summary>
        public static Vector3 GetCenterPosition(params Vector3[] positions)
        {
            if (positions.IsNullOrEmpty())
            {
                return Vector3.zero;
            }

            Vector3 sum = Vector3.zero;
            foreach (Vector3 each in positions)
            {
                sum += each;
            }

            return sum / positions.Length;
        }

        /// <summary>
        /// Component form of LoadSE; it uses the component's GameObject as the loader host.
        /// </summary>
        public static void LoadSE(Component executor, string seId, System.Action<Tuple<string, AssetLoader, AudioClip>> onLoad)
        {
            LoadSE(executor == null ? null : executor.gameObject, seId, onLoad);
        }

        /// <summary>
        /// Loads a sound clip by bundle id through an AssetLoader added to executor, and calls
        /// onLoad with (id, loader, clip). A missing bundle or a failed load gives null loader and
        /// clip. On success the loader stays on executor until the receiver destroys it, for
        /// example through PlaySE's autoRelease.
        /// </summary>
        public static void LoadSE(GameObject executor, string seId, System.Action<Tuple<string, AssetLoader, AudioClip>> onLoad)
        {
            // The bundle check runs first, so an unknown id reports nulls without needing an
            // executor.
            if (!IsAssetBundleExists(seId))
            {
                onLoad.InvokeSafe(new Tuple<string, AssetLoader, AudioClip>(seId, null, null));
                return;
            }

            if (executor == null)
            {
                Debug.LogError("executor == null");
                onLoad.InvokeSafe(default(Tuple<string, AssetLoader, AudioClip>));
                return;
            }

            // Each call adds its own loader component, so concurrent loads on one object do not
            // share state.
            AssetLoader loader = executor.AddComponent<AssetLoader>();

            loader.LoadMainAsset<AudioClip>(seId, (isSuccess, asset) =>
            {
                if (!isSuccess)
                {
                    // On failure the loader is removed here, because the callback receives no
                    // loader to clean up.
                    UnityEngine.GameObject.Destroy(loader);

                    onLoad.InvokeSafe(new Tuple<string, AssetLoader, AudioClip>(seId, null, null));
                    return;
                }
                onLoad.InvokeSafe(new Tuple<string, AssetLoader, AudioClip>(seId, loader, asset));
            });
        }

        public static void PlaySE(Component executor, string seId)
        {
            PlaySE(executor == null ? null : executor.gameObject, seId);
        }
        public static void PlaySE(Component executor, string seId, float delay)
        {
            PlaySE(executor == null ? null : executor.gameObject, seId, delay);
        }

        public static void PlaySE(GameObject executor, string seId)
        {
            LoadSE(executor, seId, loaded =>
            {
                PlaySE(loaded, true);
            });
        }

        /// <summary>
        /// Plays a sound about delay seconds after the request, counting load time: with delay 0.5
        /// and a load of 0.2, it waits a further 0.3.
        /// </summary>
        public static void PlaySE(GameObject executor, string seId, float delay)
        {
            float loadStartTime = Time.time;
            LoadSE(executor, seId, loaded =>
            {
                // Time.time is scaled game time, so the load time is measured in the same clock
                // DelayCall is given.
                float loadDelay = Time.time - loadStartTime;
                if (BattleDefine.IsZeroFrame(delay - loadDelay))
                {
                    PlaySE(loaded, true);
                }
                else
                {
                    TalsaRa.DelayCaller.DelayCall(delay - loadDelay, () =>
                    {
                        PlaySE(loaded, true);
                    });
                }
                
            });
        }
        

        /// <summary>
        /// Plays a loaded clip. With no clip, any loader is destroyed and nothing plays.
        /// </summary>
        public static void PlaySE(Tuple<string, AssetLoader, AudioClip> soundData, bool autoRelease = true)
        {
            if (soundData.Item3 == null)
            {
                if (soundData.Item2 != null)
                {
                    Debug.LogError("AudioClip is null :" + soundData);
                    GameObject.Destroy(soundData.Item2);
                }
                return;
            }

            SoundManager.PlaySE(soundData.Item3);

            if (autoRelease)
            {
                // The loader is destroyed one 30 fps frame after the clip's length, so the clip is
                // not released while still playing.
                DelayCaller.DelayCall(soundData.Item3.length + 1f / 30f, () =>
                    {
                        GameObject.Destroy(soundData.Item2);
                    });
            }
        }

        /// <summary>
        /// Keeps the parts whose asset bundles exist and requires at least one of them to contain a
        /// name from MODEL_BODY_SET. Otherwise it logs an error and returns the fallback enemy
        /// parts, so a model is never built without a body.
        /// </summary>
        public static ReadOnlyCollection<string> CollectValidModelParts(ICollection<string> parts)
        {
            if (parts.IsNullOrEmpty())
            {
                Debug.LogError("invalid parts : Utility.IsNullOrEmpty (parts)");
                return BattleDefine.FALLBACK_ENEMY_MODEL_PARTS;
            }

            List<string> validParts = new List<string>();
            bool hasBody = false;
            foreach (string each in parts)
            {
                if (IsAssetBundleExists(each))
                {
                    validParts.Add(each);

                    foreach (string eachBody in BattleDefine.MODEL_BODY_SET)
                    {
                        // Matching is by substring, so any part whose name contains a body name
                        // counts as a body.
                        hasBody |= each.Contains(eachBody);
                    }
                }
            }

            if (!hasBody)
            {
                Debug.LogError("invalid parts : hasBody == false");
                return BattleDefine.FALLBACK_ENEMY_MODEL_PARTS;
            }

            if (validParts.IsNullOrEmpty())
            {
                Debug.LogError("Utility.IsNullOrEmpty (validParts)");
                return BattleDefine.FALLBACK_ENEMY_MODEL_PARTS;
            }
            return validParts.AsReadOnly();
        }

        /// <summary>
        /// True only when the run character, the target character, both of their base characters,
        /// and the result are all present.
        /// </summary>
        public static bool IsValidAttachEffectTempData(AttachEffect.AttachEffectTempData temp)
        {
            if (temp == null)
            {
                return false;
            }

            if (temp.runCharacter == null || temp.runCharacter.baseCharacter == null)
            {
                return false;
            }

            if (temp.targetCharacter == null || temp.targetCharacter.baseCharacter == null)
            {
                return false;
            }

            if (temp.result == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops every playing cached effect whose GameObject is on the given layer; immediately is
        /// passed through to Stop.
        /// </summary>
        public static void StopEffectByLayer(int layer, bool immediately)
        {
            foreach (CachingEffect each in CachingEffector.Instance.FindPlayingEffects())
            {
                if (each.gameObject.layer == layer)
                {
                    each.Stop(immediately);
                }
            }
        }

        /// <summary>
        /// Preloads one cached instance for each effect that a motion's animation events reference,
        /// so effects need not be loaded when the events fire. Clips or events without an
        /// EffectDefine that has a prefab are skipped.
        /// </summary>
        public static void PrepareMotionEffects(MotionDefine motion)
        {
            if (motion == null || motion.animations.IsNullOrEmpty())
            {
                return;
            }

            List<AnimationEvent> allEffectEvents = new List<AnimationEvent>();
            foreach (MotionDefine.AnimationData eachAnim in motion.animations)
            {
                if (eachAnim == null || eachAnim.clip == null)
                {
                    continue;
                }

                AnimationEvent[] events = eachAnim.clip.events;
                if (events.IsNullOrEmpty())
                {
                    continue;
                }

                foreach (AnimationEvent eachEvent in events)
                {
                    // Only events whose object parameter is an EffectDefine with a prefab are
                    // effect events here; all other events are ignored.
                    EffectDefine context = eachEvent.objectReferenceParameter as EffectDefine;
                    if (context == null || context.prefab == null)
                    {
                        continue;
                    }

                    allEffectEvents.Add(eachEvent);
                }
            }

            // Sorts by event time in hundredths of a second, truncated, so events less than 0.01 s
            // apart compare as equal and effects are prepared in the order they will play.
            allEffectEvents.Sort((event0, event1) =>
            {
                return (int)(event0.time * 100f - event1.time * 100f);
            });

            allEffectEvents.ForEach(animationEvent =>
            {
                EffectDefine effectDefine = animationEvent.objectReferenceParameter as EffectDefine;

                CachingEffect.PreInitializeArgs preInitializeArgs = CachingEffectorHelper.CreateEffectPreInitializeArgsFrom(effectDefine);
                CachingEffect.PostInitializeArgs postIntializeArgs = CachingEffectorHelper.CreateEffectPostInitializeArgsFrom(effectDefine);
                CachingEffector.Instance.Prepare(effectDefine.prefab, 1, preInitializeArgs, postIntializeArgs);
            });
        }

        /// <summary>
        /// Effects with their own bundle load from it; all others come from the shared battle
        /// effect set.
        /// </summary>
        public static string GetEffectAssetBundleName(string effectId)
        {
            return IsAssetBundleExists(effectId) ? effectId : DalnomexResourceDefine.Effect.Battle.BATTLE_EFFECT_SET_NAME;
        }

        /// <summary>
        /// Null or empty names return false without asking EvviviaManager.
        /// </summary>
        public static bool IsAssetBundleExists(string assetBundleName)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return false;
            }

            return Evvivia.EvviviaManager.IsAssetBundleExists(assetBundleName);
        }
        
        /// <summary>
        /// Asks the Evvivia cache whether the latest build of the bundle is stored; null or empty
        /// names give false.
        /// </summary>
        public static bool IsLatestAssetBundleCached(string assetBundleName)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return false;
            }

            return Evvivia.EvviviaManager.Caching.IsLatestAssetBundleCached(assetBundleName);
        }

        /// <summary>
        /// Applies the 2D cyber colour set for the enemy shader type to every effect. A missing
        /// colour define disables them all.
        /// </summary>
        public static void ApplyCyber2D(BattleColorDefine colorDefine, GameEnum.EnemyShader shaderType, params UICyberEffect[] effects)
        {
            if (effects == null)
            {
                return;
            }

            if (colorDefine == null || colorDefine.cyberColors2D == null)
            {
                ResetCyber2D(effects);
                return;
            }

            // List.Find returns null when no entry matches, and the per-effect overload then
            // disables each effect.
            BattleColorDefine.CyberColor cyberColor = colorDefine.cyberColors2D.Find(c => c.shaderType == shaderType);

            foreach (UICyberEffect each in effects)
            {
                ApplyCyber2D(each, cyberColor);
            }
        }

        /// <summary>
        /// Applies one colour entry to an effect; a null entry disables the effect instead.
        /// </summary>
        public static void ApplyCyber2D(UICyberEffect cyberEffect, BattleColorDefine.CyberColor color)
        {
            if (cyberEffect == null)
            {
                return;
            }

            if (color == null)
            {
                cyberEffect.enabled = false;
                return;
            }

            ApplyCyber2D(
                cyberEffect,
                color.lineTexture,
                color.noiseTexture,
                color.cyberColor,
                color.lineSize,
                color.speed);
        }

        /// <summary>
        /// Copies every visual setting onto the effect before enabling it, so it does not show with
        /// stale values.
        /// </summary>
        public static void ApplyCyber2D(UICyberEffect cyberEffect, Texture2D lineTexture, Texture2D noiseTexture, Color color, float lineSize, float speed)
        {
            if (cyberEffect == null)
            {
                return;
            }

            cyberEffect.LineTexture = lineTexture;
            cyberEffect.NoiseTexture = noiseTexture;
            cyberEffect.CyberColor = color;
            cyberEffect.LineSize = lineSize;
            cyberEffect.LineSpeed = speed;
            cyberEffect.enabled = true;
        }

        /// <summary>
        /// Disables each non-null effect; the effects' settings are left unchanged.
        /// </summary>
        public static void ResetCyber2D(params UICyberEffect[] cyberEffects)
        {
            if (cyberEffects == null)
            {
                return;
            }

            foreach (UICyberEffect each in cyberEffects)
            {
                if (each != null)
                {
                    each.enabled = false;
                }
            }
        }

        /// <summary>
        /// Returns the motion's length for the character, or 0 when the resource manager has no
        /// instance or no motion is defined.
        /// </summary>
        public static float GetMotionTime(BattleCharacterInfo character, BattleResourceManager.CharacterMotionType motionType)
        {
            if (!BattleResourceManager.HasInstance)
            {
                return 0f;
            }

            MotionDefine motion = BattleResourceManager.Instance.GetMotionDefine(character, motionType);
            if (motion == null)
            {
                return 0f;
            }

            return motion.length;
        }

        /// <summary>
        /// Negative indices mean "no big boss", so any index of 0 or above counts.
        /// </summary>
        public static bool IsBigBossIndex(int bigBossIndex)
        {
            return bigBossIndex >= 0;
        }

        public static bool IsBigBossIndex(BattleCharacterInfo enemy)
        {
            if (enemy == null || enemy.bigBossReference == null)
            {
                return false;
            }
            return IsBigBossIndex(enemy.bigBossReference.bigBossIndex);
        }

        public static bool IsBigBossIndex(BattleCharacterData enemy)
        {
            if (enemy == null || enemy.bigBossReference == null)
            {
                return false;
            }
            return IsBigBossIndex(enemy.bigBossReference.bigBossIndex);
        }

        /// <summary>
        /// Same rule as the big-boss index: 0 or above marks a big-boss child.
        /// </summary>
        public static bool IsBigBossChildIndex(int bigBossChildIndex)
        {
            return bigBossChildIndex >= 0;
        }

        public static bool IsBigBossChildIndex(BattleCharacterInfo enemy)
        {
            if (enemy == null || enemy.bigBossChildReference == null)
            {
                return false;
            }
            return IsBigBossChildIndex(enemy.bigBossChildReference.bigBossChildIndex);
        }

        public static bool IsBigBossChildIndex(BattleCharacterData enemy)
        {
            if (enemy == null || enemy.bigBossChildReference == null)
            {
                return false;
            }
            return IsBigBossIndex(enemy.bigBossChildReference.bigBossChildIndex);
        }

        /// <summary>
        /// Returns each collaborator's fxMotion in the same order, with null for characters whose
        /// model is not found, so the list matches the collaborators one to one.
        /// </summary>
        public static List<FXMotion> GetAnimationCollaboratorFXs(BattleCharacterInfo actor, IEnumerable<AttachEffect.AttachEffectTempResult> results)
        {
            List<BattleCharacterInfo> collaborators = GetAnimationCollaborators(actor, results);

            return collaborators.ConvertList(s =>
            {
                CharacterModelController model = BattleCharacterModelManager.Instance.GetModel(s);
                return model == null ? null : model.fxMotion;
            });
        }

        /// <summary>
        /// Collects the targets of results that had an effect or were attacked, leaving out the
        /// actor. A target listed in several results is added once for each.
        /// </summary>
        public static List<BattleCharacterInfo> GetAnimationCollaborators(BattleCharacterInfo actor, IEnumerable<AttachEffect.AttachEffectTempResult> results)
        {
            List<BattleCharacterInfo> list = new List<BattleCharacterInfo>();

            if (actor == null || results == null)
            {
                return list;
            }

            foreach (var each in results)
            {
                if (each == null)
                {
                    continue;
                }

                if (!each.hasAnyEffect && !each.isAttacked)
                {
                    continue;
                }

                // The actor is matched by index, not by reference, so a separate info object for
                // the same character is also left out.
                if (each.baseTargetCharacter.index == actor.index)
                {
                    continue;
                }

                list.Add(each.baseTargetCharacter);
            }
            return list;
        }
    }
}

/*
 * Plays the battle skill cut-in. Play hides the controller and starts _Play, which works out a
 * skill type from the actor and skill. _Play then fills the lazily created SkillCutinController
 * with the face texture, skill icon, flip, skill name and skin, shows it, and starts effect and
 * sound. It waits until the controller's completion callback hides it again. Effects and sounds
 * come from EffectConfig objects chosen by skill type and, for SPECIAL skills, by the actor's
 * attribute. Each config loads its prefab and clip once through AssetLoader components added to
 * this object and keeps them for later plays. OnDestroy disposes the configs and the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>スキルカットイン制御</summary>
/// <description>
/// 生成はBattleUI直下へ。
/// 再生時はSkillCutinBase->DalnomexThumbnail->BattleUI直下の順序になる。
/// </description>
public class BattleUISkillCutin : TalsaRa.MonoBehaviourExtend
{
    #region Class

    /// <summary>
    /// Holds one effect name and one SE id, together with the loaders and loaded assets for them,
    /// so repeated plays reuse what was already loaded.
    /// </summary>
    public class EffectConfig : IDisposable
    {
        private string _effectName;
        private string _seId;
        private GameObject _prefab;
        private AudioClip _seClip;
        private TalsaRa.AssetLoader _effectLoader;
        private TalsaRa.AssetLoader _seLoader;

        public EffectConfig(string effectName, string seId)
        {
            _effectName = effectName;
            _seId = seId;
        }

        /// <summary>エフェクト・SE再生</summary>
        public void Play(GameObject loadExecutor, CachingEffect.PlayArgs playArgs, Action<bool> onPlay = null)
        {
            // エフェクト・SEを準備
            _PrepareEffect(loadExecutor, (isSuccess) =>
            {
                // ロード失敗
                if (!isSuccess)
                {
                    // onPlay can be called from both branches. The effect branch always reports
                    // its result, while the SE branch reports only false on failure, so a caller
                    // can receive two calls.
                    onPlay.InvokeSafe(false);
                    return;
                }

                var effect = TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(_effectName, playArgs);
                onPlay.InvokeSafe(effect != null);
            });
            // Sound preparation starts right after effect preparation without waiting for it, so
            // the two loads run independently. For the normal-attack config the effect name is
            // null, so only the sound can play.
            _PrepareSE(loadExecutor, (isSuccess) =>
            {
                // ロード失敗 or クリップなし
                if (!isSuccess || _seClip == null)
                {
                    onPlay.InvokeSafe(false);
                    return;
                }

                // 再生
                TalsaRa.SoundManager.PlaySE(_seClip);
            });
        }

        /// <summary>ハンドルクローズ・参照解放</summary>
        public void Dispose()
        {
            _prefab = null;
            _seClip = null;
            // The loader fields are passed by ref so the helper works on the fields themselves
            // rather than on copies of the references.
            TalsaRa.MonoBehaviourExtend.DestroyAndReleaseReference(ref _effectLoader);
            TalsaRa.MonoBehaviourExtend.DestroyAndReleaseReference(ref _seLoader);
        }

        /// <summary>エフェクト準備</summary>
        private void _PrepareEffect(GameObject executor, Action<bool> onEnd)
        {
            // ロード先指定なし
            if (string.IsNullOrEmpty(_effectName))
            {
                // A config without an effect name, such as the normal-attack one, reports failure
                // at once without creating a loader.
                onEnd.InvokeSafe(false);
                return;
            }

            // ロード完了済み
            if (_prefab != null)
            {
                // With the prefab already cached, each play only asks CachingEffector to prepare
                // one instance of it.
                TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1);
                onEnd.InvokeSafe(true);
                return;
            }

            // ロード中
            if (_effectLoader != null)
            {
                // ロード完了を待つ
                if (_effectLoader.IsLoading)
                {
                    // A second play that arrives while the first load is still running does not
                    // start another load. It waits for the running load, then reads the prefab
                    // itself.
                    Action callback = () =>
                    {
                        _prefab = _effectLoader.LoadFromAssetBundle<GameObject>(_effectName);
                        onEnd.InvokeSafe(TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
                    };
                    // The coroutine runs on the loader component and polls IsLoading each frame
                    // until the load ends.
                    _effectLoader.StartCoroutine(_DelayCall(() => { return _effectLoader.IsLoading; }, callback));
                    return;
                }

                // ロード完了済み（ロード処理は一緒にするので別系統）
                onEnd.InvokeSafe(TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
                return;
            }

            // ロード要求
            _effectLoader = executor.AddComponent<TalsaRa.AssetLoader>();
            // Loads the whole battle effect set, then takes the single prefab for this config out
            // of it by name.
            _effectLoader.Load(DalnomexResourceDefine.Effect.Battle.BATTLE_EFFECT_SET_NAME, (isSuccess) =>
            {
                if (!isSuccess)
                {
                    onEnd.InvokeSafe(false);
                    return;
                }

                _prefab = _effectLoader.LoadFromAssetBundle<GameObject>(_effectName);
                onEnd.InvokeSafe(TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(_effectName, _prefab, 1));
            });
        }

        /// <summary>SE準備</summary>
        private void _PrepareSE(GameObject executor, Action<bool> onEnd)
        {
            // ロード先指定なし
            if (string.IsNullOrEmpty(_seId))
            {
                onEnd.InvokeSafe(false);
                return;
            }

            // A cached clip is reused without loading again.
            if (_seClip != null)
            {
                onEnd.InvokeSafe(true);
                return;
            }

            if (_seLoader != null)
            {
                if (_seLoader.IsLoading)
                {
                    Action callback = () =>
                    {
                        _seClip = _seLoader.LoadFromAssetBundle<AudioClip>(_seId);
                        onEnd.InvokeSafe(_seClip != null);
                    };
                    _seLoader.StartCoroutine(_DelayCall(() => { return _seLoader.IsLoading; }, callback));
                    return;
                }

                // The loader has finished but left no clip, so this reports failure.
                onEnd.InvokeSafe(_seClip != null);
                return;
            }

            // ロード要求
            _seLoader = executor.AddComponent<TalsaRa.AssetLoader>();
            _seLoader.Load(DalnomexResourceDefine.SE.Battle.BATTLE_SE_SET_NAME, (isSuccess) =>
            {
                if (!isSuccess)
                {
                    onEnd.InvokeSafe(false);
                    return;
                }

                // Success depends on whether the named clip exists in the loaded set, not only on
                // the set loading.
                _seClip = _seLoader.LoadFromAssetBundle<AudioClip>(_seId);
                onEnd.InvokeSafe(_seClip != null);
            });
        }

        private IEnumerator _DelayCall(Func<bool> waiting, Action action)
        {
            // With either argument null, the coroutine ends without running action.
            if (waiting == null || action == null)
            {
                yield break;
            }
            // waiting is re-checked every frame, and action runs on the first frame it returns
            // false.
            yield return new WaitWhile(() => waiting());

            action();
        }
    }

    #endregion

    /// <summary>通常攻撃の再生情報</summary>
    private readonly EffectConfig _NORMAL_SKILL_EFFECT_CONFIG = new EffectConfig(null, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN);

    /// <summary>属性スキルの再生情報</summary>
    private readonly Dictionary<GameEnum.Attribute, EffectConfig> _ATTRIBUTE_SKILL_EFFECT_CONFIGS = new Dictionary<GameEnum.Attribute, EffectConfig>()
    {
        {GameEnum.Attribute.RED, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_RED, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_RED)},
        {GameEnum.Attribute.BLUE, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BLUE, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BLUE)},
        {GameEnum.Attribute.GREEN, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_GREEN, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_GREEN)},
        {GameEnum.Attribute.WHITE, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_WHITE, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_WHITE)},
        {GameEnum.Attribute.BLACK, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BLACK, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BLACK)},
    };

    /// <summary>加勢スキルの再生情報</summary>
    private readonly Dictionary<SkillCutinController.SkillType, EffectConfig> _ENHANCEMENT_SKILL_EFFECT_CONFIGS = new Dictionary<SkillCutinController.SkillType, EffectConfig>()
    {
        {SkillCutinController.SkillType.BUFF, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_BUFF, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_BUFF)},
        {SkillCutinController.SkillType.DEBUFF, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_DEBUFF, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_DEBUFF)},
        {SkillCutinController.SkillType.AILMENT, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_AILMENT, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_AILMENT)},
        {SkillCutinController.SkillType.RECOVER, new EffectConfig(DalnomexResourceDefine.Effect.Battle.SKILL_CUTIN_HEAL, DalnomexResourceDefine.SE.Battle.SKILL_CUTIN_HEAL)},
    };

    #region SerializeField

    /// <summary>
    /// This prefab is instantiated on first use of CutinController. If it is null, the controller
    /// stays null.
    /// </summary>
    [SerializeField] private SkillCutinController _cutinPrefab;

    #endregion

    #region Property

    /// <summary>スキルカットインコントローラー(遅延初期化)</summary>
    private SkillCutinController CutinController
    {
        get
        {
            // Unity's overloaded equality makes this true once the component has been destroyed,
            // so no controller is created for a destroyed object.
            if (this == null)
            {
                return null;
            }

            // 遅延初期化
            if (_cutinControllerCache == null && _cutinPrefab != null)
            {
                // Created only once and then cached. It is moved under this object while keeping
                // its local transform values.
                _cutinControllerCache = Instantiate(_cutinPrefab);
                _cutinControllerCache.MoveParentWithLocalTransform(gameObject);
            }

            return _cutinControllerCache;
        }
    }

    #endregion

    #region Member

    /// <summary>スキルカットインコントローラー</summary>
    private SkillCutinController _cutinControllerCache;
    /// <summary>キャラスキルアイコン(味方)</summary>
    private DalnomexThumbnailController _allySkillIcon;
    /// <summary>キャラスキルアイコン(敵)</summary>
    private DalnomexThumbnailController _enemySkillIcon;
    /// <summary>2DCyberエフェクト</summary>
    private UICyberEffect[] _cyberEffects;

    #endregion

    /// <summary>2DCyberエフェクトの適用設定</summary>
    /// <remarks>BattleEffect生成タイミングで呼び出す</remarks>
    public void ApplyCyber2D(GameEnum.EnemyShader shaderType)
    {
        if (_cyberEffects == null)
        {
            // The effect list is gathered once, including inactive children, and reused
            // afterwards. Reading CutinController here creates the controller if needed.
            _cyberEffects = CutinController.GetComponentsInChildrenSafe<UICyberEffect>(true);
        }
        // The color definition is loaded from Resources on every call.
        Game.BattleUtility.ApplyCyber2D(Resources.Load<Game.BattleColorDefine>(Game.BattleDefine.COLOR_DEFINE_PATH), shaderType, _cyberEffects);
    }

    /// <summary>カットイン再生</summary>
    /// <param name="actor">実行</param>
    /// <param name="skill">使用スキル</param>
    /// <param name="isSkipAttackMode">スキップ時の塗りつぶし表示(通常攻撃が登録されているならアタック演出と判断する)</param>
    /// <returns>coroutine</returns>
    public YieldInstruction Play(Game.BattleCharacterInfo actor, Game.BattleCharacterSkillInfo skill, bool isSkipAttackMode)
    {
        if (this == null)
        {
            return null;
        }

        // 通常通り始まるので表示を戻す
        if (!isSkipAttackMode)
        {
            // When isSkipAttackMode is false, nothing is played and null is returned. The cut-in
            // runs only when it is true.
            return null;
        }

        // Hiding the controller before the coroutine starts means setup happens while it is
        // inactive. It becomes visible only once every field has been set.
        CutinController.gameObject.SetActive(false);

        // The returned Coroutine can be yielded by the caller to wait until the cut-in finishes.
        return StartCoroutine(_Play(actor, skill));
    }

    private IEnumerator _Play(Game.BattleCharacterInfo actor, Game.BattleCharacterSkillInfo skill)
    {
        // The type is chosen before the controller is set up, because both the skin and the effect
        // depend on it.
        var skillType = _SelectSkillType(actor, skill);

        // スキルカットインへ設定
        CutinController.CharacterTexture = TalsaRa.MonoBehaviourExtendSingleton<Game.BattleResourceManager>.Instance.GetCharaFace(actor);
        // 味方スキルアイコン
        if (actor.isUser)
        {
            // Ally and enemy icons are created once, in their own containers, and reused for later
            // cut-ins on that side.
            _allySkillIcon = _allySkillIcon != null ? _allySkillIcon : DalnomexThumbnailController.Create(CutinController.AllySkillIconContainer, DalnomexThumbnailController.ThumbSize.SIZE_M);
            _allySkillIcon.UpdateSkillByAssetName(skill.resourceIconId);
        }
        // 敵スキルアイコン
        else
        {
            _enemySkillIcon = _enemySkillIcon != null ? _enemySkillIcon : DalnomexThumbnailController.Create(CutinController.EnemySkillIconContainer, DalnomexThumbnailController.ThumbSize.SIZE_M);
            _enemySkillIcon.UpdateSkillByAssetName(skill.resourceIconId);
        }
        // Flipped for enemy actors and not flipped for the user's side.
        CutinController.Flip = !actor.isUser;
        // The level is shown only for the actor's own skills that are not its default attack. For
        // example, an own skill at level 3 gets its label from the game.skill_name_level format
        // with the name and 3.
        if (actor.IsDefaultActiveSkill(skill))
        {
            CutinController.SkillName = skill.name;
        }
        else if (!actor.IsOwnSkill(skill))
        {
            CutinController.SkillName = skill.name;
        }
        else
        {
            CutinController.SkillName = Localize.Get("game.skill_name_level", skill.name, skill.level);
        }
        CutinController.SetupSkinType(actor.mainAttribute, skillType);

        CutinController.gameObject.SetActive(true);

        // Effects start after the controller is active and set up, because they attach to its
        // gameObject.
        _PlayEffect(actor.mainAttribute, skillType);

        // The flag is captured by the completion lambda. Once the controller finishes and hides
        // itself, the flag turns false and the WaitWhile below ends the coroutine.
        var isPlaying = true;
        // The current battle speedIndex is passed to the controller's Play.
        CutinController.Play(TalsaRa.MonoBehaviourExtendSingleton<Game.BattleManager>.Instance.speedIndex,
            () =>
            {
                // テクスチャ解放
                CutinController.ReleaseTextures();

                // 演出制御を閉じる
                CutinController.gameObject.SetActive(false);
                isPlaying = false;
            }
        );

        yield return new WaitWhile(() => { return isPlaying; });
    }

    private void _PlayEffect(GameEnum.Attribute attribute, SkillCutinController.SkillType skillType)
    {
        // The effect is attached to the controller's gameObject and scaled by the controller's
        // ScaleFactor, ignoring the parent's scale.
        var playArgs = new CachingEffect.PlayArgs()
        {
            targetBone = CutinController.gameObject,
            scale = Vector3.one * CutinController.ScaleFactor(),
            ignoreParentScale = true,
        };

        // 演出再生
        switch (skillType)
        {
            // ATTACK uses the shared normal config, which plays only a sound.
            case SkillCutinController.SkillType.ATTACK:
                _NORMAL_SKILL_EFFECT_CONFIG.Play(gameObject, playArgs);
                break;
            // SPECIAL picks its config by the actor's main attribute. An attribute without an
            // entry plays nothing.
            case SkillCutinController.SkillType.SPECIAL:
                EffectConfig attributeConfig;
                if (_ATTRIBUTE_SKILL_EFFECT_CONFIGS.TryGetValue(attribute, out attributeConfig))
                {
                    attributeConfig.Play(gameObject, playArgs);
                }
                break;
            // Other types are looked up in the enhancement table. Types that have no entry play
            // nothing.
            default:
                EffectConfig config;
                if (_ENHANCEMENT_SKILL_EFFECT_CONFIGS.TryGetValue(skillType, out config))
                {
                    config.Play(gameObject, playArgs);
                }
                break;
        }
    }

    /// <summary>スキルタイプを選定</summary>
    private SkillCutinController.SkillType _SelectSkillType(Game.BattleCharacterInfo actor, Game.BattleCharacterSkillInfo skill)
    {
        // 通常攻撃ならattack。基本的に何かしらのエフェクトは入っているが

        if (actor.IsDefaultActiveSkill(skill))
        {
            // The default attack is always ATTACK, whatever effects it has.
            return SkillCutinController.SkillType.ATTACK;
        }

        // Effects are checked in list order, and the first effect that passes any check decides
        // the type, even if a later effect would pass an earlier check. Within one effect the
        // order is buff, debuff, ailment, recover, then attack.
        foreach (var effect in skill.effects)
        {
            // buff判定
            if (Game.AttachEffectManager.IsBuff(effect.type, effect.value))
            {
                return SkillCutinController.SkillType.BUFF;
            }

            // debuff判定
            if (Game.AttachEffectManager.IsDebuff(effect.type, effect.value))
            {
                return SkillCutinController.SkillType.DEBUFF;
            }

            // 状態異常判定(力アップや守備ダウンとかになる)
            if (Game.AttachEffectManager.IsAilment(effect.type))
            {
                return SkillCutinController.SkillType.AILMENT;
            }

            // recover判定
            if (Game.AttachEffectManager.IsHPRecoverType(effect.type) || Game.AttachEffectManager.IsNegativeEffectReleaseType(effect.type))
            {
                return SkillCutinController.SkillType.RECOVER;
            }

            // ダメージ判定 最初の属性で判定されてしまうので最後に

            // 属性スキル
            if (Game.AttachEffect.EffectTypeManager.IsAttackType(effect.type))
            {
                return SkillCutinController.SkillType.SPECIAL;
            }
        }

        // A skill with no effects, or none that match, falls back to ATTACK.
        return SkillCutinController.SkillType.ATTACK;
    }

    /// <summary>
    /// Releases the controller and the loaded effects and sounds of both config tables, then
    /// empties those tables.
    /// </summary>
    private void OnDestroy()
    {
        _cutinPrefab = null;
        DestroyAndReleaseReference(ref _cutinControllerCache);

        // エフェクト・サウンド解放
        foreach (var effect in _ATTRIBUTE_SKILL_EFFECT_CONFIGS.Values)
        {
            effect.Dispose();
        }
        _ATTRIBUTE_SKILL_EFFECT_CONFIGS.Clear();
        foreach (var effect in _ENHANCEMENT_SKILL_EFFECT_CONFIGS.Values)
        {
            effect.Dispose();
        }
        _ENHANCEMENT_SKILL_EFFECT_CONFIGS.Clear();

        _cyberEffects = null;
    }
}

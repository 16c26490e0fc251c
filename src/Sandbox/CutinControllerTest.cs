/*
 * Provides an on-screen test menu for SkillCutinController. Start loads or prepares every cut-in
 * effect prefab through CachingEffector and waits for all of them before the menu appears. Each
 * button calls Play, which clears the previous run, places dummy skill icons and configures the
 * controller, then after a 0.01 second delay plays the cut-in with its matching effects. While a
 * cut-in runs the menu can be hidden; a mouse click or the end of the cut-in brings it back.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Game;
using TalsaRa;

namespace Sandbox
{
    public class CutinControllerTest : UnityEngine.MonoBehaviour
    {
        public SkillCutinController controller;

        public bool enableAttributeEffect;
        public bool enemyTurn;

        /// <summary>
        /// Optional icons placed in the skill icon containers. The attribute prefabs are used for
        /// attack and special cut-ins, and the last four are used for the matching special skill
        /// types.
        /// </summary>
        public UnityEngine.GameObject dummySkillRedPrefab;
        public UnityEngine.GameObject dummySkillBluePrefab;
        public UnityEngine.GameObject dummySkillGreenPrefab;
        public UnityEngine.GameObject dummySkillWhitePrefab;
        public UnityEngine.GameObject dummySkillBlackPrefab;
        public UnityEngine.GameObject dummySkillBuffPrefab;
        public UnityEngine.GameObject dummySkillDebuffPrefab;
        public UnityEngine.GameObject dummySkillAilmentPrefab;
        public UnityEngine.GameObject dummySkillRecoverPrefab;

        /// <summary>
        /// Icon instances from the previous Play call, destroyed at the start of the next one.
        /// </summary>
        UnityEngine.GameObject dummySkillIconLeft;
        UnityEngine.GameObject dummySkillIconRight;

        /// <summary>
        /// Maps each attribute to the effect played with a SPECIAL cut-in; each effect name is the
        /// asset name that Prepare loads.
        /// </summary>
        public AttributeEffectConfig[] attributeConfigs = new[]
        {
            new AttributeEffectConfig(GameEnum.Attribute.RED, "ef_ui_skillcutin_10"),
            new AttributeEffectConfig(GameEnum.Attribute.BLUE, "ef_ui_skillcutin_20"),
            new AttributeEffectConfig(GameEnum.Attribute.GREEN, "ef_ui_skillcutin_30"),
            new AttributeEffectConfig(GameEnum.Attribute.WHITE, "ef_ui_skillcutin_40"),
            new AttributeEffectConfig(GameEnum.Attribute.BLACK, "ef_ui_skillcutin_50"),
        };

        /// <summary>
        /// Maps each remaining skill type to its overlay effect. ATTACK and SPECIAL have no entry
        /// here, so Play finds no match for them in this list.
        /// </summary>
        public SkillEffectConfig[] skillConfigs = new[]
        {
            new SkillEffectConfig(SkillCutinController.SkillType.BUFF, "ef_ui_spcutin_00"),
            new SkillEffectConfig(SkillCutinController.SkillType.DEBUFF, "ef_ui_spcutin_01"),
            new SkillEffectConfig(SkillCutinController.SkillType.AILMENT, "ef_ui_spcutin_02"),
            new SkillEffectConfig(SkillCutinController.SkillType.RECOVER, "ef_ui_spcutin_03"),
        };

        /// <summary>
        /// When set, the menu is hidden while a cut-in plays.
        /// </summary>
        public bool hideOnPlay = true;

        bool _initialized;

        System.Array _attributes;
        System.Array _skillTypes;

        /// <summary>
        /// False while the menu is hidden. It is set back to true by a mouse click in Update or by
        /// the cut-in's end callback.
        /// </summary>
        bool _draw = true;

        UnityEngine.Vector2 _scrollPosition;

        /// <summary>
        /// Editor Reset keeps a controller that is already assigned and otherwise looks one up in
        /// the scene.
        /// </summary>
        void Reset()
        {
            controller = controller != null ? controller : FindObjectOfType<SkillCutinController>();
        }

        IEnumerator Start()
        {
            // The enum value arrays are cached once so OnGUI can build one button per value each
            // frame.
            _attributes = Enum.GetValues(typeof(GameEnum.Attribute));
            _skillTypes = Enum.GetValues(typeof(SkillCutinController.SkillType));

            yield return new UnityEngine.WaitUntil(() => Evvivia.SetupHelper.Instance.IsReady);


            // Counts outstanding Prepare calls. Each call raises the count before it starts and
            // lowers it in its callback, which also runs when loading fails, so the wait below
            // ends once every call has reported. A config whose prefab is already set calls back
            // at once.
            var loadingCount = 0;

            foreach (var config in this.skillConfigs)
            {
                loadingCount++;
                config.Prepare(this.gameObject, () =>
                {
                    loadingCount--;
                });
            }

            foreach (var config in this.attributeConfigs)
            {
                loadingCount++;
                config.Prepare(this.gameObject, () =>
                {
                    loadingCount--;
                });
            }

            yield return new UnityEngine.WaitUntil(() => loadingCount == 0);
            _initialized = true;
        }

        /// <summary>
        /// Draws the immediate-mode menu only after loading finishes and only while it is not
        /// hidden; the scroll position carries over between frames in _scrollPosition.
        /// </summary>
        void OnGUI()
        {
            if (!_initialized) return;

            if (!_draw) return;

            using (UnityEngine.GUILayout.ScrollViewScope scopeHandle = new UnityEngine.GUILayout.ScrollViewScope(_scrollPosition))
            {
                _scrollPosition = scopeHandle.scrollPosition;

                UnityEngine.GUILayout.Space(3);

                using (new UnityEngine.GUILayout.VerticalScope(UnityEngine.GUI.skin.box))
                {
                    hideOnPlay = UnityEngine.GUILayout.Toggle(hideOnPlay, "実行したらGUIメニューを隠す");
                }

                UnityEngine.GUILayout.Space(10);

                using (new UnityEngine.GUILayout.VerticalScope(UnityEngine.GUI.skin.box))
                {
                    UnityEngine.GUILayout.Label("通常攻撃");

                    using (new UnityEngine.GUILayout.HorizontalScope())
                    {
                        foreach (GameEnum.Attribute att in _attributes)
                        {
                            if (UnityEngine.GUILayout.Button(att.ToString()))
                            {
                                this.Play(att, SkillCutinController.SkillType.ATTACK, this.enemyTurn);
                            }
                        }
                    }
                }


                UnityEngine.GUILayout.Space(10);

                using (new UnityEngine.GUILayout.VerticalScope(UnityEngine.GUI.skin.box))
                {
                    UnityEngine.GUILayout.Label("属性スキル");
                    using (new UnityEngine.GUILayout.HorizontalScope())
                    {
                        foreach (GameEnum.Attribute att in _attributes)
                        {
                            if (UnityEngine.GUILayout.Button(att.ToString()))
                            {
                                this.Play(att, SkillCutinController.SkillType.SPECIAL, this.enemyTurn);
                            }
                        }
                    }
                }

                UnityEngine.GUILayout.Space(10);

                using (new UnityEngine.GUILayout.VerticalScope(UnityEngine.GUI.skin.box))
                {


                    UnityEngine.GUILayout.Label("特殊スキル");

                    using (new UnityEngine.GUILayout.HorizontalScope())
                    {
                        foreach (SkillCutinController.SkillType skillType in _skillTypes)
                        {
                            // ATTACK and SPECIAL have their own rows above, so this row lists only
                            // the remaining skill types, each sent with RED as its attribute.
                            if (skillType == SkillCutinController.SkillType.ATTACK || skillType == SkillCutinController.SkillType.SPECIAL)
                            {
                                continue;
                            }

                            if (UnityEngine.GUILayout.Button(skillType.ToString()))
                            {
                                this.Play(GameEnum.Attribute.RED, skillType, this.enemyTurn);
                            }
                        }
                    }
                }


                UnityEngine.GUILayout.Space(10);

                using (new UnityEngine.GUILayout.VerticalScope(UnityEngine.GUI.skin.box))
                {
                    this.enemyTurn = UnityEngine.GUILayout.Toggle(this.enemyTurn, "敵側のカットイン");
                }
            }
        }

        /// <summary>
        /// While the menu is hidden, a left click brings it back and stops the running cut-in.
        /// </summary>
        void Update()
        {
            if (!_draw && UnityEngine.Input.GetMouseButtonDown(0))
            {
                this._draw = true;
                this.controller.Stop();
            }
        }

        /// <summary>
        /// Links one enum key to one cached effect. Prepare registers the prefab with
        /// CachingEffector, Play starts the effect only when the key matches, and Stop ends the
        /// instance that was last started.
        /// </summary>
        public abstract class AbstEffectConfig <T> where T : struct
        {
            public T type;
            public string effectName;
            public UnityEngine.GameObject prefab;

            /// <summary>
            /// The last instance returned by Play, kept so Stop can end it.
            /// </summary>
            CachingEffect _effect;

            public void Prepare(UnityEngine.GameObject loader, System.Action onEnd)
            {
                // A prefab assigned in the inspector is registered directly, and nothing is
                // loaded.
                if (this.prefab != null)
                {
                    MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(
                        this.effectName, this.prefab, 1);
                    onEnd();
                    return;
                }

                // Otherwise a new AssetLoader component is added to the loader object on each call
                // and loads the prefab by effectName.
                loader.AddComponent<AssetLoader>().LoadMainAsset<UnityEngine.GameObject>(
                    this.effectName, (isSuccess, asset) =>
                    {
                        // onEnd still runs on failure so the caller's counter is released; the
                        // effect then stays unregistered.
                        if (!isSuccess)
                        {
                            onEnd();
                            return;
                        }
                        
                        this.prefab = asset;
                        MonoBehaviourExtendSingleton<CachingEffector>.Instance.Prepare(this.effectName, this.prefab, 1);

                        var stopCount = 0;
                        // Plays one instance at zero scale right after registering it, so the
                        // instance stays invisible while it starts up.
                        var prewarmEffect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(this.effectName, new CachingEffect.PlayArgs()
                        {
                            scale = UnityEngine.Vector3.zero,
                        });

                        // StopCount is recorded so the delayed check can tell whether the instance
                        // was stopped in the meantime. After 0.5 seconds the instance is stopped
                        // only if the count has not changed.
                        stopCount = prewarmEffect.StopCount;
                        onEnd();

                        DelayCaller.DelayCall(0.5f, () =>
                        {
                            if (stopCount == prewarmEffect.StopCount)
                            {
                                prewarmEffect.Stop(true);
                            }
                        });
                    });
            }

            /// <summary>
            /// Equals boxes both sides, so a null key or a different enum value returns false
            /// without playing anything. A true result means CachingEffector returned an instance.
            /// </summary>
            public bool Play(T? key, CachingEffect.PlayArgs playArgs)
            {
                if (!Equals(key, this.type))
                {
                    return false;
                }

                this._effect = MonoBehaviourExtendSingleton<CachingEffector>.Instance.Play(this.effectName, playArgs);

                return this._effect != null;
            }

            public void Stop()
            {
                if (this._effect != null)
                {
                    this._effect.Stop(true);
                }
            }

        }

        [System.Serializable]
        public class AttributeEffectConfig : AbstEffectConfig<GameEnum.Attribute>
        {
            public AttributeEffectConfig() { }

            public AttributeEffectConfig(GameEnum.Attribute attribute, string effectName)
            {
                this.type = attribute;
                this.effectName = effectName;
            }
        }

        [System.Serializable]
        public class SkillEffectConfig : AbstEffectConfig<SkillCutinController.SkillType>
        {
            public SkillEffectConfig() { }

            public SkillEffectConfig(SkillCutinController.SkillType skillType, string effectName)
            {
                this.type = skillType;
                this.effectName = effectName;
            }
        }

        /// <summary>
        /// Stops every effect from the previous run and destroys its dummy icons before setting up
        /// the new run.
        /// </summary>
        public void Play(GameEnum.Attribute attribute, SkillCutinController.SkillType skillType, bool isEnemyTurn)
        {

            foreach (var config in this.skillConfigs)
            {
                config.Stop();
            }

            foreach (var config in this.attributeConfigs)
            {
                config.Stop();
            }

            if (this.dummySkillIconLeft != null)
            {
                UnityEngine.Object.Destroy(this.dummySkillIconLeft);
                this.dummySkillIconLeft = null;
            }

            if (this.dummySkillIconRight != null)
            {
                UnityEngine.Object.Destroy(this.dummySkillIconRight);
                this.dummySkillIconRight = null;
            }

            UnityEngine.GameObject prefab = null;

            switch (attribute)
            {
                case GameEnum.Attribute.RED: prefab = this.dummySkillRedPrefab; break;
                case GameEnum.Attribute.BLUE: prefab = this.dummySkillBluePrefab; break;
                case GameEnum.Attribute.GREEN: prefab = this.dummySkillGreenPrefab; break;
                case GameEnum.Attribute.WHITE: prefab = this.dummySkillWhitePrefab; break;
                case GameEnum.Attribute.BLACK: prefab = this.dummySkillBlackPrefab; break;
            }

            // This switch runs second and overrides the attribute's prefab for BUFF, DEBUFF,
            // AILMENT and RECOVER; ATTACK and SPECIAL keep the attribute's prefab. For example,
            // RED with BUFF uses dummySkillBuffPrefab.
            switch (skillType)
			{
                case SkillCutinController.SkillType.BUFF: prefab = this.dummySkillBuffPrefab; break;
                case SkillCutinController.SkillType.DEBUFF: prefab = this.dummySkillDebuffPrefab; break;
                case SkillCutinController.SkillType.AILMENT: prefab = this.dummySkillAilmentPrefab; break;
                case SkillCutinController.SkillType.RECOVER: prefab = this.dummySkillRecoverPrefab; break;
            }

            // Makes two copies, one parented to the ally icon container and one to the enemy
            // container. Both keep their local transforms because the second argument is false.
            if (prefab != null)
            {
                this.dummySkillIconLeft = UnityEngine.Object.Instantiate(prefab);
                this.dummySkillIconRight = UnityEngine.Object.Instantiate(prefab);

                this.dummySkillIconLeft.transform.SetParent(this.controller.AllySkillIconContainer.transform, false);
                this.dummySkillIconRight.transform.SetParent(this.controller.EnemySkillIconContainer.transform, false);
            }

            this.controller.AdjustLocalScale();

            // The controller is stopped before its skin type and Flip are changed, and the cut-in
            // itself starts 0.01 seconds later.
            this.controller.Stop();
            this.controller.SetupSkinType(attribute, skillType);
            this.controller.Flip = isEnemyTurn;

            DelayCaller.DelayCall(0.01f, () =>
            {
                if (this.hideOnPlay)
                {
                    this._draw = false;
                }

                this.controller.gameObject.SetActive(true);
                // When the cut-in ends, the controller object is deactivated and the menu is shown
                // again.
                this.controller.Play(1, () =>
                {
                    this.controller.gameObject.SetActive(false);
                    this._draw = true;
                });

                // Effects are attached to the controller object and scaled by its ScaleFactor,
                // with the parent's scale ignored.
                var playArgs = new CachingEffect.PlayArgs
                {
                    targetBone = this.controller.gameObject,
                    scale = UnityEngine.Vector3.one * this.controller.ScaleFactor(),
                    scaleMode = EffectDefine.ScaleMode.IGNORE_PARENT_SCALE,
                };

                // Every skill config is offered the skill type, but only the matching one plays.
                // Attribute effects are added only for SPECIAL.
                foreach (var effectConfig in this.skillConfigs)
                {
                    effectConfig.Play(skillType, playArgs);
                }

                if (skillType == SkillCutinController.SkillType.SPECIAL)
                {
                    foreach (var effectConfig in this.attributeConfigs)
                    {
                        effectConfig.Play(attribute, playArgs);
                    }
                }
            });
        }
    }
}

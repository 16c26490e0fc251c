/*
 * Drives one character's battle overlay: HP gauge, level and distinction labels, attribute and
 * compatibility icons, buff icons, idle effects and the charge-step gauge, all read from the
 * BattleCharacterInfo stored in _info. Initialize calls UpdateCharacterInfo, which sets _info and
 * _collider and refreshes the labels and charge gauge, then sets the collider area, builds a
 * sub-button, fills the HP gauge and makes the widget transparent. Most other members dereference
 * _info and _collider unchecked, so they must run after Initialize. NGUI's OnClick and OnPress
 * messages are forwarded through the events, each passing _info.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// キャラクターのUI
    /// </summary>
    public class BattleUICharacter : TalsaRa.MonoBehaviourExtend
    {
        /// <summary>
        /// キャラクターのUI選択状態
        /// </summary>
        public enum SelectState
        {
            /// <summary>
            /// 特に変化無し
            /// </summary>
            NORMAL = 0,

            /// <summary>
            /// 攻撃姿勢状態
            /// </summary>
            FORWARD,

            /// <summary>
            /// 待機姿勢状態
            /// </summary>
            BACK,
        }

        /// <summary>
        /// キャラクター ウィジェット用コールバック
        /// </summary>
        /// <param name="target">対象となる BattleCharacterInfo</param>
        public delegate void CharacterAction(BattleCharacterInfo target);

        public event BattleUICharacter.CharacterAction onClick;
        public event BattleUICharacter.CharacterAction onPress;
        public event BattleUICharacter.CharacterAction onRelease;
        public event BattleUICharacter.CharacterAction onPressSubButton;

        /// <summary>
        /// The lookup result is cached after the first hit. While no UIWidget is found, every
        /// access repeats GetComponent.
        /// </summary>
        protected UIWidget widget
        {
            get
            {
                if (_widget != null)
                {
                    return _widget;
                }
                return _widget = GetComponent<UIWidget>();
            }
        }

        /// <summary>
        /// Logs an error and returns -1 when _info has not been set yet.
        /// </summary>
        public int characterIndex
        {
            get
            {
                if (_info == null)
                {
                    Debug.LogError("BattleCharacterData not set");
                    return -1;
                }
                return _info.index;
            }
        }

        public int characterModelIndex
        {
            get
            {
                if (_info == null)
                {
                    Debug.LogError("BattleCharacterData not set");
                    return -1;
                }
                return _info.modelIndex;
            }
        }

        [SerializeField]
        protected BattleUICharacterGauge _gauge;

        [SerializeField]
        protected UILabel _lvLabel;

        [SerializeField]
        protected UILabel _distLabel;

        [SerializeField]
        protected UISprite _attributeSprite;

        /// <summary>
        /// 属性UI
        /// </summary>
        [SerializeField]
        protected CompatibilityIcon _compatibilityIcon;

        /// <summary>
        /// バフデバフの枠
        /// </summary>
        [SerializeField]
        protected BattleUIAttachEffectContainer _buffRoot;

        [SerializeField]
        protected BattleUICharacterEffector _effector;


        /// <summary>
        /// チャージステップUI
        /// </summary>
        [SerializeField]
        protected BattleUICharacterChargeGauge _chargeGauge;

        /// <summary>
        /// Assigned only in UpdateCharacterInfo and cleared in OnDestroy.
        /// </summary>
        protected BattleCharacterInfo _info;
        protected UIWidget _widget;
        protected BoxCollider _collider;
        protected DalnomexButtonBase _subButton;
        /// <summary>
        /// Mirrors _collider's center and size so the sub-button covers the same area as the main
        /// collider.
        /// </summary>
        protected BoxCollider _subButtomCollider;
        /// <summary>
        /// Only x is read, as the collider center's z in SetColliderArea.
        /// </summary>
        private Vector2 _characterLocation = Vector2.zero;
        /// <summary>
        /// Makes PlayDie run its fade only once. Initialize and CheckResurrection reset it.
        /// </summary>
        private bool _isDie = false;

        /// <summary>
        /// Destroy時解放
        /// </summary>
        protected virtual void OnDestroy()
        {
            DestroyAndReleaseReference<BattleUICharacterGauge>(ref _gauge);
            DestroyAndReleaseReference<UILabel>(ref _lvLabel);
            DestroyAndReleaseReference<UILabel>(ref _distLabel);
            DestroyAndReleaseReference<UISprite>(ref _attributeSprite);
            DestroyAndReleaseReference<CompatibilityIcon>(ref _compatibilityIcon);
            DestroyAndReleaseReference<BattleUIAttachEffectContainer>(ref _buffRoot);
            DestroyAndReleaseReference<BattleUICharacterEffector>(ref _effector);
            DestroyAndReleaseReference<UIWidget>(ref _widget);
            DestroyAndReleaseReference<BoxCollider>(ref _collider);
            DestroyAndReleaseReference<DalnomexButtonBase>(ref _subButton);
            _info = null;
            // Clearing the events drops the references to their subscribers along with the widget.
            onClick = null;
            onPress = null;
            onRelease = null;
            onPressSubButton = null;
        }

        private void SetupSubButton()
        {
            // Runs once: later calls return because _subButton is already set.
            if (_subButton != null)
            {
                return;
            }
            GameObject subButtonObj = new GameObject("SubButtom");
            AddChildWithLocalTransform(subButtonObj);
            SetLayer(subButtonObj, this.gameObject.layer);
            _subButtomCollider = subButtonObj.AddComponent<BoxCollider>();
            subButtonObj.AddComponent<UIWidget>();
            _subButton = subButtonObj.AddComponent<DalnomexButtonBase>();
            // One depth below the main widget. The press handler reads _info when the press
            // happens, not when the handler is set up.
            _subButton.widget.depth = widget.depth - 1;
            _subButton.onPress = () =>
            {
                if (onPressSubButton != null)
                {
                    onPressSubButton(_info);
                }
            };
            UpdateSubButtonCollider();
        }

        protected void UpdateSubButtonCollider()
        {
            // Before SetupSubButton has run there is nothing to sync. The center and size are
            // copied from the main collider as they stand when this is called.
            if (_subButton == null)
            {
                return;
            }
            _subButtomCollider.center = _collider.center;
            _subButtomCollider.size = _collider.size;
        }

        /// <summary>
        /// 開始
        /// </summary>
        protected virtual void Start()
        {
        }

        public virtual void Initialize(BattleCharacterInfo info, Vector2 characterLocation)
        {
            _characterLocation.x = characterLocation.x;
            _characterLocation.y = characterLocation.y;
            // Must come first, because it sets the _info and _collider used by everything below.
            UpdateCharacterInfo(info);
            // Reset after the info update so that a reused widget showing a dead character plays
            // the death fade again.
            _isDie = false;
            if (_info.isDie)
            {
                PlayDie();
            }
            SetColliderArea(_info.isUser, info.isBigBoss);
            SetupSubButton();

            // The gauge is set full with no duration, then PlayUpdateHpGauge tweens it to the
            // current rate. The returned tween is not kept.
            _gauge.ChangeHPGauge(1f, 0f);
            PlayUpdateHpGauge();
            // The widget starts fully transparent.
            SetAlpha(0f);

            _effector.Initialize(_info);
        }

        public virtual void UpdateCharacterInfo(BattleCharacterInfo info)
        {
            _info = info;
            // The gauge starts from the raw rate here; only PlayUpdateHpGauge clamps it.
            _gauge.Initialize(info.currentHpRate);

            _lvLabel.text = _info.level.ToString();
            // Fetched again on every update. SetColliderArea, SetActiveMode and the sub-button
            // sync all use it.
            _collider= base.GetComponent<BoxCollider>();

            // User characters hide the distinction label. Others show text built from the info.
            if (_info.isUser)
            {
                _distLabel.enabled = false;
            }
            else
            {
                _distLabel.enabled = true;
                _distLabel.text = BattleDefine.CharacterInfoToDistinctionText(_info);
            }

            _gauge.SetGageColor(_info.isUser);

            SetAttributeColor(_info.mainAttribute);

            // Virtual, so an override also refreshes its own charge displays on every info update.
            RefreshChargeGauge();
        }

        public virtual void RefreshChargeGauge()
        {
            var chargeSkill = _info.currentChargeSkill;
            // Hidden when there is no current charge skill or when it is not displayed. The fade
            // loop is switched on only while the character has a charged skill.
            _chargeGauge.SetVisibility(chargeSkill != null && chargeSkill.isDisplay);
            _chargeGauge.EnableFadeInOut = _info.HasChargedSkill();
            if (chargeSkill != null)
            {
                // Runs even when the gauge is hidden, so the step values are current when it
                // becomes visible again.
                _chargeGauge.SetChargeStep(_info, chargeSkill.chargeCount, chargeSkill.chargeLimit);
            }
        }

        /// <summary>
        /// 保持効果の開始（スキル中/弱体中等のエフェクト）
        /// </summary>
        public virtual void RefreshIdleEffects()
        {
            // All effects are unregistered first, so after the current set is registered,
            // StopUnregistered and PlayAll work on exactly that set. Missing or dead info stops
            // everything instead.
            _effector.UnregisterAllEffects();
            if (_info == null || _info.isDie)
            {
                _effector.StopAll();
                return;
            }
            // 弱体効果中エフェクト
            _effector.RegisterEffects(AttachEffectManager.CollectIdleEffectList(_info));

            // サイバーエフェクト
            if (_info.modelPartsInfo != null && _info.modelPartsInfo.shaderType.IsCyberShader())
            {
                _effector.RegisterEffect(DalnomexResourceDefine.Effect.Battle.GetCyberHologramDownId(_info.modelPartsInfo.shaderType));
            }

            _effector.StopUnregistered();
            _effector.PlayAll();
        }

        /// <summary>
        /// 保持効果の終了（スキル中/弱体中等のエフェクト）
        /// </summary>
        public virtual void StopIdleEffects()
        {
            _effector.StopAll();
        }

        /// <summary>
        /// 画面上のポジションを設定
        /// </summary>
        public virtual void SetPosition(Vector3 localScale)
        {
            // Without a model this is the zero vector, which moves the widget to x 0, y 0 while
            // keeping its own z.
            Vector3 screenPos = GetCharacter2DPosition();
            this.transform.position = new Vector3(screenPos.x, screenPos.y, this.transform.position.z);
            this.transform.localScale = localScale;
            UpdateCompatibilityIcon();
        }

        public Vector3 GetCharacter2DPosition()
        {
            Vector3 localPosition = Vector3.zero;
            var model = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.GetModel(this.characterModelIndex);
            if (model != null)
            {
                // The named UI bone's world position is preferred; the whole model is the
                // fallback.
                var targetTransform = model.GetBoneTransformByBoneName(BattleDefine.UI_TARGET_BONE_NAME);
                if (targetTransform != null)
                {
                    localPosition = BattleDefine.GetCharacter2DPosition(targetTransform.position, _info.isUser, true, _info.isBigBossChild);
                }
                else
                {
                    localPosition = BattleDefine.GetCharacter2DPosition(model, _info.isUser, true, _info.isBigBossChild);
                }
            }

            return localPosition;
        }

        public void UpdateCompatibilityIcon()
        {
            Vector3 iconPosition = BattleDefine.GetCharacterCenter2DPosition(this.characterModelIndex, _info.isUser);
            // Takes the character's center in x and y and keeps this widget's z.
            _compatibilityIcon.transform.position = new Vector3(iconPosition.x, iconPosition.y, this.transform.position.z);

            // During auto battle the icon is hidden through its alpha; its position is updated
            // either way.
            if (TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.isAuto)
            {
                _compatibilityIcon.alpha = 0;
            }
            else
            {
                _compatibilityIcon.alpha = 1;
            }
        }

        /// <summary>
        /// 表示状態の切り替え
        /// </summary>
        /// <param name="active"></param>
        public virtual void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        /// <summary>
        /// アクティブ状態の切り替え
        /// </summary>
        /// <param name="state"></param>
        public virtual void SetActiveMode(SelectState state, bool enableCollider)
        {
            _collider.enabled = enableCollider;
        }

        /// <summary>
        /// 属性色を設定
        /// </summary>
        /// <param name="attribute"></param>
        private void SetAttributeColor(GameEnum.Attribute attribute)
        {
            _attributeSprite.spriteName = attribute.GetSmallIconName(false);
        }

        public virtual void SetActiveCompatibility(bool active, GameEnum.Compatibility compatibility)
        {
            _compatibilityIcon.SetCompatibility(compatibility, active);
        }

        public virtual void HideCompatibility()
        {
            _compatibilityIcon.SetCompatibility(GameEnum.Compatibility.NONE, false);
        }

        /// <summary>
        /// バトルアイコンのコリジョンを設定
        /// </summary>
        ///<param name="isPlayer">プレイヤーならtrue</param>
        ///<param name="isBigBoss">ビックボスならtrue</param>
        private void SetColliderArea(bool isPlayer, bool isBigBoss)
        {
            // The setting packs size in x and y and center in z and w. The center's z comes from
            // _characterLocation.x.
            var setting = BattleDefine.GetGaugeColliderSetting(isPlayer, isBigBoss);
            _collider.size = new Vector3(setting.x, setting.y, 0);
            _collider.center = new Vector3(setting.z, setting.w, _characterLocation.x);
        }
        /// <summary>
        /// バフ・デバフゲージの表示更新
        /// </summary>
        public virtual void RefreshBuffGauge()
        {
            _buffRoot.ClearAll();
            // The lambda maps permanent effects to null, so that only non-permanent effects are
            // meant for the icons.
            var effects = _info.attachEffects.ConvertToList(eff => !eff.isPermanent ? eff : null, true, true);
            // Passes 3 as the count for big-boss children and the full effect count otherwise.
            _buffRoot.AddAttachEffectIcons(effects, _info.isBigBossChild ? 3 : effects.Count, true);
        }

        /// <summary>
        /// HPゲージ変更Tween取得
        /// </summary>
        public virtual DG.Tweening.Tween PlayUpdateHpGauge()
        {
            // The rate is clamped, so 1.2 becomes 1 and -0.1 becomes 0. The returned 0.3-second
            // tween lets callers wait on the change.
            return _gauge.ChangeHPGauge(Mathf.Clamp01(_info.currentHpRate), 0.3f);
        }

        /// <summary>
        /// 死亡演出開始
        /// </summary>
        public virtual DG.Tweening.Tween PlayDie()
        {
            // Returns null on a second call while the flag is still set.
            if (_isDie)
            {
                return null;
            }

            // Idle effects are stopped before the fade, so nothing keeps playing on a dying
            // character.
            _effector.UnregisterAllEffects();
            _effector.StopAll();

            _isDie = true;
            // Fades the widget alpha to 0 over 0.5 seconds with OutCubic, starting from whatever
            // alpha the widget has.
            return DOTween.To(() => {
                return widget.alpha;
            },
                    (float val) => {
                        widget.alpha = val;
                    },
                    0,
                    0.5f
                ).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// 復活判定
        /// </summary>
        /// <param name="info"></param>
        public virtual void CheckResurrection(BattleCharacterInfo info)
        {
            // 復活
            if (!info.isDie && _isDie)
            {
                // Only the flag is cleared, which lets a later PlayDie run again. The widget alpha
                // is not restored here.
                _isDie = false;
            }
        }

        /// <summary>
        /// バトルUIのアルファを変更
        /// </summary>
        /// <param name="val"></param>
        public void SetAlpha(float val)
        {
            widget.alpha = val;
        }

        /// <summary>
        /// BattleCharacterDataを返します
        /// </summary>
        public BattleCharacterInfo GetCharacterInfo()
        {
            return _info;
        }

        private void OnClick()
        {
            if (onClick != null)
            {
                onClick(_info);
            }
        }

        private void OnPress(bool isPress)
        {
            // NGUI sends true on press and false on release, and each is routed to onPress or
            // onRelease.
            if (isPress)
            {
                if (onPress != null)
                {
                    onPress(_info);
                }
            }
            else
            {
                if (onRelease != null)
                {
                    onRelease(_info);
                }
            }
        }
    }
}

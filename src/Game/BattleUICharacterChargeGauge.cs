/*
 * Shows a character's charge-step counter: a frame sprite, a label with the remaining steps and a
 * fill sprite animated through a CountTween.FloatTween that is added on first use. SetChargeStep
 * starts the tween toward current/max progress and records whether the charge is full. When the
 * tween completes at full, the fade speed doubles. Each frame, Update either holds the root widget
 * opaque or, when EnableFadeInOut is on, sets its alpha from a looping fade curve at that speed.
 */
using DG.Tweening;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// ステップ制スキルのUI
    /// </summary>
    public class BattleUICharacterChargeGauge : TalsaRa.MonoBehaviourExtend
    {
        // フレームスプライト名
        private const string BIG_BOSS_FRAME_SPRITE = "ico_sp_count_bigboss";
        private const string NORMAL_FRAME_SPRITE = "ico_sp_count";

        [SerializeField]
        private UISprite _frame;
        [SerializeField]
        private UILabel _chargeTurn;
        [SerializeField]
        private UISprite _gauge;
        /// <summary>
        /// Created on first access to _GaugeTween. The update and complete handlers are attached
        /// only at that point, so they are never added twice.
        /// </summary>
        private CountTween.FloatTween _gaugeTweenCache;

        private UIWidget _rootCache;

        private CountTween.FloatTween _GaugeTween
        {
            get
            {
                if (_gaugeTweenCache == null)
                {
                    _gaugeTweenCache = this.AddComponent<CountTween.FloatTween>();
                    _gaugeTweenCache.onUpdateValue += _OnUpdageGauge;
                    _gaugeTweenCache.onComplete += _OnCompleteUpdageGauge;
                }
                return _gaugeTweenCache;
            }
        }

        private UIWidget[] _childWidgetsCache;

        public UIWidget Root
        {
            get
            {
                if (_rootCache == null)
                {
                    _rootCache = WeakAddComponent<UIWidget>(this);
                }
                return _rootCache;
            }
        }

        public float RootAlpha
        {
            get { return Root != null ? Root.alpha : 0; }
            set
            {
                if (Root != null)
                {
                    Root.alpha = value;
                }
            }
        }

        public bool RootVisibility
        {
            get
            {
                return Root != null && Root.isVisible;
            }
        }

        public bool EnableFadeInOut { get; set; }

        public UIWidget[] ChildWidgets
        {
            get
            {
                if (_childWidgetsCache == null)
                {
                    // Collected once and includes inactive children; widgets added later are not
                    // in the cache.
                    _childWidgetsCache = Root.GetComponentsInChildren<UIWidget>(true);
                }

                return _childWidgetsCache;
            }
        }

        /// <summary>
        /// チャージステップバー表示
        /// </summary>
        /// <param name="character">キャラクター情報 null可</param>
        /// <param name="currentValue">現在チャージステップ</param>
        /// <param name="maxValue">チャージ上限</param>
        public void SetChargeStep(BattleCharacterInfo character, int currentValue, int maxValue)
        {
            // A maxValue of 0 counts as full progress and avoids dividing by zero. 2 of 5 gives
            // 0.4, and the label shows 3.
            float progress = maxValue == 0 ? 1f : (float)currentValue / (float)maxValue;

            _GaugeTween.To(progress, 0.4f, null);
            _chargeTurn.text = (maxValue - currentValue).ToString();

            // Full only when the values are exactly equal. When not full, the fade speed drops
            // back to 1 at once; when full, it waits for the tween to complete.
            if (currentValue == maxValue)
            {
                _isMax = true;
            }
            else
            {
                _isMax = false;
                _fadeSpeed = 1;
            }

            bool isBigBoss = character != null && character.isBigBoss;
            _frame.spriteName = isBigBoss ? BIG_BOSS_FRAME_SPRITE : NORMAL_FRAME_SPRITE;
            // The big-boss frame is tinted with the main attribute's color and others are white.
            // The color lookup is reached only when character is non-null.
            _frame.color = isBigBoss ? GameDefine.ATTRIBUTE_COLOR[character.mainAttribute] : new Color32(255, 255, 255, 255);
        }

        private void _OnUpdageGauge(float progress)
        {
            if (_gauge != null)
            {
                // The fill is inverted: progress 0.4 gives fillAmount 0.6, so the sprite empties
                // as charge rises.
                _gauge.fillAmount = 1 - progress;
            }
        }

        private void _OnCompleteUpdageGauge(float progress)
        {
            if (_isMax)
            {// 最大時は点滅させる
                _fadeSpeed = 2;
            }
        }

        private bool _isMax;
        private float _fadeSpeed = 1f;

        public void SetVisibility(bool isVisible)
        {
            // Unity's overloaded == is true for a destroyed component, so a call after destruction
            // does nothing.
            if (this == null)
            {
                return;
            }
            this.gameObject.SetActive(isVisible);
        }

        private void OnEnable()
        {
            foreach (var widget in ChildWidgets)
            {
                // Each cached child widget is told its parent may have changed when the gauge is
                // re-enabled.
                widget.ParentHasChanged();
            }
        }

        private void OnDisable()
        {
        }

        private void Update()
        {
            if (Root == null)
            {
                return;
            }
            if (EnableFadeInOut == false)
            {
                // With the fade off, alpha is forced to 1 every frame, overriding any other
                // writer.
                RootAlpha = 1;
                return;
            }
            // The curve alpha is read every frame at the current fade speed: 1 normally and 2 once
            // a full charge's tween has completed.
            RootAlpha = BattleDefine.animationCurveDefine.GetFadeInOutLoopAlpha(false, _fadeSpeed);
        }

        private void OnDestroy()
        {
            DestroyAndReleaseReference<CountTween.FloatTween>(ref _gaugeTweenCache);
            _chargeTurn = null;
            _gauge = null;
            _childWidgetsCache = null;
        }
    }
}

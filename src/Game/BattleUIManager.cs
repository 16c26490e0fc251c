/*
 * Singleton hub for the battle screen UI. It hands out the panels set in the inspector and the
 * wave panel, which it creates in OnAwake. It also drives screen effects: shaking the widget that
 * shows the main 3D camera, flipping it, and fading a full-screen sprite or a captured screenshot.
 * FadeIn moves a widget's alpha to 0 and FadeOut moves it to 1, with the time cut in proportion to
 * how far the alpha has already moved. The screenshot methods capture the current view into a
 * texture, copy the 3D texture's flip onto it, and fade it.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class BattleUIManager : MonoBehaviourExtendSingleton<BattleUIManager>
    {
        // UIメインパネル
        [SerializeField]
        private BattleUIMainPanel _mainPanel;

        // 上部UIパネル
        [SerializeField]
        private BattleUIHeaderPanel _headerPanel;

        // 下部UIパネル
        [SerializeField]
        private UIPanel _footerPanel;

        // 主人公キャラクターパネル
        [SerializeField]
        private BattleUICharacterPanel _characterPanel;

        // スキルカットインパネル
        [SerializeField]
        private BattleUISkillCutin _skillCutin;

        // ドロップパネル
        [SerializeField]
        private BattleUIDropManager _dropManager;

        // ウェーブパネルプレハブ
        [SerializeField]
        private BattleUIWavePanel _wavePanelPrefab;

        /// <summary>
        /// Instance made from _wavePanelPrefab in OnAwake; this manager destroys it in OnDestroy.
        /// </summary>
        private BattleUIWavePanel _wavePanel;

        // 行動順パネル
        [SerializeField]
        private BattleUIOrderController _orderController;

        // UICamera
        [SerializeField]
        private Camera _uiCamera;

        // フェード用スプライト
        [SerializeField]
        private UISprite _fadeSprite;

        // スクリーンショットウィジェット
        [SerializeField]
        private UIGameCameraCapturedTexture _capturedTexture;

        // メインカメラを表示するためのウィジェット
        [SerializeField]
        private UIGameCameraMainTexture _main3DTexture;

        /// <summary>
        /// Both helpers are added to this object on first access and cached after that.
        /// </summary>
        private BattleUITargeting _targeting;

        private ShakeEffect _screenShake;

        private Tweener _fadeTween;

        public BattleUITargeting Targeting
        {
            get
            {
                return _targeting != null ? _targeting : (_targeting = MonoBehaviourExtend.WeakAddComponent<BattleUITargeting>(gameObjectSafe));
            }
        }

        private ShakeEffect _ScreenShaker
        {
            get
            {
                return _screenShake != null ? _screenShake : (_screenShake = MonoBehaviourExtend.WeakAddComponent<ShakeEffect>(gameObjectSafe));
            }
        }

        protected override void OnAwake()
        {
            // Instantiating in OnAwake makes the wave panel exist before GetWavePanel is used.
            this._wavePanel = GameObject.Instantiate<BattleUIWavePanel>(_wavePanelPrefab);
            this.AddChildWithLocalTransform(_wavePanel.gameObject);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _mainPanel = null;

            _headerPanel = null;

            _footerPanel = null;

            _characterPanel = null;

            _skillCutin = null;

            _dropManager = null;

            _orderController = null;

            _uiCamera = null;

            _fadeTween = null;

            _capturedTexture = null;

            _main3DTexture = null;

            _wavePanelPrefab = null;

            // Destroys the wave panel instance this manager created and releases the reference to
            // it.
            MonoBehaviourExtend.DestroyAndReleaseReference(ref this._wavePanel);

            if (_fadeTween != null)
            {
                _fadeTween.Kill();
                _fadeTween = null;
            }
        }

        public Camera GetUICamera()
        {
            return _uiCamera;
        }

        public BattleUIMainPanel GetMainPanel()
        {
            return _mainPanel;
        }

        public BattleUIHeaderPanel GetHeaderPanel()
        {
            return _headerPanel;
        }

        public UIPanel GetFooterPanel()
        {
            return _footerPanel;
        }

        public BattleUIDropManager GetDropManager()
        {
            return _dropManager;
        }

        public BattleUIOrderController GetOrderController()
        {
            return _orderController;
        }

        public BattleAutoButton GetAutoButton()
        {
            // The auto and animation buttons live on the header panel, so these getters need
            // _headerPanel to be set.
            return _headerPanel.AutoButton;
        }

        public BattleUIAnimationButton GetAnimationButton()
        {
            return _headerPanel.SkillAnimationButton;
        }

        public BattleUICharacterPanel GetCharacterPanel()
        {
            return _characterPanel;
        }

        public BattleUIWavePanel GetWavePanel()
        {
            return _wavePanel;
        }

        public BattleUISkillCutin GetSkillCutin()
        {
            return _skillCutin;
        }

        public void HideHeaderAndFooter()
        {
            _headerPanel.Hide();

            // DOKill(true) finishes any footer fade still running before the 0.16 second fade
            // starts, so two fades never fight over alpha. The auto button is disabled while the
            // header is hidden.
            _footerPanel.DOKill(true);
            Utility.SetTargetAndReleaseAction(DOTween.To(() => _footerPanel.alpha, a => _footerPanel.alpha = a, 0, 0.16f), _footerPanel);

            _headerPanel.AutoButton.Disable();
        }

        public void ShowHeaderAndFooter()
        {
            _headerPanel.Show();

            _footerPanel.DOKill(true);
            // Mirrors HideHeaderAndFooter, fading the footer back to alpha 1 and enabling the auto
            // button again.
            Utility.SetTargetAndReleaseAction(DOTween.To(() => _footerPanel.alpha, a => _footerPanel.alpha = a, 1, 0.16f), _footerPanel);

            _headerPanel.AutoButton.Enabled();
        }

        public YieldInstruction Shake3DTexture(float strength)
        {
            if (_ScreenShaker == null) return null;
            // Shakes for 0.18 seconds by moving the 3D texture's local position; the returned
            // instruction can be yielded on. It returns null if no shaker could be added.
            return _ScreenShaker.Shake(pos => _main3DTexture.transform.localPosition = pos, strength, 0.18f);
        }

        public void StartShake3DTexture(float strength)
        {
            if (_ScreenShaker == null) return;
            // Keeps shaking until StopShake3DTexture is called.
            _ScreenShaker.ShakeUntilStop(pos => _main3DTexture.transform.localPosition = pos, strength, null);
        }

        public void StopShake3DTexture()
        {
            if (_ScreenShaker == null) return;
            _ScreenShaker.Stop();
        }

        public void Flip3DTexture(UIBasicSprite.Flip flip)
        {
            if (_main3DTexture != null)
            {
                _Flip3DTexture(_main3DTexture.TargetUITexture, flip);
            }
        }

        private void _Flip3DTexture(UITexture texture, UIBasicSprite.Flip flip)
        {
            if (texture != null)
            {
                texture.flip = flip;
            }
        }

        public void RegisterGameObject(GameObject go)
        {
            this.AddChildWithLocalTransform(go);
        }

        public void SetFadeSpriteColor(Color color, bool keepFadeRate)
        {
            // When keepFadeRate is true, only the RGB changes and the current alpha stays.
            _SetWidgetColor(_fadeSprite, color, keepFadeRate);
        }

        /// <summary>フェードインを行う</summary>
        public Tween FadeIn(Color color, float time = 0.3f, System.Action endAction = null)
        {
            return _FadeInWidget(_fadeSprite, color, time, endAction);
        }

        /// <summary>フェードアウトを行う</summary>
        public Tween FadeOut(Color color, float time = 0.3f, System.Action endAction = null)
        {
            return _FadeOutWidget(_fadeSprite, color, time, endAction);
        }

        /// <summary>保持しているスクリーンショットを破棄する</summary>
        public Tween HideScreenshot(Color color, float time = 0.3f, System.Action endAction = null)
        {
            // Fading the screenshot widget's alpha to 0 uncovers the live view; the capture is
            // switched off before the caller's endAction runs.
            return _FadeInWidget(_capturedTexture.CapturedTexture, color, time, () =>
            {
                _capturedTexture.IsEnable = false;
                endAction.InvokeSafe();
            });
        }

        /// <summary>スクリーンショットを保持して、スクリーンショットをフェードアウトさせる</summary>
        public YieldInstruction ShowScreenshotAndFadeOut(float fadeoutDuration = 0.3f)
        {
            // The first MoveNext runs the capture and show steps inside this call, before
            // StartCoroutine takes over the rest of the enumerator.
            var routine = _ShowScreenshotAndFadeOut(fadeoutDuration);
            routine.MoveNext();
            return StartCoroutine(routine);
        }

        public Tween ShowScreenshot(Color color, float time = 0.3f, System.Action endAction = null)
        {
            // The color is set with the current alpha kept, so a partly faded screenshot does not
            // jump.
            _SetScreenshotColor(color, true);

            // Any running tween on the screenshot widget is jumped to its end before the capture
            // is enabled and refreshed.
            _capturedTexture.CapturedTexture.DOKill(true);
            _capturedTexture.IsEnable = true;
            _UpdateScreenshotTexture();

            return _FadeOutWidget(_capturedTexture.CapturedTexture, color, time, endAction);
        }

        private void _SetScreenshotColor(Color color, bool keepAlpha)
        {
            _SetWidgetColor(_capturedTexture.CapturedTexture, color, keepAlpha);
        }

        private void _UpdateScreenshotTexture()
        {
            _capturedTexture.UpdateCapture();
            // The capture takes the same flip as the 3D texture, so it lines up with the flipped
            // view.
            if (_main3DTexture != null && _main3DTexture.TargetUITexture != null)
            {
                _Flip3DTexture(_capturedTexture.CapturedTexture, _main3DTexture.TargetUITexture.flip);
            }
        }

        private Tween _FadeInWidget(UIWidget targetWidget, Color color, float time, System.Action endAction = null)
        {
            if (targetWidget == null)
            {
                Debug.LogError("targetWidget == null", this);
                return null;
            }

            // For a zero-frame time the alpha is set at once and endAction runs now; the return is
            // null, so callers must check it.
            if (BattleDefine.IsZeroFrame(time))
            {
                targetWidget.alpha = 0.0f;
                endAction.InvokeSafe();
                return null;
            }

            // DOKill(true) completes any running tween on the widget, including its OnComplete,
            // before the alpha is read below.
            targetWidget.DOKill(true);

            _SetWidgetColor(targetWidget, color, true);

            // Only the remaining part of the fade is played. For example, with time 0.3 and a
            // current alpha of 0.4, the progress is 0.6 and the duration is 0.3 × 0.4 = 0.12
            // seconds.
            var duration = time * (1.0f - _FadeProgress(true, targetWidget.alpha));
            // OnComplete sets the exact end alpha again before running endAction.
            var tween = DOTween.To(() => targetWidget.alpha, val => targetWidget.alpha = val, 0.0f, duration).OnComplete(() =>
            {
                targetWidget.alpha = 0.0f;
                endAction.InvokeSafe();
            });
            // The target lets DOKill on the widget find this tween; it is cleared when the tween
            // is killed.
            tween.SetTarget(targetWidget).OnKill(() => tween.SetTarget(null));
            return tween;
        }

        private Tween _FadeOutWidget(UIWidget targetWidget, Color color, float time, System.Action endAction = null)
        {
            if (targetWidget == null)
            {
                Debug.LogError("targetWidget == null", this);
                return null;
            }

            if (BattleDefine.IsZeroFrame(time))
            {
                targetWidget.alpha = 1.0f;
                endAction.InvokeSafe();
                return null;
            }

            targetWidget.DOKill(true);

            _SetWidgetColor(targetWidget, color, true);

            // For a fade to 1 the progress is the current alpha. With time 0.3 and alpha 0.4, the
            // duration is 0.3 × 0.6 = 0.18 seconds.
            var duration = time * (1.0f - _FadeProgress(false, targetWidget.alpha));
            var tween = DOTween.To(() => targetWidget.alpha, val => targetWidget.alpha = val, 1.0f, duration).OnComplete(() =>
            {
                targetWidget.alpha = 1.0f;
                endAction.InvokeSafe();
            });
            tween.SetTarget(targetWidget).OnKill(() => tween.SetTarget(null));
            return tween;
        }

        private void _SetWidgetColor(UIWidget targetWidget, Color color, bool keepFadeRate)
        {
            if (targetWidget == null)
            {
                Debug.LogError("targetWidget == null", this);
                return;
            }

            if (keepFadeRate)
            {
                color.a = targetWidget.alpha;
            }
            targetWidget.color = color;
        }

        private float _FadeProgress(bool isFadeIn, float currentAlpha)
        {
            // Returns how far the alpha has already moved toward the fade's goal, from 0 to 1.
            return isFadeIn ? 1 - currentAlpha : currentAlpha;
        }

        /// <summary>スクリーンショットをフェードアウトで非表示にするコルーチン</summary>
        private System.Collections.IEnumerator _ShowScreenshotAndFadeOut(float fadeoutDuration)
        {
            // Works through the singleton Instance, not this object. It captures first, then sets
            // an opaque white color, because keepAlpha is false, so the screenshot fully covers
            // the view.
            Instance._UpdateScreenshotTexture();
            Instance._SetScreenshotColor(Color.white, false);

            // Called with time 0 and no end action.
            Instance.ShowScreenshot(Color.white, 0, null);

            // 一フレーム待ち(シーン遷移による切り替わり時に表示が突然消えるのを防ぐため)
            yield return null;

            var hideTween = Instance.HideScreenshot(Color.white, fadeoutDuration);
            // HideScreenshot returns null on its instant path, so the wait happens only when a
            // tween exists.
            if (hideTween != null) yield return hideTween.WaitForCompletion();
        }
    }
}

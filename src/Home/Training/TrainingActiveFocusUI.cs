/*
 * Drives the focused-training screen's cheer, cancel and complete buttons and its intimacy panel.
 * Awake records each button's starting local position. The hide methods shift the buttons left by
 * HIDE_DISTANCE, and Show puts them back and plays a joined fade-slide-in sequence before it
 * enables touch. Button clicks are forwarded to public Action fields that the controller fills in.
 * A delayed alpha tween fades this panel, the intimacy view and the home UI's title, back button
 * and footer together, and ResetFadeout cancels it and restores full opacity.
 */
namespace Home.Training
{
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using DG.Tweening;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using System;
    using System.Collections;
    using UnityEngine;

    public class TrainingActiveFocusUI : TrainingTopViewBase
    {
        [SerializeField]
        private ImtimacyView _intimacyView;
        [SerializeField]
        private UIWidget _intimacyWidget;
        [SerializeField]
        private TrainingUIButton _cheerButton;
        [SerializeField]
        private TrainingUIButton _cancelButton;
        [SerializeField]
        private TrainingUIButton _completeButton;
        /// <summary>
        /// The buttons are hidden by moving them this far left on local x rather than by
        /// deactivating them; Show moves them back to the positions captured in Awake.
        /// </summary>
        private const float HIDE_DISTANCE = 1000f;
        private UIPanel _panel;
        public Action OnCheerButtonHandler;
        public Action OnCancelButtonHandler;
        public Action OnCompleteButtonHandler;
        /// <summary>
        /// Set in Awake. ExecuteUIHide offsets from these values and Show restores them, so Awake
        /// must run before either one.
        /// </summary>
        private Vector3 _cheerButtonPos;
        private Vector3 _cancelButtonPos;
        private Vector3 _completeButtonPos;
        /// <summary>
        /// The slide-in sequence from Show. The hide methods kill it with complete set to true, so
        /// a sequence still playing jumps to its end before the buttons are moved off-screen.
        /// </summary>
        private Sequence commonSequence;
        /// <summary>
        /// The one pending or running fade tween. RegisterFadeout kills the previous tween before
        /// starting a new one, so fades never stack.
        /// </summary>
        private Tween _UITween;
        private HomeUIController _homeUi;

        private void Awake()
        {
            this._panel = base.GetComponent<UIPanel>();
            this._cheerButtonPos = this._cheerButton.transform.localPosition;
            this._cancelButtonPos = this._cancelButton.transform.localPosition;
            this._completeButtonPos = this._completeButton.transform.localPosition;
        }

        private void Start()
        {
            // The private handlers read the public Action fields at click time, so the
            // controller's Start may assign those fields before or after this runs.
            this._cheerButton.Initialize(new Action(this.OnCheer), "training.active_cheer", null);
            this._completeButton.Initialize(new Action(this.OnComplete), "training.active_complete", null);
            this._cancelButton.Initialize(new Action(this.OnCancel), "training.active_cancel", null);
        }

        public void SetEnableTouch(bool enable)
        {
            this._cheerButton.SetEnableClick(enable);
            this._cancelButton.SetEnableClick(enable);
            this._completeButton.SetEnableClick(enable);
        }

        /// <summary>
        /// Runs Show as a nested coroutine, so a caller that yields on this waits for the whole
        /// slide-in.
        /// </summary>
        public IEnumerator ShowUI(TrainingStatus status)
        {
            Debug.Log(TrainingHelper.Message("詳細 開始"));
            yield return base.StartCoroutine(this.Show());
        }

        public void IntimacyViewUpdate(TrainingStatus status)
        {
            this._intimacyView.SetData(status.CharacterId);
            this._intimacyView.SetRemaind(status);
        }

        public void UIHide()
        {
            // Finishes any running show sequence, restores full alpha, then hides the buttons and
            // also deactivates the intimacy view (leave is false).
            if ((this.commonSequence != null) && this.commonSequence.IsPlaying())
            {
                TweenExtensions.Kill(this.commonSequence, true);
            }
            this.ResetFadeout();
            this.ExecuteUIHide(false);
        }

        public void UIButtonHide()
        {
            // Same as UIHide, except leave is true, so the intimacy view stays visible; the
            // controller takes this path when switching to the CHEER UI.
            if ((this.commonSequence != null) && this.commonSequence.IsPlaying())
            {
                TweenExtensions.Kill(this.commonSequence, true);
            }
            this.ResetFadeout();
            this.ExecuteUIHide(true);
        }

        public void ExecuteUIHide(bool leave)
        {
            if (!leave)
            {
                this._intimacyView.gameObject.SetActive(false);
            }
            // Touch is turned off before the buttons move, so buttons that are off-screen cannot
            // take clicks. For example, a captured x of 120 becomes -880, y is kept and z is
            // forced to 0.
            this.SetEnableTouch(false);
            this._cheerButton.transform.localPosition = new Vector3(this._cheerButtonPos.x - HIDE_DISTANCE, this._cheerButtonPos.y, 0f);
            this._cancelButton.transform.localPosition = new Vector3(this._cancelButtonPos.x - HIDE_DISTANCE, this._cancelButtonPos.y, 0f);
            this._completeButton.transform.localPosition = new Vector3(this._completeButtonPos.x - HIDE_DISTANCE, this._completeButtonPos.y, 0f);
        }

        public void SetEnableCheerItemDrop(bool enable)
        {
            this._intimacyView.SetEnableCheerItemDrop(enable);
        }

        /// <summary>
        /// The controller calls this every frame. Once training is complete, cheer dims to 0.4
        /// alpha and stops taking clicks, and the complete button replaces the cancel button.
        /// </summary>
        public void UIButtonFlip(bool isComplete)
        {
            this._cheerButton.SetEnableClick(!isComplete);
            this._cheerButton.GetWidget().alpha = !isComplete ? 1f : 0.4f;
            this._cancelButton.gameObject.SetActive(!isComplete);
            this._completeButton.gameObject.SetActive(isComplete);
        }

        public IEnumerator Show()
        {
            // Touch and cheer item drop stay off for the whole animation. Touch comes back only
            // after the sequence completes, so taps during the slide-in are ignored.
            this.SetEnableTouch(false);
            this._intimacyView.SetEnableCheerItemDrop(false);
            this._cheerButton.transform.localPosition = this._cheerButtonPos;
            this._cancelButton.transform.localPosition = this._cancelButtonPos;
            this._completeButton.transform.localPosition = this._completeButtonPos;
            this.commonSequence = DOTween.Sequence();
            TweenSettingsExtensions.Join(this.commonSequence, DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this._cheerButton.GetWidget(), DalnomexCommonAnimation.SlideDirection.BOTTOM));
            TweenSettingsExtensions.Join(this.commonSequence, DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this._cancelButton.GetWidget(), DalnomexCommonAnimation.SlideDirection.BOTTOM));
            TweenSettingsExtensions.Join(this.commonSequence, DalnomexCommonAnimation.CommonTransition.FadeSlideIn(this._completeButton.GetWidget(), DalnomexCommonAnimation.SlideDirection.BOTTOM));
            TweenExtensions.Play<Sequence>(this.commonSequence);
            // Holds the coroutine until the joined sequence completes; only then are the intimacy
            // view shown and centred.
            yield return TweenExtensions.WaitForCompletion(this.commonSequence);
            this.SetEnableTouch(true);
            this._intimacyView.gameObject.SetActive(true);
            this._intimacyView.MoveCenter();
        }

        /// <summary>
        /// The getter reads the panel's current alpha, so a restarted fade continues from where the
        /// opacity is now. With the default delay of 2, the UI stays put for 2 seconds and then
        /// eases to 0 over 1.7 seconds, about 3.7 seconds in total.
        /// </summary>
        public void RegisterFadeout(float delay = 2f)
        {
            if (this._UITween != null)
            {
                this.TweenKill(this._UITween);
            }
            this._UITween = DOTween.To(() => this._panel.alpha, alpha => this.TweenAlpha(alpha), 0f, 1.7f).SetEase<TweenerCore<float, float, FloatOptions>>(Ease.OutSine).SetDelay<TweenerCore<float, float, FloatOptions>>(delay);
        }

        public void ResetFadeout()
        {
            // Stops the fade where it is, then snaps every faded element back to alpha 1.
            this.TweenKill(this._UITween);
            this.TweenAlpha(1f);
        }

        private void TweenKill(Tween tween)
        {
            // Skips a tween that was never created or is no longer active. Kill(false) does not
            // jump to the end value, so the alpha stays put until TweenAlpha sets it.
            if ((tween != null) && tween.IsActive())
            {
                tween.Kill(false);
            }
        }

        private void TweenAlpha(float alpha)
        {
            this._panel.alpha = alpha;
            this._intimacyView.alpha = alpha;
            // The home UI's title, back button and footer are faded along with this view, so the
            // whole screen's chrome dims together.
            this.HomeUI.title.alpha = alpha;
            this.HomeUI.backButton.alpha = alpha;
            this.HomeUI.footer.alpha = alpha;
        }

        private HomeUIController HomeUI
        {
            get
            {
                // Looks up HomeSceneManager among the parents on first use and caches its ui for
                // later calls.
                return this._homeUi ?? (this._homeUi = base.GetComponentInParent<HomeSceneManager>().ui);
            }
        }

        /// <summary>
        /// These three forward button clicks to the handlers the controller assigned, through
        /// InvocationHelper.
        /// </summary>
        private void OnCheer()
        {
            InvocationHelper.InvokeSafe(this.OnCheerButtonHandler);
        }

        private void OnCancel()
        {
            InvocationHelper.InvokeSafe(this.OnCancelButtonHandler);
        }

        private void OnComplete()
        {
            InvocationHelper.InvokeSafe(this.OnCompleteButtonHandler);
        }
    }
}

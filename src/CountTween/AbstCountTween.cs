/*
 * Drives a numeric value toward a target over time with DOTween and reports each intermediate
 * value, each loop end and completion through events. To kills any tween targeting this component,
 * then does one of three things: it completes at once, defers the call until the component is
 * enabled, or asks the subclass's _StartTween for a tweener and attaches config, target and
 * callbacks. Subclasses build the tween from _currentTweeningValue and feed each step into
 * _UpdateValue, so every new count starts from the last reported value. The enable, disable and
 * destroy handlers resume, pause and kill tweens that have this component as target.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using UnityEngine;

namespace CountTween
{
    /// <summary>
    /// 値のカウントアップ/カウントダウンする「値(T)アニメーター」を実現するための抽象クラス。
    /// Tは[int, float]のいずれかの数値型。
    /// カウント途中の値を順次取得での獲得、カウント完了の通知を実現しています。
    /// 
    /// <example>
    /// // intのカウントアップ/ダウンの実装例
    /// public class IntTween : AbstCountTween<int>
    /// {
    ///    protected override Tweener _StartTween(int distValue, float duration)
    ///    {
    ///        return DOTween.To(() => _currentTweeningValue, _UpdateValue, distValue, duration);
    ///    }
    /// }
    /// </example>
    /// </summary>
    public abstract class AbstCountTween<T> : MonoBehaviourExtend
    {
        /// <summary>
        /// アニメーション中の値
        /// </summary>
        protected T _currentTweeningValue;

        /// <summary>
        /// 非アクティブ時に保留したカウント処理
        /// </summary>
        System.Action _resumeTask;

        /// <summary>
        /// 現在カウントアップされている値が更新された時に呼ばれるコールバック。
        /// </summary>
        public event System.Action<T> onUpdateValue;

        /// <summary>
        /// カウントアップ/カウントダウンしつつある値が目標値に到達した時に送信されるメッセージ（Callback）
        /// </summary>
        public event System.Action<T> onComplete;

        /// <summary>
        /// カウントアップ/カウントダウンしつつある値がステップごとに更新された時に送信されるメッセージ（Callback）
        /// </summary>
        public event System.Action<T> onStepComplete;

        /// <summary>
        /// カウントアップ/カウントダウンしつつある値の最新の値
        /// </summary>
        public T DistValue { get; protected set; }

        /// <summary>
        /// 非アクティブ時に、Pauseして再開するか
        /// </summary>
        protected virtual bool _PauseAndResumeOnActivity { get { return true; } }

        public virtual void To(T distValue, float duration, TweenConfig config = null)
        {
            // IsCompleted stays false from here until _OnComplete runs.
            IsCompleted = false;
            DistValue = distValue;

            // 予めTween対象を初期化
            this.DOKill();
            // Dropping any deferred request means only the latest To call can be replayed on
            // enable.
            _resumeTask = null;

            #region duration特異値対応
            // A zero or negative duration skips both the tween and the inactivity check: for
            // example To(100, 0) fires onUpdateValue and onComplete with 100 immediately, even on
            // a disabled object.
            if (duration < float.Epsilon)
            {
                _OnComplete();
                return;
            }
            #endregion

            // When the component is disabled or inactive, the call is stored and OnEnable replays
            // it; with _PauseAndResumeOnActivity false the tween starts regardless.
            if (_PauseAndResumeOnActivity && !isActiveAndEnabled)
            {
                _resumeTask = () => To(distValue, duration);
                return;
            }

            var tweener = _StartTween(distValue, duration);

            if (tweener == null)
            {
                Debug.LogError("tweener == null");
                return;
            }
            #region indent
            _ApplyTweenConfig(tweener, config);

            // SetTarget(this) lets DOKill, DOPlay and DOPause on this component find the tween;
            // the completion callback snaps the value to DistValue.
            tweener
            .SetTarget(this)
            .OnStepComplete(_OnStepComplete)
            .OnComplete(_OnComplete);
            #endregion
        }

        /// <summary>
        /// tweenerにtweenConfigのパラーメーターを適用する
        /// </summary>
        /// <param name="tweener"></param>
        /// <param name="config"></param>
        protected virtual void _ApplyTweenConfig(Tweener tweener, TweenConfig config)
        {
            #region 引数null
            // A null config leaves the tweener with DOTween's defaults.
            if (tweener == null || config == null)
            {
                return;
            }
            #endregion

            #region ease

            // NOTE : 指定するイージングのパターン確保
            if (config.EaseCurve != null)
            {
                // A curve takes precedence over Ease when both are set.
                tweener.SetEase(config.EaseCurve);
            }
            else
            {
                tweener.SetEase(config.Ease);
            }
            #endregion

            #region loop

            tweener.SetLoops(config.LoopCount);
            
            #endregion
        }

        protected void _UpdateValue(T tweeningValue)
        {
            // Storing the value first matters because subclasses' getters read it as the tween's
            // start value; after counting to 50, To(100, d) tweens from 50 to 100.
            _currentTweeningValue = tweeningValue;
            onUpdateValue.InvokeSafe(tweeningValue);
        }

        protected virtual void _OnComplete()
        {
            // Reporting DistValue itself makes the final onUpdateValue and onComplete carry the
            // exact target, also on the zero-duration path where no tween ran.
            IsCompleted = true;
            _UpdateValue(DistValue);
            onComplete.InvokeSafe(DistValue);
        }

        protected virtual void _OnStepComplete()
        {
            // With looping configured this fires at the end of each loop with the latest value.
            onStepComplete.InvokeSafe(_currentTweeningValue);
        }

        /// <summary>
        /// 実装クラスはtweener生成を行って返却してください。
        /// </summary>
        /// <param name="distValue"></param>
        protected abstract Tweener _StartTween(T distValue, float duration);

        protected virtual void OnEnable()
        {
            // The stored request is replayed once: To clears it when it runs.
            _resumeTask.InvokeSafe();

            // Resumes tweens paused by OnDisable.
            this.DOPlay();
        }

        protected virtual void OnDisable()
        {
            this.DOPause();
        }

        protected virtual void OnDestroy()
        {
            _resumeTask = null;
            // Clearing the deferred call and killing the tween keeps its callbacks from running
            // after destruction.
            this.DOKill();
        }

        #region パブリック変数
        /// <summary>
        /// tweenの演出・挙動に関するインナークラス
        /// </summary>
        public class TweenConfig
        {
            #region property

            public Ease Ease { get; set; }
            /// <summary>
            /// イージング用の関数での遷移を採用している場合、パラメーターにAnimationCurveを使って
            /// C2連続(※C2とは、２階微分する事が出来る性質)な遷移をカスタムする場合はこちらのパラーメーターを使用。
            /// (指定がない場合はEaseプロパティのみ使用)
            /// </summary>
            public AnimationCurve EaseCurve { get; set; }
            /// <summary>
            /// アニメーションをループさせる回数。引数に-1を指定すると、Tweener._Kill()が呼び出されるまで無限ループを行うように指定
            /// </summary>
            public int LoopCount { get; set; }
            #endregion

            #region コンストラクタ
            public TweenConfig()
            {
                // 指定がない場合、EaseはLinear
                this.Ease = Ease.Linear;
            }
            #endregion
        }

        /// <summary>
        /// Set true by _OnComplete and back to false by To.
        /// </summary>
        public bool IsCompleted { get; private set; }
        #endregion
    }
}

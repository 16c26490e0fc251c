/*
 * Animates the global wind held by CSwingManager (direction, strength and fluctuation) from its
 * current values to the given ones over a duration. This runs either as a script step or under
 * timeline control. InitializeParameter reads the current values and builds one parallel tween of
 * three tweens that write back into CSwingManager; that tween also turns wind on when it plays.
 * The direct path plays the tween at once and can wait for it. The timeline path builds the tween
 * in Initialize and then drives it through the playback overrides, all of which need Initialize to
 * have run.
 */
namespace ScriptEngine.Story
{
    using static AbstractCommand;

    using CSwing;

    using UnityEngine.Events;

    using UnityEngine;

    /// <summary>
    /// 風を吹かせる
    /// </summary>
    [Command("effect", "wind", "風を吹かせる")]
    public class WindCommand : AbstractTimelineTargetCommand
    {
        /// <summary>
        /// タイムライン制御用のID
        /// </summary>
        [OptionalParameter("タイムライン制御用のID")]
        public StringParameter timelineId;

        /// <summary>
        /// x軸の角度
        /// </summary>
        [OptionalParameter("x軸の角度", "現在値")]
        public FloatParameter rx;

        /// <summary>
        /// y軸の角度
        /// </summary>
        [OptionalParameter("y軸の角度", "現在値")]
        public FloatParameter ry;

        /// <summary>
        /// z軸の角度
        /// </summary>
        [OptionalParameter("z軸の角度", "現在値")]
        public FloatParameter rz;

        /// <summary>
        /// 風の強さ
        /// </summary>
        [OptionalParameter("風の強さ", "現在値")]
        public FloatParameter power;

        /// <summary>
        /// 風の揺らぎ
        /// </summary>
        [OptionalParameter("風の揺らぎ", "現在値")]
        public FloatParameter fluctuation;

        /// <summary>
        /// 時間
        /// </summary>
        [OptionalParameter("アニメーションさせる時間(秒)", "0")]
        public FloatParameter time;

        /// <summary>
        /// アニメーションの完了を待機するかどうか
        /// </summary>
        [OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
        public BoolParameter wait;

        /// <summary>
        /// ツイーン情報
        /// </summary>
        private AbstractTween _tween;

        /// <summary>
        /// 完了を待機するか
        /// </summary>
        private bool _wait;

        /// <summary>
        /// 実行前の初期化を行います
        /// </summary>
        public override void PreExecute()
        {
            // A timeline ID hands this command to the timeline, which later calls Initialize and
            // the playback overrides.
            if (timelineId.HasValue)
            {
                Engine.Timeline.Register(timelineId, this);
            }
        }

        /// <summary>
        /// 実行開始
        /// </summary>
        public override void Execute()
        {
            // タイムライン制御の場合はここで落としておく
            if (timelineId.HasValue)
            {
                // Timeline instances have no tween yet; it is built when the timeline calls
                // Initialize.
                return;
            }

            // パラメータ初期化
            InitializeParameter();

            // 変形コマンドを実行する
            CustomYieldInstruction c = _tween.Play().WaitForCompletion();

            // 完了を待機する場合は待機
            if (_wait)
            {
                // Without wait, the tween still plays, but no routine is assigned for it.
                ExecutionRoutine = c;
            }
            // Skip mode jumps the already playing tween to its end, so the final wind values are
            // applied at once.
            if (Engine.IsSkip)
            {
                _tween.GotoAndStop(_tween.Duration);
            }
        }

        /// <summary>
        /// パラメータの初期化を行います
        /// </summary>
        private void InitializeParameter()
        {
            // Current values are captured when the tween is built, not when it plays, so a
            // timeline instance starts from the values present at Initialize.
            Vector3 currentDirection = CSwingManager.Instance.windDirection;
            float currentPower = CSwingManager.Instance.windPower;
            float currentFluctuation = CSwingManager.Instance.windFluctuation;
            Vector3 direction = new Vector3()
            {
                x = rx.GetValue(currentDirection.x),
                y = ry.GetValue(currentDirection.y),
                z = rz.GetValue(currentDirection.z),
            };
            float to_power = power.GetValue(currentPower);
            float to_fluctuation = fluctuation.GetValue(currentFluctuation);
            // The duration is never below 0.001 seconds, so an omitted, zero or negative time
            // still gives a near-instant tween. For example, a time of 0 becomes 0.001, while a
            // time of 2 stays 2.
            float duration = Mathf.Max(0.001f, time.GetValue(0f));

            // Each inner tween writes straight into CSwingManager, and OnPlay sets isWind, so wind
            // is switched on whenever this tween plays.
            _tween = Engine.Tween.Parallel().AddTween(Engine.Tween.To(currentDirection, direction, duration, x => CSwingManager.Instance.windDirection = x))
                .AddTween(Engine.Tween.To(currentPower, to_power, duration, x => CSwingManager.Instance.windPower = x))
                .AddTween(Engine.Tween.To(currentFluctuation, to_fluctuation, duration, x => CSwingManager.Instance.windFluctuation = x))
                .OnPlay(() => CSwingManager.Instance.isWind = true);

            // 待機するかどうか
            _wait = wait.GetValue(false);
        }

        // -----------------------------------------------
        // タイムライン制御
        // -----------------------------------------------

        /// <summary>
        /// 制御前の初期化を行います
        /// </summary>
        public override void Initialize()
        {
            // パラメータの初期化
            InitializeParameter();
        }

        /// <summary>
        /// 制御開始時のイベント
        /// </summary>
        public override void OnStart()
        {
            // ツイーンを再生する
            _tween.GotoAndPlay(0f);
        }

        /// <summary>
        /// 制御完了時のイベント
        /// </summary>
        /// <param name="isSeeking">シーク中かどうか</param>
        public override void OnComplete(bool isSeeking)
        {
            // When the timeline completes while seeking, the tween is set to its end so the final
            // wind values hold.
            if (isSeeking)
            {
                _tween.GotoAndStop(_tween.Duration);
            }
        }

        /// <summary>
        /// 指定時刻から再生を行います
        /// </summary>
        /// <param name="time">再生開始時刻</param>
        public override void GotoAndPlay(float time)
        {
            _tween.GotoAndPlay(time);
        }

        /// <summary>
        /// 指定時刻から停止を行います
        /// </summary>
        /// <param name="time">停止時刻</param>
        public override void GotoAndStop(float time)
        {
            _tween.GotoAndStop(time);
        }

        /// <summary>
        /// タイムラインの状態を先頭に戻します
        /// </summary>
        public override void Reset()
        {
            // Returns the tween to time 0, whose values are those captured in InitializeParameter.
            _tween.GotoAndStop(0f);
        }

        /// <summary>
        /// コマンドの実行にかかる秒数を取得します
        /// </summary>
        /// <returns>コマンドの秒数</returns>
        public override float GetDuration()
        {
            // The duration comes from the tween, so it includes the 0.001-second minimum applied
            // when the tween was built.
            return _tween.Duration;
        }
    }
}

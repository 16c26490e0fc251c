/*
 * Fades a layer between the from and to values, either directly or as a timeline target.
 * Preparation registers the command with the timeline when timelineId is set and registers any
 * rule image as a resource. For timeline commands Execute does nothing: the timeline calls
 * Initialize to build a tween and then drives it through OnStart, GotoAndPlay, GotoAndStop, Reset
 * and OnComplete. Otherwise Execute resolves the parameters, applies the fade with zero duration
 * while skipping, or plays it and optionally waits for it.
 */
using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []画面をフェードする
	/// </summary>
	/// <remarks>
	/// Mainレイヤーの場合はゲーム全体の画面、UIレイヤーの場合はメニュー画面など
	/// ゲーム本編以外での表示物の制御を行うためのレイヤー。
	/// </remarks>
	[AbstractCommand.Command("effect", "fade", "画面のフェード")]
	public class FadeCommand : AbstractTimelineTargetCommand {
		/// <summary>
		/// タイムライン制御用のID
		/// </summary>
		/// <remarks>
		/// タイムラインの制御をしたい場合に充てるID
		/// 
		/// タイムラインの制御をしたい場合はこのフェードコマンドの定義を書く前に
		/// TimelineStartコマンドの定義が必要になりますので注意して下さい。
		/// </remarks>
		[OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;

		/// <summary>
		/// フェードをかける対象レイヤー
		/// </summary>
		/// <remarks>
		/// Mainレイヤーの場合はゲーム全体の画面、UIレイヤーの場合はメニュー画面など
		/// ゲーム本編以外での表示物の制御を行うためのレイヤー。
		/// </remarks>
		[OptionalParameter("対象のレイヤー", "Main")]
		public EnumParameter<EffectManager.FadeTarget> layer;

		/// <summary>
		/// フェードさせる場合のベースカラー
		/// </summary>
		/// <remarks>
		/// 未指定の場合は黒色でフェードする
		/// 透明にフェードさせたい場合は#FFFFFF00のように製のAlpha値(FF)を調整する
		/// </remarks>
		[OptionalParameter("フェードする色(16進数カラーコード)", "#000000")]
		public ColorParameter color;

		/// <summary>
		/// トランジションに使用するルール画像
		/// </summary>
		[OptionalParameter("トランジションの定義画像(省略で通常のフェード)", "")]
		public StringParameter rule;

		/// <summary>
		/// トランジションを反転させるかどうか
		/// </summary>
		[OptionalParameter("トランジションを反転させるかどうか", "false")]
		public BoolParameter reverse;

		/// <summary>
		/// 画像に適用する強さ
		/// </summary>
		/// <remarks>
		///  数値が小さいと細かくなり、大きいと荒くなる
		///  省略した場合は4が適用される
		/// </remarks>
		[OptionalParameter("トランジションの強度", "4")]
		public FloatParameter strength;

		/// <summary>
		/// タイムライン開始時の値
		/// </summary>
		/// <remarks>
		/// 0.0〜1.0で指定します
		/// </remarks>
		[OptionalParameter("開始値(0.0〜1.0)", "0")]
		public FloatParameter from;

		/// <summary>
		/// タイムライン終了時の値
		/// </summary>
		/// <remarks>
		/// 0.0〜1.0で指定します
		/// </remarks>
		[OptionalParameter("終了値(0.0〜1.0)", "0")]
		public FloatParameter to;

		/// <summary>
		/// アニメーションの時間(秒)
		/// </summary>
		/// <remarks>
		/// 未指定の場合は1秒でフェードする
		/// </remarks>
		[OptionalParameter("フェードする時間(秒)", "1")]
		public FloatParameter time;

		/// <summary>
		/// アニメーションの終了を待機するかどうか
		/// </summary>
		/// <remarks>
		/// 未指定の場合はフェード終了を待機する
		/// </remarks>
		[OptionalParameter("フェードの終了を待機するかどうか", "true")]
		public BoolParameter wait;

		/// <summary>
		/// Resolved parameter values shared by the direct path and the timeline path. They are
		/// filled by InitializeParameter, which must run before any fade or tween uses them.
		/// </summary>
		private EffectManager.FadeTarget _target;
		private Color _color;
		private string _ruleId;
		private Texture _rule;
		private bool _reverse;
		private float _strength;
		private float _from;
		private float _to;
		private float _time;
		private bool _wait;
		/// <summary>
		/// Built only in Initialize; every timeline method below assumes Initialize has already
		/// run.
		/// </summary>
		private AbstractTween _fadeTween;

		public override void PreExecute() {
			if (timelineId.HasValue) {
				Engine.Timeline.Register(timelineId, this);
			}
			// Only the id is stored here. The texture itself is fetched from the resource manager
			// later, in InitializeParameter.
			if (rule.HasValue) {
				_ruleId = rule.GetValue();
				Engine.Resource.Register(_ruleId);
			}
		}

		public override void Execute() {

			if (timelineId.HasValue) {
				// タイムラインに登録されている場合は実行しない(タイムラインコマンド開始時に初期化、実行される
				return;
			}

			InitializeParameter();

			// Skipping still applies the fade, but passes a duration of 0 instead of animating or
			// waiting.
			if (Engine.IsSkip) {
				Engine.Effect.Fade(_target, _color, _rule, _reverse, _strength, _from, _to, 0.0f);
				return;
			}

			var fade = Engine.Effect.Fade(_target, _color, _rule, _reverse, _strength, _from, _to, _time);
			// If wait is false, the fade still plays, but no routine is set, so the next command
			// runs at once.
			if (_wait) {
				ExecutionRoutine = fade;
			}
		}

		void InitializeParameter() {
			_target = layer.GetValue(EffectManager.FadeTarget.Main);
			_color = color.GetValue(Color.black);

			// Without a rule id, _rule stays null, which gives a plain fade and forces strength to
			// 0 below.
			if (!string.IsNullOrEmpty(_ruleId)) {
				_rule = Engine.Resource.GetAsset<Texture>(_ruleId);
			}

			_reverse = reverse.GetValue(false);
			// Strength applies only when a rule texture exists. With no rule it is 0 even if
			// strength was given; with a rule but no strength it defaults to 4.
			_strength = _rule == null ? 0.0f : strength.GetValue(4.0f);
			_from = from.GetValue(0.0f);
			_to = to.GetValue(0.0f);
			_time = time.GetValue(1.0f);
			_wait = wait.GetValue(true);
		}

		public override void Initialize() {
			InitializeParameter();
			_fadeTween = Engine.Effect.GetFadeTween(_target, _color, _rule, _reverse, _strength, _from, _to, _time);
		}

		/// <summary>
		/// Each timeline start replays the tween from time 0.
		/// </summary>
		public override void OnStart() {
			_fadeTween.GotoAndPlay(0.0f);
		}

		public override void OnComplete(bool isSeeking) {
			// When the timeline seeks past this command, the tween jumps to its end and stops.
			// After normal play it is left where it finished.
			if (isSeeking) {
				_fadeTween.GotoAndStop(_fadeTween.Duration);
			}
		}

		public override void GotoAndPlay(float time) {
			_fadeTween.GotoAndPlay(time);
		}

		public override void GotoAndStop(float time) {
			_fadeTween.GotoAndStop(time);
		}

		/// <summary>
		/// Returns the tween to time 0 and stops it, so the layer shows the tween's starting state.
		/// </summary>
		public override void Reset() {
			_fadeTween.GotoAndStop(0.0f);
		}

		/// <summary>
		/// The timeline reads this length from the built tween, so Initialize must run first.
		/// </summary>
		public override float GetDuration() {
			return _fadeTween.Duration;
		}
	}
}

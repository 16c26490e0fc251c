/*
 * Fades a layer in, either directly or as a timeline target. Preparation registers the command
 * with the timeline when timelineId is set and registers any rule image as a resource. For
 * timeline commands Execute returns at once, because the timeline calls Initialize to build a
 * tween and then controls it through OnStart, seeking, Reset and OnComplete. Otherwise Execute
 * resolves the parameters and calls FadeIn: with zero duration while skipping, or over the set
 * time with an optional wait.
 */
using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []画面をフェードインする
	/// </summary>
	/// <remarks>
	/// Mainレイヤーの場合はゲーム全体の画面、UIレイヤーの場合はメニュー画面など
	/// ゲーム本編以外での表示物の制御を行うためのレイヤー。
	/// </remarks>
	[AbstractCommand.Command("effect", "fadein", "画面のフェードイン")]
	public class FadeInCommand : AbstractTimelineTargetCommand {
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
		/// フェードインをかける対象のレイヤー
		/// </summary>
		/// <remarks>
		/// Mainレイヤーの場合はゲーム全体の画面、UIレイヤーの場合はメニュー画面など
		/// ゲーム本編以外での表示物の制御を行うためのレイヤー。
		/// </remarks>
		[OptionalParameter("対象のレイヤー", "Main")]
		public EnumParameter<EffectManager.FadeTarget> layer;

		/// <summary>
		/// フェードインさせる場合のベースカラー
		/// </summary>
		/// <remarks>
		/// 未指定の場合は黒色でフェードインする
		/// 透明にフェードさせたい場合は#FFFFFF00のように製のAlpha値(FF)を調整する
		/// </remarks>
		[OptionalParameter("フェードインする色(16進数カラーコード)", "#000000")]
		public ColorParameter color;

		/// <summary>
		/// トランジションに使用するルール画像
		/// </summary>
		[OptionalParameter("トランジションの定義画像(省略で通常のフェードイン)", "")]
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
		/// アニメーションの時間(秒)
		/// </summary>
		/// <remarks>
		/// 未指定の場合は1秒でフェードする
		/// </remarks>
		[OptionalParameter("フェードインする時間(秒)", "1")]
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
		/// Parameter values resolved by InitializeParameter and shared by direct execution and
		/// tween building.
		/// </summary>
		private EffectManager.FadeTarget _target;
		private Color _color;
		private string _ruleId;
		private Texture _rule;
		private bool _reverse;
		private float _strength;
		private float _time;
		private bool _wait;
		/// <summary>
		/// Created only in Initialize; the timeline methods below all depend on it.
		/// </summary>
		private AbstractTween _fadeTween;

		public override void PreExecute() {
			if (timelineId.HasValue) {
				Engine.Timeline.Register(timelineId, this);
			}
			// Only the id is stored now; the texture is looked up in InitializeParameter.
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

			// Skipping calls FadeIn with a duration of 0 and sets no routine.
			if (Engine.IsSkip) {
				Engine.Effect.FadeIn(_target, _color, _rule, _reverse, _strength, 0.0f);
				return;
			}

			var fade = Engine.Effect.FadeIn(_target, _color, _rule, _reverse, _strength, _time);
			// Without wait, the fade keeps running while the following commands execute.
			if (_wait) {
				ExecutionRoutine = fade;
			}
		}

		void InitializeParameter() {
			_target = layer.GetValue(EffectManager.FadeTarget.Main);
			_color = color.GetValue(Color.black);

			// With no rule id, _rule stays null, giving a plain fade and a strength of 0.
			if (!string.IsNullOrEmpty(_ruleId)) {
				_rule = Engine.Resource.GetAsset<Texture>(_ruleId);
			}

			_reverse = reverse.GetValue(false);
			// For example, strength 8 with no rule still yields 0, and a rule with no strength
			// yields 4.
			_strength = _rule == null ? 0.0f : strength.GetValue(4.0f);
			_time = time.GetValue(1.0f);
			_wait = wait.GetValue(true);
		}

		public override void Initialize() {
			InitializeParameter();
			// The tween runs the fade value from 1 down to 0, the fixed fade-in range. Direct
			// execution instead calls FadeIn, which takes no from or to values.
			_fadeTween = Engine.Effect.GetFadeTween(_target, _color, _rule, _reverse, _strength, 1, 0, _time);
		}

		public override void OnStart() {
			_fadeTween.GotoAndPlay(0.0f);
		}

		/// <summary>
		/// Only a seek forces the tween to its end; normal completion leaves it as it finished.
		/// </summary>
		public override void OnComplete(bool isSeeking) {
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
		/// Stops the tween at time 0.
		/// </summary>
		public override void Reset() {
			_fadeTween.GotoAndStop(0.0f);
		}

		public override float GetDuration() {
			return _fadeTween.Duration;
		}
	}
}

/*
 * Stops one BGM, or every BGM when id is empty or omitted, either at once or by fading it out over
 * fadeTime seconds. InitializeParameter derives _isAll from the id, and Execute and the timeline's
 * OnStart both branch on _isAll and on whether _fadeTime is positive. In Execute, skip mode forces
 * an immediate stop, and wait makes the command hold until the fade-out instruction completes.
 */
using UnityEngine;
using System.Collections;

namespace ScriptEngine.Story
{
	/** BGMの停止 */
	[AbstractCommand.Command("sound", "bgmstop", "BGMの停止")]
	public class BGMStopCommand : AbstractTimelineTargetCommand
	{
		/** タイムライン制御用のID */
		[AbstractCommand.OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		/** 対象のID(省略した場合は全てのBGM) */
		[AbstractCommand.OptionalParameter("対象のID(省略した場合は全てのBGM)")]
		public StringParameter id;
		/** 指定の時間(秒)フェードアウトしながら停止する */
		[AbstractCommand.OptionalParameter("指定の時間(秒)フェードアウトしながら停止する", "0")]
		public FloatParameter fadeTime;
		/** フェードの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("フェードの終了を待機するかどうか", "false")]
		public BoolParameter wait;

		private string _id;
		private float _fadeTime;
		private bool _wait;
		/// <summary>
		/// True when id is null or empty, which selects the All variants of stop and fade-out.
		/// </summary>
		private bool _isAll;


		// =================================================================
		// ScriptEngine.ICommand の実装

		public override void PreExecute()
		{
			// タイムライン制御でも使用するのでPreExecuteで行う
			if(timelineId.HasValue) Engine.Timeline.Register(timelineId, this);
		}

		public override void Execute()
		{
			// タイムライン制御を行うので、無効にする
			if(timelineId.HasValue) return;

			InitializeParameter();

			// スキップ時、またはフェードアウトの秒数が指定されていない場合は即時停止
			if(Engine.IsSkip || _fadeTime <= 0.0f) {
				if(_isAll) {
					Engine.Sound.StopBGMAll();
				}
				else {
					Engine.Sound.StopBGM(_id);
				}
				return;
			}

			YieldInstruction routine = null;
			if(_isAll) {
				routine = Engine.Sound.FadeOutBGMAll(_fadeTime);
			}
			else {
				routine = Engine.Sound.FadeOutBGM(_id, _fadeTime);
			}

			// Waiting applies only to the fade-out path.
			if(_wait) {
				ExecutionRoutine = WaitForFade(routine);
			}
		}

		// フェード終了まで待機
		IEnumerator WaitForFade(YieldInstruction fadeRoutine)
		{
			yield return fadeRoutine;
		}


		// =================================================================
		// AbstractTimelineTargetCommand の実装

		// パラメータを初期化
		private void InitializeParameter()
		{
			_id = id.GetValue();
			_fadeTime = fadeTime.GetValue(0);
			_wait = wait.GetValue(false);
			_isAll = string.IsNullOrEmpty(_id);
		}

		// 初期化時
		public override void Initialize()
		{
			InitializeParameter();
		}

		// 実行開始時
		public override void OnStart()
		{
			// Unlike Execute, this path checks neither skip mode nor wait.
			if(_fadeTime > 0) {
				if(_isAll) {
					Engine.Sound.FadeOutBGMAll(_fadeTime);
				}
				else {
					Engine.Sound.FadeOutBGM(_id, _fadeTime);
				}
			}
			else {
				if(_isAll) {
					Engine.Sound.StopBGMAll();
				}
				else {
					Engine.Sound.StopBGM(_id);
				}
			}
		}
	}
}

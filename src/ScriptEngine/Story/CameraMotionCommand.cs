/*
 * Plays a list of camera motions in sequence, either straight from Execute or as a timeline target
 * when timelineId is given. PreExecute registers each motion id, and InitializeParameter turns
 * them into MotionDefine objects, skipping any that fail to load. In skip mode Execute starts the
 * motions at their total duration, landing on the final pose without waiting; otherwise it starts
 * at time 0 after the delay. The timeline callbacks replay the same list through Engine.Camera
 * from a chosen time and pause, resume or stop the camera motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine.Story
{
	/** カメラモーション再生 */
	[AbstractCommand.Command("3d", "cameramotion", "カメラモーション再生")]
	public class CameraMotionCommand : AbstractTimelineTargetCommand
	{
		/** タイムライン制御用のID */
		[AbstractCommand.OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		/** 再生するモーション名(複数指定で連続再生) */
		[AbstractCommand.RequiredParameter("再生するモーション名(複数指定で連続再生)")]
		public StringListParameter motions;
		/** モーションの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("モーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;
		/** 再生前の遅延時間 */
		[AbstractCommand.OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;

		/// <summary>
		/// Motion ids from motions, filled in PreExecute and read by InitializeParameter.
		/// </summary>
		private List<string> _motionIds;

		private List<MotionDefine> _motionDefines;
		private bool _wait;
		private float _delay;
		/// <summary>
		/// -1 means the total has not been summed yet; see GetDuration.
		/// </summary>
		private float _duration = -1.0f;


		// =================================================================
		// ScriptEngine.ICommand の実装

		public override void PreExecute()
		{
			// タイムライン制御でも使用するのでPreExecuteで行う
			if(timelineId.HasValue) Engine.Timeline.Register(timelineId, this);

			_motionIds = motions.GetValue();
			_motionIds.ForEach(x => Engine.Resource.Register(x));
		}

		public override void Execute()
		{
			// タイムライン制御を行うので、無効にする
			if(timelineId.HasValue) return;

			InitializeParameter();
			if(_motionDefines.Count == 0) return;

			// スキップ時は現在の環境を破棄して再生し、経過時間をスキップ
			if(Engine.IsSkip) {
				// Starting at GetDuration() puts the camera at the end of the sequence; no delay
				// is passed on this path.
				Engine.Camera.PlayMotions(_motionDefines, GetDuration());
				return;
			}

			// Example: delay 0.5 with wait true makes the command hold until the motions, started
			// after 0.5 seconds, have finished.
			var routine = Engine.Camera.PlayMotions(_motionDefines, 0, _delay);
			if(_wait) {
				ExecutionRoutine = WaitForMotion(routine);
			}
		}

		IEnumerator WaitForMotion(YieldInstruction routine)
		{
			yield return routine;
		}


		// =================================================================
		// AbstractTimelineTargetCommand の実装

		// パラメータを初期化
		private void InitializeParameter()
		{
			_motionDefines = new List<MotionDefine>();
			_motionIds.ForEach(motionId => {
				var define = Engine.Resource.GetAsset<MotionDefine>(motionId);
				if(define != null) _motionDefines.Add(define);
			});
			_wait = wait.GetValue(false);
			_delay = delay.GetValue(0);
		}

		// 初期化時
		public override void Initialize()
		{
			InitializeParameter();
			// Marks the command invalid when none of the motions loaded.
			if(_motionDefines.Count == 0) {
				IsInvalid = true;
				return;
			}
		}

		// 実行開始時
		public override void OnStart()
		{
			Engine.Camera.PlayMotions(_motionDefines, 0, 0);
		}

		// 完了時
		public override void OnComplete(bool isSeeking)
		{
			if(isSeeking) {
				// Only a completion reached by seeking jumps to the end pose.
				Engine.Camera.PlayMotions(_motionDefines, GetDuration(), 0);
			}
		}

		// 時刻指定で再生時
		public override void GotoAndPlay(float time)
		{
			Engine.Camera.PlayMotions(_motionDefines, time, 0);
			Engine.Camera.ResumeMotion();
		}

		// 時刻指定で停止時
		public override void GotoAndStop(float time)
		{
			// Seeks the motions to time and then pauses, so the camera holds the pose at that
			// time.
			Engine.Camera.PlayMotions(_motionDefines, time, 0);
			Engine.Camera.PauseMotion();
		}

		// 終了時or時刻逆戻し時
		public override void Reset()
		{
			Engine.Camera.StopMotion();
		}

		// 経過時間を取得
		public override float GetDuration()
		{
			// Example: motions of length 2 and 3 give 5, summed once and then reused.
			// InitializeParameter must have filled _motionDefines before this runs.
			if(_duration == -1.0f) {
				_duration = 0.0f;
				_motionDefines.ForEach(x => _duration += x.length);
			}
			return _duration;
		}
	}
}

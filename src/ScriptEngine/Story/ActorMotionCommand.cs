/*
 * Plays one or more motions in sequence on the actor named by id, either straight from Execute or
 * under timeline control when timelineId is given. PreExecute registers every listed motion asset,
 * and InitializeParameter later turns them into MotionDefine objects, dropping any that fail to
 * load, and copies the other parameters into private fields. With a timelineId, Execute does
 * nothing and the timeline callbacks replay the same motion list through Engine.Actor from a
 * chosen start time. GetDuration sums the motion lengths once and caches the total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ScriptEngine.Story
{
	/** モーション再生 */
	[AbstractCommand.Command("actor", "actormotion", "モーション再生")]
	public class ActorMotionCommand : AbstractTimelineTargetCommand
	{
		/** タイムライン制御用のID */
		[AbstractCommand.OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;
		/** 再生するモーション名(複数指定で連続再生) */
		[AbstractCommand.RequiredParameter("再生するモーション名(複数指定で連続再生)")]
		public AssetFileListParameter motions;
		/** 再生後に加算されるモーション */
		[AbstractCommand.OptionalParameter("再生後に加算されるモーション", "TYPE_A")]
		public EnumParameter<CharacterModelDefine.BodyIdleType> idleType;
		/** 視線をカメラに向ける割合を指定(0.0〜1.0) */
		[AbstractCommand.OptionalParameter("視線をカメラに向ける割合を指定(0.0〜1.0)", "1")]
		public FloatParameter lookWeight;
		/** モーションの切り替えを補間する時間(秒) */
		[AbstractCommand.OptionalParameter("モーションの切り替えを補間する時間(秒)", "0")]
		public FloatParameter transition;
		/** モーションの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("モーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;
		/** 再生前の遅延時間 */
		[AbstractCommand.OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;

		/// <summary>
		/// Asset entries read from motions in PreExecute; InitializeParameter walks this list, so
		/// PreExecute must have run first.
		/// </summary>
		private List<AssetFile> _motionFiles;
		private string _actorId;
		private CharacterModelDefine.BodyIdleType _idleType;
		private float _lookWeight;
		private float _transition;
		private bool _wait;
		private float _delay;

		/// <summary>
		/// Loaded motions in play order, holding only entries that resolved to a MotionDefine, so
		/// it can be shorter than _motionFiles.
		/// </summary>
		private List<MotionDefine> _motionDefines;
		/// <summary>
		/// -1 marks the total as not yet computed; see GetDuration.
		/// </summary>
		private float _duration = -1.0f;


		// =================================================================
		// ScriptEngine.ICommand の実装

		public override void PreExecute()
		{
			// タイムライン制御でも使用するのでPreExecuteで行う
			if(timelineId.HasValue) Engine.Timeline.Register(timelineId, this);

			_motionFiles = motions.GetValue();
			// Each file is registered by asset name and bundle name, while InitializeParameter
			// later looks it up by asset name alone.
			_motionFiles.ForEach(x => Engine.Resource.Register(x.AssetName, x.AssetBundleName, false));
		}

		public override void Execute()
		{
			// タイムライン制御を行うので、無効にする
			if(timelineId.HasValue) return;

			InitializeParameter();
			// Returns silently when the actor is absent or no motion loaded; unlike Initialize,
			// this path does not set IsInvalid.
			if(!Engine.Actor.Exsists(_actorId)) return;
			if(_motionDefines.Count == 0) return;

			// Starts at time 0 with the configured delay; the returned instruction is what
			// WaitForMotion yields on.
			var routine =
				Engine.Actor.PlayMotions(_actorId, _motionDefines, _idleType, _lookWeight,
				_transition, 0, _delay);
			// In skip mode the motions still start, but the command never waits, even when wait is
			// true.
			if(!Engine.IsSkip && _wait) {
				ExecutionRoutine = WaitForMotion(routine);
			}
		}

		/// <summary>
		/// Wraps the yield instruction in an iterator so it can be assigned to ExecutionRoutine.
		/// </summary>
		IEnumerator WaitForMotion(YieldInstruction routine)
		{
			yield return routine;
		}


		// =================================================================
		// AbstractTimelineTargetCommand の実装

		// パラメータを初期化
		private void InitializeParameter()
		{
			_actorId = id.GetValue();
			// The fallbacks match the defaults declared in the parameter attributes: TYPE_A, 1, 0,
			// false and 0.
			_idleType = idleType.GetValue(CharacterModelDefine.BodyIdleType.TYPE_A);
			_lookWeight = lookWeight.GetValue(1);
			_transition = transition.GetValue(0);
			_wait = wait.GetValue(false);
			_delay = delay.GetValue(0);

			// A new list is built on every call, so running Execute or Initialize again never
			// doubles the motions.
			_motionDefines = new List<MotionDefine>();
			_motionFiles.ForEach(file => {
				var define = Engine.Resource.GetAsset<MotionDefine>(file.AssetName);
				if(define != null) _motionDefines.Add(define);
			});
		}

		// 初期化時
		public override void Initialize()
		{
			InitializeParameter();
			// Marks the command invalid when the actor is missing or none of the motions loaded.
			if(!Engine.Actor.Exsists(_actorId) || _motionDefines.Count == 0) {
				IsInvalid = true;
				return;
			}
		}

		// 実行開始時
		public override void OnStart()
		{
			// The timeline start plays from the beginning with no delay; the delay parameter is
			// used only on the Execute path.
			Engine.Actor.PlayMotions(_actorId, _motionDefines, _idleType, _lookWeight,
				_transition, 0, 0);
		}

		// 完了時
		public override void OnComplete(bool isSeeking)
		{
			// Only a completion reached by seeking jumps to the end pose, by playing with a start
			// time equal to the total duration; a normal completion leaves the running motion
			// alone.
			if(isSeeking) {
				Engine.Actor.PlayMotions(_actorId, _motionDefines, _idleType, _lookWeight,
					_transition, GetDuration(), 0);
			}
		}

		// 時刻指定で再生時
		public override void GotoAndPlay(float time)
		{
			// Seeks the motions to time and then resumes them; GotoAndStop does the same but
			// pauses, which leaves a still pose at that time.
			Engine.Actor.PlayMotions(_actorId, _motionDefines, _idleType, _lookWeight,
				_transition, time, 0);
			Engine.Actor.ResumeMotion(_actorId);
		}

		// 時刻指定で停止時
		public override void GotoAndStop(float time)
		{
			Engine.Actor.PlayMotions(_actorId, _motionDefines, _idleType, _lookWeight,
				_transition, time, 0);
			Engine.Actor.PauseMotion(_actorId);
		}

		// 終了時or時刻逆戻し時
		public override void Reset()
		{
			Engine.Actor.StopMotion(_actorId);
		}

		// 経過時間を取得
		public override float GetDuration()
		{
			// Example: motions of length 1.5 and 2.0 give 3.5 on the first call, and later calls
			// return the cached 3.5. _motionDefines must already be filled by InitializeParameter.
			if(_duration == -1.0f) {
				_duration = 0.0f;
				_motionDefines.ForEach(x => _duration += x.length);
			}
			return _duration;
		}
	}
}

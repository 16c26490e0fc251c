/*
 * Plays one or more motions in sequence on a loaded stage, either directly or as a timeline
 * target. PreExecute registers each motion asset and, when timelineId is set, registers the
 * command with the timeline. InitializeParameter then looks up the motion names as MotionDefine
 * assets and drops any that were not found. A direct run can wait for the sequence to end. On the
 * timeline, playback is driven through OnStart, the seek methods and OnComplete, using positions
 * in seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// stagemotion.
	/// 3D背景モーション再生
	/// </summary>
	[CommandAttribute("3d", "stagemotion", "3D背景モーション再生")]
	public class StageMotionCommand : AbstractTimelineTargetCommand
	{
		[OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		[RequiredParameter("対象のID")]
		public StringParameter id;
		[RequiredParameter("再生するモーション名(複数指定で連続再生)")]
		public StringListParameter motions;
		[OptionalParameter("モーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;
		[OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;

		string _stageId;
		List<string> _motionIds;
		List<MotionDefine> _motionDefines;
		bool _wait;
		float _delay;
		/// <summary>
		/// -1 means the motion lengths have not been summed yet.
		/// </summary>
		float _duration = -1f;

		public StageMotionCommand ()
		{
		}

		public override void PreExecute ()
		{
			if (timelineId.HasValue) {
				Engine.Timeline.Register (timelineId, this);
			}
			_motionIds = motions.GetValue ();
			_motionIds.ForEach (x => Engine.Resource.Register (x, null, false));
		}

		public override void Execute ()
		{
			if (timelineId.HasValue) {
				return;
			}
			InitializeParameter ();
			// An unknown stage, or no motion that could be loaded, ends the command without
			// playing anything.
			if (!Engine.Stage.Exsists (_stageId)) {
				return;
			}
			if (_motionDefines.Count == 0) {
				return;
			}
			if (Engine.IsSkip) {
				// While skipping, the motions start at the total duration, so playback begins at
				// the end of the sequence.
				Engine.Stage.PlayMotions (_stageId, _motionDefines, GetDuration ());
				return;
			}
			// A normal run starts from time 0, after the delay.
			YieldInstruction motionRoutine = Engine.Stage.PlayMotions (_stageId, _motionDefines, 0f, _delay);
			if (_wait) {
				ExecutionRoutine = WaitForMotion (motionRoutine);
			}
		}

		IEnumerator WaitForMotion (YieldInstruction routine)
		{
			yield return routine;
		}

		void InitializeParameter ()
		{
			_stageId = id.GetValue ();
			_motionDefines = new List<MotionDefine> ();
			_motionIds.ForEach (motionId => {
				MotionDefine define = Engine.Resource.GetAsset<MotionDefine> (motionId);
				if (define != null) {
					_motionDefines.Add (define);
				}
			});
			_wait = wait.GetValue (false);
			_delay = delay.GetValue (0f);
		}

		public override void Initialize ()
		{
			InitializeParameter ();
			if (!Engine.Stage.Exsists (_stageId) || _motionDefines.Count == 0) {
				// The timeline treats the command as invalid when the stage is missing or no
				// motion was loaded.
				IsInvalid = true;
			}
		}

		public override void OnStart ()
		{
			Engine.Stage.PlayMotions (_stageId, _motionDefines);
		}

		public override void OnComplete (bool isSeeking)
		{
			if (isSeeking) {
				// If completion comes from a seek, the motions are set to the end of the sequence;
				// otherwise nothing changes.
				Engine.Stage.PlayMotions (_stageId, _motionDefines, GetDuration ());
			}
		}

		public override void GotoAndPlay (float time)
		{
			Engine.Stage.PlayMotions (_stageId, _motionDefines, time);
			Engine.Stage.ResumeMotion (_stageId);
		}

		public override void GotoAndStop (float time)
		{
			Engine.Stage.PlayMotions (_stageId, _motionDefines, time);
			Engine.Stage.PauseMotion (_stageId);
		}

		public override void Reset ()
		{
			Engine.Stage.StopMotion (_stageId);
		}

		public override float GetDuration ()
		{
			if (_duration == -1f) {
				_duration = 0f;
				// Sums the lengths once and caches the result; for example, motions of 1.5 s and
				// 2.0 s give 3.5 s.
				_motionDefines.ForEach (x => _duration += x.length);
			}
			return _duration;
		}
	}

}

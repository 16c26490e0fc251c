/*
 * Plays a sound effect, either directly or as a timeline target. PreExecute registers the clip
 * and, when timelineId is set, also registers the command with the timeline. In that case Execute
 * returns at once and the timeline calls Initialize, OnStart, the seek methods and OnComplete. The
 * effect is tracked under id, which defaults to the src name, and every seek, pause and stop call
 * uses that id.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// seplay.
	/// SEの再生
	/// </summary>
	[CommandAttribute("sound", "seplay", "SEの再生")]
	public class SEPlayCommand : AbstractTimelineTargetCommand
	{
		[OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		[RequiredParameter("再生するSE")]
		public StringParameter src;
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;
		[OptionalParameter("再生時の音量(0.0〜1.0)", "1")]
		public FloatParameter volume;
		[OptionalParameter("ループ再生するかどうか", "false")]
		public BoolParameter loop;
		[OptionalParameter("再生前の遅延時間", "0")]
		public FloatParameter delay;

		string _seId;
		AudioClip _clip;
		string _id;
		float _volume;
		bool _loop;
		float _delay;
		float _duration = -1f;

		public SEPlayCommand ()
		{
		}

		public override void PreExecute ()
		{
			if (timelineId.HasValue) {
				Engine.Timeline.Register (timelineId, this);
			}
			_seId = src.GetValue ();
			Engine.Resource.Register (_seId, null, false);
		}

		public override void Execute ()
		{
			if (timelineId.HasValue) {
				return;
			}
			InitializeParameter ();
			if (_clip == null) {
				return;
			}
			// While skipping, one-shot effects are dropped, but looping effects still start so
			// they keep playing after the skip.
			if (Engine.IsSkip && !_loop) {
				return;
			}
			Engine.Sound.PlaySE (_id, _clip, _loop, _volume, _delay);
		}

		void InitializeParameter ()
		{
			_clip = Engine.Resource.GetAsset<AudioClip> (_seId);
			_id = id.GetValue (_seId);
			_volume = volume.GetValue (1f);
			_loop = loop.GetValue (false);
			_delay = delay.GetValue (0f);
		}

		public override void Initialize ()
		{
			InitializeParameter ();
			if (_clip == null) {
				// A missing clip marks the command invalid for the timeline.
				IsInvalid = true;
			}
		}

		public override void OnStart ()
		{
			// On the timeline the effect always plays once with no delay; the loop and delay
			// parameters are not used here.
			Engine.Sound.PlaySE (_id, _clip, false, _volume, 0f);
		}

		public override void OnComplete (bool isSeeking)
		{
			Engine.Sound.StopSE (_id);
		}

		public override void GotoAndPlay (float time)
		{
			Engine.Sound.SeekSE (_id, time);
			Engine.Sound.ResumeSE (_id);
		}

		public override void GotoAndStop (float time)
		{
			Engine.Sound.PauseSE (_id);
		}

		public override void Reset ()
		{
			OnComplete (false);
		}

		public override float GetDuration ()
		{
			// The duration is the clip length, cached on the first call.
			if (_duration == -1f) {
				_duration = _clip.length;
			}
			return _duration;
		}
	}
}

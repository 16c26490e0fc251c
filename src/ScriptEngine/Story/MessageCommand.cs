/*
 * Shows one line of dialogue with an optional name, label colour, voice and lip sync, either as a
 * normal script step or as a timeline target. In a normal step, Execute reads the parameters and
 * logs the line. Unless the engine is skipping, it then runs StartMessage, which types the text,
 * waits, and stops the voice and lip sync. With timelineId set, PreExecute registers the command
 * with the timeline and Execute does nothing; the timeline then calls Initialize, OnStart, the
 * seek methods and OnComplete. InitializeParameter fills the cached fields that both paths share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// message.
	/// メッセージの表示
	/// </summary>
	[CommandAttribute("message", "message", "メッセージの表示")]
	public class MessageCommand : AbstractTimelineTargetCommand, ITouchCommand
	{
		[OptionalParameter("タイムライン制御用のID")]
		public StringParameter timelineId;
		[OptionalParameter("表示する名前")]
		public StringParameter name;
		[OptionalParameter("ラベルの色(16進数カラーコード)", "#15B0ED")]
		public ColorParameter color;
		[OptionalParameter("表示するテキスト")]
		public StringParameter text;
		[OptionalParameter("リップシンクさせる対象のID")]
		public StringListParameter actor;
		[OptionalParameter("再生する音声")]
		public StringParameter voice;
		[OptionalParameter("音声再生時の音量(0.0〜1.0)", "1")]
		public FloatParameter volume;
		[OptionalParameter("メッセージの終了時にウィンドウを閉じるかどうか", "false")]
		public BoolParameter close;
		[OptionalParameter("メッセージウィンドウを表示するかどうか", "true")]
		public BoolParameter visible;

		string _name;
		Color _color;
		string _text;
		List<string> _actorIds;
		string _voiceId;
		AudioClip _clip;
		float _volume;
		bool _close;
		bool _visible;
		AudioPlayer _player;
		/// <summary>
		/// -1 means GetDuration has not computed the duration yet.
		/// </summary>
		float _duration = -1f;
		UIElement _logItem;

		public MessageCommand ()
		{
		}

		public override void PreExecute ()
		{
			if (timelineId.HasValue) {
				Engine.Timeline.Register (timelineId, this);
			}
			if (voice.HasValue) {
				// The voice is registered only when its text contains exactly one '-'. The part
				// before it is passed as the bundle name; for example, "ch01-001" registers with
				// "ch01".
				string[] data = voice.GetValue ().Split (new char[]{ '-' });
				if (data.Length == 2) {
					Engine.Resource.Register (voice, data [0], false);
				}
			}
		}

		public override void Execute ()
		{
			// Timeline-controlled messages are played by the timeline callbacks instead.
			if (timelineId.HasValue) {
				return;
			}
			InitializeParameter ();
			// The line is logged before the skip check, so skipped messages still appear in the
			// log.
			Engine.Message.AddLog (_name, _color, _text, _voiceId, _clip, _volume);
			if (Engine.IsSkip) {
				return;
			}
			ExecutionRoutine = StartMessage ();
		}

		IEnumerator StartMessage ()
		{
			// The header is turned on only while the log window is not active.
			if (!Engine.UI.LogWindow.IsActive) {
				Engine.UI.Header.SetActive (true);
			}
			if (_clip == null) {
				// Without a voice clip, lip sync lasts the text length times Interval; for
				// example, 20 characters at 0.05 gives 1 second.
				Engine.Actor.StartTalk (_actorIds, (float)_text.Length * Engine.Message.Interval);
			} else {
				AudioPlayer player = Engine.Sound.PlayVoice (_voiceId, _clip, _volume);
				Engine.Actor.StartTalk (_actorIds, player, false);
			}
			// A touch during typing completes the message at once unless auto mode is on. The
			// handler is removed as soon as typing ends.
			TouchButton.TouchEntry entry = Engine.UI.TouchScreen.TouchStartOnce (() => {
				if (!Engine.Message.IsAuto) {
					Engine.Message.CompleteMessage ();
				}
			});
			if (_visible) {
				Engine.UI.MessageWindow.Open ();
			}
			Engine.Message.SetMessage (_name, _color, _text);
			Engine.Message.PlayMessage ();
			yield return Engine.Message.WaitForTypewriting ();
			Engine.UI.TouchScreen.RemoveEvent (entry);
			Engine.UI.MessageWindow.ShowBreakIcon ();
			float waitTime = Engine.Message.WaitTime;
			if (_clip != null) {
				// With a voice, the wait grows by how much the clip outlasts the typing; for
				// example, WaitTime 1, a 3 s clip and MessageDuration 2 give 2 seconds.
				waitTime += _clip.length - Engine.Message.MessageDuration;
			}
			yield return Engine.Message.WaitForMessageEnd (waitTime);
			Engine.UI.MessageWindow.HideBreakIcon ();
			Engine.Message.StopMessage ();
			Engine.Actor.EndTalk (_actorIds);
			Engine.Sound.StopVoice (_voiceId);
			if (_close) {
				Engine.UI.MessageWindow.Close ();
			}
		}

		void InitializeParameter ()
		{
			_name = name.GetValue (string.Empty);
			_color = color.GetValue (UINameWindow.DefaultNameColor);
			// Literal backslash-n sequences in the script text become real line breaks.
			_text = text.GetValue (string.Empty).Replace ("\\n", "\n");
			_actorIds = actor.GetValue ();
			_voiceId = voice.GetValue ();
			// With no voice, no clip is looked up and _clip keeps its current value.
			if (!string.IsNullOrEmpty (_voiceId)) {
				_clip = Engine.Resource.GetAsset<AudioClip> (_voiceId);
			}
			_volume = volume.GetValue (1f);
			_close = close.GetValue (false);
			_visible = visible.GetValue (true);
		}

		public override void Initialize ()
		{
			InitializeParameter ();
		}

		public override void OnStart ()
		{
			// The log item is kept so that Reset can remove this entry later.
			_logItem = Engine.Message.AddLog (_name, _color, _text, _voiceId, _clip, _volume);
			if (_visible) {
				Engine.UI.MessageWindow.Open ();
			}
			Engine.Message.SetMessage (_name, _color, _text);
			Engine.Message.PlayMessage ();
			if (_clip == null) {
				Engine.Actor.StartTalk (_actorIds, (float)_text.Length * Engine.Message.Interval);
			} else {
				_player = Engine.Sound.PlayVoice (_voiceId, _clip, _volume);
				Engine.Actor.StartTalk (_actorIds, _player, true);
			}
		}

		public override void OnComplete (bool isSeeking)
		{
			Engine.Message.StopMessage ();
			Engine.UI.MessageWindow.Close ();
			Engine.Sound.StopVoice (_voiceId);
			Engine.Actor.EndTalk (_actorIds);
		}

		public override void GotoAndPlay (float time)
		{
			Engine.Message.PlayMessage ();
			Engine.Message.SeekMessage (time);
			if (_clip == null) {
				// After a seek, lip sync runs only for the remaining typing time: the full typing
				// time minus the seek position.
				Engine.Actor.StartTalk (_actorIds, (float)_text.Length * Engine.Message.Interval - time);
			} else {
				Engine.Sound.SeekVoice (_voiceId, time);
				Engine.Sound.ResumeVoice (_voiceId);
				Engine.Actor.StartTalk (_actorIds, _player, false);
			}
		}

		public override void GotoAndStop (float time)
		{
			Engine.Message.SeekMessage (time);
			Engine.Message.StopMessage ();
			Engine.Sound.PauseVoice (_voiceId);
			Engine.Actor.EndTalk (_actorIds);
		}

		public override void Reset ()
		{
			// Removes the log entry added in OnStart, then stops everything the same way as
			// completion.
			Engine.Message.RemoveLog (_logItem);
			OnComplete (false);
		}

		public override float GetDuration ()
		{
			// The duration is computed once and cached. With a voice it is the clip length;
			// otherwise it is typing time plus WaitTime, for example 20 × 0.05 + 1 = 2 seconds.
			if (_duration == -1f) {
				if (_clip != null) {
					_duration = _clip.length;
				} else {
					_duration = (float)_text.Length * Engine.Message.Interval + Engine.Message.WaitTime;
				}
			}
			return _duration;
		}
	}
}

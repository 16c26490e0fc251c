/*
 * Reveals one message at a time in typewriter style, then waits until the reader or auto mode
 * dismisses it. SetMessage builds a tween that writes a growing prefix of the text into the
 * message window. PlayMessage, SeekMessage, StopMessage, CompleteMessage and WaitForTypewriting
 * all act on that tween, and each does nothing until SetMessage has run. WaitForMessageEnd raises
 * a flag that a touch (manual mode) or a timed wait (auto mode) clears. Log entries go to the log
 * window, and voice entries replay their clip under one shared voice id.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	// メッセージ処理
	public class MessageManager : AbstractManager<StoryEngine>
	{
		// 一文字ずつ表示する間隔.
		[SerializeField]
		protected float interval = 0.05f;
		// メッセージ表示間隔.
		[SerializeField]
		protected float waitTime = 2.0f;

		// 一文字ずつ表示する間隔.
		public float Interval { get { return interval; } set { interval = value; } }
		// メッセージ表示間隔.
		public float WaitTime { get { return waitTime; } set { waitTime = value; } }
		// メッセージ表示時間.
		public float MessageDuration { get; private set; }

		// オートモードか.
		public bool IsAuto { get; private set; }

		// ボイスログ再生用のID.
		public static readonly string LogVoiceId = "__logVoice__";

		// 演出用.
		protected AbstractTween messageTween;
		/// <summary>
		/// True while a WaitForMessageEnd wait is pending; the touch and auto-wait callbacks and
		/// OnClear set it back to false.
		/// </summary>
		protected bool isWaitMessageEnd;

		// メッセージを設定.
		public void SetMessage(string name, Color color, string text)
		{
			// 名前をセット.
			Engine.UI.MessageWindow.SetName(name, color);

			// 文章送りのトゥイーンを作る.
			var duration = interval * text.Length;
			var length = text.Length;
			// Each tick writes the first ceil(t * length) characters. With interval 0.05 and a
			// 40-character text, the duration is 2 seconds and t = 0.5 shows 20 characters. Any t
			// above 0 shows at least one character, and t = 0 shows an empty string.
			messageTween = Engine.Tween.Tick(duration, (t) => {
				// t = [0,1]
				Engine.UI.MessageWindow.SetMessage(text.Substring(0, Mathf.CeilToInt(t * length)));
			});
			// Covers only the typing time; it does not include any wait after the text is
			// complete.
			MessageDuration = duration;
		}

		// メッセージを再生.
		public void PlayMessage()
		{
			if (messageTween == null)
				return;

			// トゥイーンを開始する.
			messageTween.Play();
		}

		// メッセージを設定した位置へ.
		public void SeekMessage(float position)
		{
			if (messageTween == null)
				return;

			// Keeps the tween's current state: a playing tween carries on from the new position,
			// while a stopped one jumps there and stays.
			if (messageTween.IsPlaying) {
				messageTween.GotoAndPlay(position);
			} else {
				messageTween.GotoAndStop(position);
			}
		}

		// メッセージを停止.
		public void StopMessage()
		{
			if (messageTween == null)
				return;

			// トゥイーンを止める.
			messageTween.Stop();
		}

		// メッセージを完了.
		public void CompleteMessage()
		{
			if (messageTween == null)
				return;

			// 最後の値にする.
			messageTween.GotoAndStop(messageTween.Duration);
		}

		// メッセージが一文字ずつ表示し終わるまで待つ.
		public CustomYieldInstruction WaitForTypewriting()
		{
			if (messageTween == null)
				return null;

			// Returns null when no message is set; a coroutine yielding null just resumes on the
			// next frame.
			return messageTween.WaitForCompletion();
		}

		// メッセージ表示終了を待つ.
		public CustomYieldInstruction WaitForMessageEnd(float waitTime)
		{
			// The waitTime parameter hides the field of the same name, so the auto delay comes
			// from the caller and not from WaitTime.
			isWaitMessageEnd = true;

			// オートモードの時は表示間隔後(WaitTime後)に表示を切る.
			if (IsAuto) {
				this.Engine.Tween.Wait(waitTime).OnComplete( () => {
					// Checks the mode again at completion, so if auto mode is turned off during
					// the wait, only a touch can end it.
					if (IsAuto)
						isWaitMessageEnd = false;
				} ).Play();
			}
			// タッチで表示を切る.
			var entry = Engine.UI.TouchScreen.TouchStart(() => {
				// Touches are ignored in auto mode. StartAutoMode depends on this check still
				// seeing manual mode when it dispatches its touch.
				if (!IsAuto)
					isWaitMessageEnd = false;
			}, false);

			// WaitWhile polls this every frame. The touch handler is removed on the first poll
			// after the flag drops, including when OnClear clears the flag.
			return new WaitWhile(() => {
				if (!isWaitMessageEnd)
					Engine.UI.TouchScreen.RemoveEvent(entry);
				return isWaitMessageEnd;
			});
		}

		// ログを追加.
		public UIElement AddLog(string name, Color color, string text, string voiceId, AudioClip clip, float volume)
		{
			// ボイスが無ければ、メッセージログを追加する.
			if (clip == null)
			{
				// 名前が空の場合はモノローグのログを追加する.
				if (string.IsNullOrEmpty(name))
					return Engine.UI.LogWindow.AddMonologueLog(text);

				return Engine.UI.LogWindow.AddMessageLog(name, color, text);
			}

			// ボイスログを再生する.
			return Engine.UI.LogWindow.AddMessageVoiceLog(name, color, text, () => {
				// Every log replay uses the same id, and PlayVoice stops that id first, so
				// replaying a log voice cuts off any earlier log voice.
				Engine.Sound.PlayVoice(LogVoiceId, clip, volume, null);
			});
		}

		// ログを削除する.
		public void RemoveLog(UIElement logItem)
		{
			Engine.UI.LogWindow.RemoveLog(logItem);
		}

		// オートモード開始.
		public void StartAutoMode()
		{
			// The touch is dispatched before the mode changes, so the pending manual wait ends
			// right away. Switching the order would make the touch handler ignore it.
			if (isWaitMessageEnd)
				Engine.UI.TouchScreen.DispatchEvent(TouchButton.TouchEventType.Start);
			ChangeAutoMode(true);
		}

		// オートモード終了.
		public void StopAutoMode()
		{
			ChangeAutoMode(false);
		}

		// オートモードの切り替え.
		protected void ChangeAutoMode(bool isAuto) {
			// オートモードのフラグを切り替える.
			IsAuto = isAuto;

			// メッセージと決定アイコンの表示を切り替える.
			Engine.UI.MessageWindow.SetVisibleBreakIcon(!isAuto);
			// Break icons are hidden in auto mode because no touch is needed to advance.
			Engine.UI.DirectionWindow.SetVisibleBreakIcon(!isAuto);
		}

		protected override void OnClear()
		{
			StopMessage();

			// Dropping the tween turns later Play, Seek, Stop, Complete and typewriting waits into
			// no-ops until the next SetMessage.
			messageTween = null;

			isWaitMessageEnd = false;
		}
	}
}

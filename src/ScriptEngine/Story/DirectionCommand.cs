/*
 * Converts literal backslash-n sequences in the text to real line breaks and adds the result to
 * the log. Unless skipping, it then runs a coroutine that opens the direction window, waits for
 * its line-by-line display to finish, shows the break icon, waits for the message wait and closes
 * the window. The converted text is kept in a field so the coroutine reads the same string that
 * was logged.
 */
using System.Collections;
using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []ト書きの表示
	/// </summary>
	/// <remarks>
	/// 1行ずつテキストを順番に表示する演出
	/// </remarks>
	[AbstractCommand.Command("message", "direction", "ト書きの表示")]
	public class DirectionCommand : AbstractCommand<StoryEngine>, ITouchCommand {
		/// <summary>
		/// 表示するテキスト
		/// </summary>
		/// <remarks>
		/// 改行したい部分に"\n"を挿入しておくと、その箇所でテキストを改行させることができる
		/// </remarks>
		[RequiredParameter("表示するテキスト")]
		public StringParameter text;

		/// <summary>
		/// 各行を表示するのにかかる時間(秒)
		/// </summary>
		/// <remarks>
		/// この秒数をかけて徐々に下の行まで表示する
		/// </remarks>
		[OptionalParameter("各行のアニメーションする時間(秒)", "0.3")]
		public FloatParameter duration;

		/// <summary>
		/// 各行の表示間隔(秒)
		/// </summary>
		/// <remarks>
		/// 行が変わるときにどのくらいの秒数待機するかを指定する
		/// </remarks>
		[OptionalParameter("各行の表示間隔(秒)", "0.5")]
		public FloatParameter interval;

		private string _directionText;

		public override void Execute() {
			// The script holds the two characters backslash and n, so "A\nB" becomes two lines
			// here before it is logged or shown.
			_directionText = text.GetValue().Replace("\\n", "\n");

			// ログに登録
			Engine.UI.LogWindow.AddDirectionLog(_directionText);

			// While skipping, the text is still logged, but the window never opens and no routine
			// is set.
			if (Engine.IsSkip) {
				return;
			}

			ExecutionRoutine = DirectionStart();
		}

		/// <summary>
		/// 演出の開始
		/// </summary>
		IEnumerator DirectionStart() {
			Engine.UI.DirectionWindow.Initialize(_directionText, duration.GetValue(0.3f), interval.GetValue(0.5f));
			Engine.UI.DirectionWindow.Open();

			yield return Engine.UI.DirectionWindow.WaitForComplete();

			// The break icon appears only after every line has been shown.
			Engine.UI.DirectionWindow.ShowBreakIcon();

			// The window stays open with the icon until the message wait ends, and only then is it
			// closed.
			yield return Engine.Message.WaitForMessageEnd(Engine.Message.WaitTime);

			Engine.UI.DirectionWindow.Close();
		}
	}
}

/*
 * Ends the scenario. When skipping, it ends at once. Otherwise it hides the header, closes the
 * message window, fades the UI layer to black over one second, and only then ends.
 */
using System.Collections;
using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	// []シナリオの読み込みを終了する
	[AbstractCommand.Command("control", "end", "シナリオの終了")]
	public class EndCommand : AbstractCommand<StoryEngine> {
		// シナリオを終了する
		public override void Execute() {
			if (Engine.IsSkip) {
				Engine.End();
				return;
			}

			// フェードアウトしてシナリオ終了
			ExecutionRoutine = FadeOutAndEnd();
		}

		// ヘッダーとメッセージウィンドウを閉じ、UIレイヤーをフェードアウトしてから終了する
		IEnumerator FadeOutAndEnd() {
			Engine.UI.Header.SetActive(false);
			Engine.UI.MessageWindow.Close();

			yield return Engine.Effect.FadeOut(EffectManager.FadeTarget.UI, Color.black, 1.0f);

			Engine.End();
		}
	}
}

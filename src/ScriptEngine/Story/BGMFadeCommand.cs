/*
 * Fades one BGM, or every BGM when id is omitted, to a target volume over time seconds. When the
 * engine is skipping, the same calls run with a duration of 0 so the volume changes at once and
 * the command never waits. Otherwise ExecutionRoutine can wait on the instruction returned by the
 * fade when wait is true.
 */
using UnityEngine;
using System.Collections;

namespace ScriptEngine.Story
{
	/** BGMのフェード */
	[AbstractCommand.Command("sound", "bgmfade", "BGMのフェード")]
	public class BGMFadeCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID(省略した場合は全てのBGM) */
		[AbstractCommand.OptionalParameter("対象のID(省略した場合は全てのBGM)")]
		public StringParameter id;
		/** フェード後の音量(0.0〜1.0) */
		[AbstractCommand.OptionalParameter("フェード後の音量(0.0〜1.0)", "0.5")]
		public FloatParameter volume;
		/** フェードする時間(秒) */
		[AbstractCommand.OptionalParameter("フェードする時間(秒)", "1")]
		public FloatParameter time;
		/** フェードの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("フェードの終了を待機するかどうか", "false")]
		public BoolParameter wait;

		public override void Execute()
		{
			// The volume is read before the skip check because both paths use it; it falls back to
			// 0.5.
			var vol = volume.GetValue(0.5f);

			// スキップ時は即時反映に変更
			if(Engine.IsSkip) {
				if(id.HasValue) {
					Engine.Sound.FadeBGM(id, vol, 0, null);
				}
				else {
					Engine.Sound.FadeBGMAll(vol, 0, null);
				}
				return;
			}

			var t = time.GetValue(1.0f);
			// Set by whichever fade call runs below, single or all.
			YieldInstruction routine = null;

			if(id.HasValue) {
				routine = Engine.Sound.FadeBGM(id, vol, t, null);
			}
			else {
				routine = Engine.Sound.FadeBGMAll(vol, t, null);
			}

			if(wait.GetValue(false)) {
				ExecutionRoutine = WaitForFade(routine);
			}
		}

		// フェードの終了を待機
		IEnumerator WaitForFade(YieldInstruction routine)
		{
			yield return routine;
		}
	}
}

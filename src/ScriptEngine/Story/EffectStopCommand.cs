using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []エフェクトの停止
	/// </summary>
	[AbstractCommand.Command("effect", "effectstop", "エフェクトの停止")]
	public class EffectStopCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 停止するエフェクトID
		/// </summary>
		/// <remarks>
		/// 登録しているIDを指定する。
		/// 未指定の場合は登録しているエフェクト全てが対象。
		/// </remarks>
		[OptionalParameter("対象のID(省略した場合は全てのエフェクト)")]
		public StringParameter id;

		/// <summary>
		/// エフェクトを即時に停止するかどうか
		/// </summary>
		/// <remarks>
		/// trueであればフェードアウトせず即時に非表示にする。
		/// falseであればフェードアウトしてから非表示にする。
		/// </remarks>
		[OptionalParameter("即時に停止するかどうか", "false")]
		public BoolParameter immediately;
		
		public override void Execute() {
			// If no ID is given, every registered effect is stopped.
			if (id.HasValue) {
				Engine.Effect.StopEffect(id, immediately);
			}
			else {
				Engine.Effect.StopEffectAll(immediately);
			}
		}
	}
}

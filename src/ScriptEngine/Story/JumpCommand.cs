/*
 * Moves execution to the index registered for the named label. The index comes from the label
 * table that label commands fill during preparation.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []指定のラベルに移動する
	/// </summary>
	[AbstractCommand.Command("control", "jump", "指定のラベルに飛ぶ")]
	public class JumpCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 移動先のラベル名
		/// </summary>
		[RequiredParameter("飛び先のラベル名")]
		public StringParameter target;

		public override void Execute() {
			Engine.Jump(Engine.Label.GetLabelIndex(target));
		}
	}
}

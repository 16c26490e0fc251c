/*
 * During preparation it closes the current condition block and adds its own index to it. When
 * executed, it resets that block's state.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []条件分岐(終了)
	/// </summary>
	[AbstractCommand.Command("control", "endif", "条件分岐(終了)")]
	public class EndIfCommand : AbstractCommand<StoryEngine> {
		ConditionData _conditionData;

		public override void PreExecute() {
			_conditionData = Engine.Condition.End();
			_conditionData.AddIndex(Engine.CurrentIndex);
		}

		public override void Execute() {
			_conditionData.Reset();
		}
	}

}

/*
 * Else-if branch. During preparation it records its index in the open condition block. At run time
 * it jumps to the block's last index if a branch already ran. Otherwise it evaluates exp and
 * either enters this branch or jumps to the block's next recorded index.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []条件分岐(再)
	/// </summary>
	[AbstractCommand.Command("control", "elseif", "条件分岐(再)")]
	public class ElseIfCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 評価する式
		/// </summary>
		[RequiredParameter("評価する式")]
		public BoolParameter exp;

		ConditionData _conditionData;

		public override void PreExecute() {
			_conditionData = Engine.Condition.Get();
			_conditionData.AddIndex(Engine.CurrentIndex);
		}

		public override void Execute() {
			if (_conditionData.IsExecuted) {
				Engine.Jump(_conditionData.GetLastIndex());
			}
			else {
				if (exp.GetValue()) {
					_conditionData.Execute();
				}
				else {
					Engine.Jump(_conditionData.GetNextIndex());
				}
			}
		}
	}
}

/*
 * Else branch of a condition block. During preparation it records its index in the current block.
 * At run time it jumps to the block's last recorded index if an earlier branch ran; otherwise it
 * marks the block executed and falls through.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []条件分岐。ifやelseは必ずペアで使用する
	/// </summary>
	[AbstractCommand.Command("control", "else", "条件分岐(その他)")]
	public class ElseCommand : AbstractCommand<StoryEngine> {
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
				_conditionData.Execute();
			}
		}
	}

}

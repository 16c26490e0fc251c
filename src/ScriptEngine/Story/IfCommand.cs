/*
 * Opens a new condition block during preparation and records this command's index in it. At run
 * time, a true exp marks the block executed and continues into the branch. A false exp jumps to
 * the block's next recorded index, which is set by a later elseif, else or endif.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []条件分岐を開始する
	/// </summary>
	[AbstractCommand.Command("control", "if", "条件分岐")]
	public class IfCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 条件式
		/// </summary>
		/// <remarks>
		/// 指定した式がtrueの場合に以降のコマンドが実行される
		/// </remarks>
		[RequiredParameter("評価する式")]
		public BoolParameter exp;

		ConditionData _conditionData;

		public override void PreExecute() {
			_conditionData = Engine.Condition.Begin();
			_conditionData.AddIndex(Engine.CurrentIndex);
		}

		public override void Execute() {
			if (exp.GetValue()) {
				_conditionData.Execute();
			}
			else {
				Engine.Jump(_conditionData.GetNextIndex());
			}
		}
	}
}

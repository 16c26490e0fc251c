/*
 * Registers the label name with this command's index during preparation, so jump commands can find
 * it. No execute step is added.
 */
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []ラベルの定義
	/// </summary>
	[AbstractCommand.Command("control", "label", "ラベルの定義")]
	public class LabelCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// ラベル名
		/// </summary>
		[RequiredParameter("ラベル名")]
		public StringParameter name;

		public override void PreExecute() {
			Engine.Label.Register(name, Engine.CurrentIndex);
		}
	}
}

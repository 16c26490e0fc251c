/*
 * Removes the stage prop registered under the given id, such as one added by the prop command.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// propremove.
	/// 3Dオブジェクトの削除
	/// </summary>
	[CommandAttribute("3d", "propremove", "3Dオブジェクトの削除")]
	public class PropRemoveCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 対象のID
		/// </summary>
		[RequiredParameter("対象のID")]
		public StringParameter id;

		public PropRemoveCommand ()
		{
		}

		public override void Execute ()
		{
			Engine.Stage.RemoveProp (id);
		}
	}
}

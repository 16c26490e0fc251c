/*
 * Removes the actor with the given id through Engine.Actor when the command runs.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデル削除 */
	[AbstractCommand.Command("actor", "actorremove", "モデル削除")]
	public class ActorRemoveCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;

		public override void Execute()
		{
			Engine.Actor.RemoveActor(id);
		}
	}
}

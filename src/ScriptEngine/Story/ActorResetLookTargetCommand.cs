/*
 * Finds the actor by id and clears its look target through its controller; an unknown id makes the
 * command do nothing.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** 視線制御の解除 */
	[AbstractCommand.Command("actor", "actorresetlooktarget", "視線制御の解除")]
	public class ActorResetLookTargetCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;
			actor.Controller.ResetLookTarget();
		}
	}
}

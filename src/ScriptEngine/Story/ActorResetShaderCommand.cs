/*
 * Finds the actor by id and unregisters the override shader on its controller; if no actor has
 * that id, nothing happens.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデルに適用されているシェーダーを解除 */
	[AbstractCommand.Command("actor", "actorresetshader", "モデルに適用されているシェーダーを解除")]
	public class ActorResetShaderCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;
			actor.Controller.UnRegisterOverrideShader();
		}
	}
}

/*
 * Sets the shadow size of the actor with the given id through its controller, using 0.5 when size
 * is omitted; an unknown id does nothing.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデルの影の設定 */
	[AbstractCommand.Command("actor", "actorshadow", "モデルの影の設定")]
	public class ActorShadowCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;
		/** 影のサイズ */
		[AbstractCommand.OptionalParameter("影のサイズ", "0.5")]
		public FloatParameter size;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;
			actor.Controller
				.SetShadowSize(size.GetValue(0.5f));
		}
	}
}

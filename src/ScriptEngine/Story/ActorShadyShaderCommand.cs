/*
 * Registers CharacterShadyShader as the override shader on the actor with the given id and can
 * also register that shader's screen post effect.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデルに暗黒シェーダーを適用 */
	[AbstractCommand.Command("actor", "actorshadyshader", "モデルに暗黒シェーダーを適用")]
	public class ActorShadyShaderCommand : AbstractCommand<StoryEngine>
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;
		/** 画面効果を有効にするかどうか */
		[AbstractCommand.OptionalParameter("画面効果を有効にするかどうか", "true")]
		public BoolParameter effect;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;

			var shader = actor.Controller.RegisterOverrideShader<Character.CharacterShadyShader>();
			// effect falls back to true, so the post effect is registered unless the script turns
			// it off.
			if(effect.GetValue(true)) shader.RegisterPostEffect();
		}
	}
}

/*
 * Sets an actor's local position and local Euler angles immediately, with no animation. Each value
 * comes from the base class's GetToValue, which takes the controller's current vector and the
 * three axis parameters; the parameter declarations document an omitted axis as keeping its
 * current value.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデルの位置、回転設定 */
	[AbstractCommand.Command("actor", "actortransform", "モデルの位置、回転設定")]
	public class ActorTransformCommand : AbstractTransformCommand
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;
		/** x座標値 */
		[AbstractCommand.OptionalParameter("x座標値", "現在値")]
		public FloatParameter x;
		/** y座標値 */
		[AbstractCommand.OptionalParameter("y座標値", "現在値")]
		public FloatParameter y;
		/** z座標値 */
		[AbstractCommand.OptionalParameter("z座標値", "現在値")]
		public FloatParameter z;
		/** x軸の角度 */
		[AbstractCommand.OptionalParameter("x軸の角度", "現在値")]
		public FloatParameter rx;
		/** y軸の角度 */
		[AbstractCommand.OptionalParameter("y軸の角度", "現在値")]
		public FloatParameter ry;
		/** z軸の角度 */
		[AbstractCommand.OptionalParameter("z軸の角度", "現在値")]
		public FloatParameter rz;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;

			// Position is written before rotation, and each GetToValue call starts from the
			// controller's own current value for that property.
			actor.Controller.localPosition = GetToValue(
				actor.Controller.localPosition, x, y, z);

			actor.Controller.localEulerAngles = GetToValue(
				actor.Controller.localEulerAngles, rx, ry, rz);
		}
	}
}

/*
 * Animates an actor's local position and rotation toward target values over duration seconds, or
 * applies the targets at once when the engine is skipping. Targets come from GetToValue with the
 * current transform as the base. The position and rotation tweens run as one parallel group that
 * shares duration and easing. When wait is true, ExecutionRoutine waits for that group to
 * complete.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** モデルの移動、回転アニメーション */
	[AbstractCommand.Command("actor", "actortween", "モデルの移動、回転アニメーション")]
	public class ActorTweenCommand : AbstractTransformCommand
	{
		/** 対象のID */
		[AbstractCommand.RequiredParameter("対象のID")]
		public StringParameter id;
		/** アニメーション先のx座標値 */
		[AbstractCommand.OptionalParameter("アニメーション先のx座標値", "現在値")]
		public FloatParameter x;
		/** アニメーション先のy座標値 */
		[AbstractCommand.OptionalParameter("アニメーション先のy座標値", "現在値")]
		public FloatParameter y;
		/** アニメーション先のz座標値 */
		[AbstractCommand.OptionalParameter("アニメーション先のz座標値", "現在値")]
		public FloatParameter z;
		/** アニメーション先のx軸の角度 */
		[AbstractCommand.OptionalParameter("アニメーション先のx軸の角度", "現在値")]
		public FloatParameter rx;
		/** アニメーション先のy軸の角度 */
		[AbstractCommand.OptionalParameter("アニメーション先のy軸の角度", "現在値")]
		public FloatParameter ry;
		/** アニメーション先のz軸の角度 */
		[AbstractCommand.OptionalParameter("アニメーション先のz軸の角度", "現在値")]
		public FloatParameter rz;
		/** アニメーションする時間 */
		[AbstractCommand.OptionalParameter("アニメーションする時間", "1")]
		public FloatParameter duration;
		/** イージング関数名 */
		[AbstractCommand.OptionalParameter("イージング関数名", "None")]
		public StringParameter ease;
		/** アニメーションの終了を待機するかどうか */
		[AbstractCommand.OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;

		public override void Execute()
		{
			var actor = Engine.Actor.GetActor(id);
			if(actor == null) return;

			// スキップ時は即時反映
			if(Engine.IsSkip) {
				// The skip path writes through the controller properties and returns before any
				// tween exists, so wait has no effect while skipping.
				actor.Controller.localPosition = GetToValue(
					actor.Controller.localPosition, x, y, z);
				actor.Controller.localEulerAngles = GetToValue(
					actor.Controller.localEulerAngles, rx, ry, rz);
				return;
			}

			// トランスフォームを取得
			var ct = actor.Controller.transform;

			// アニメーション元の情報を取得
			var fromPosition = ct.localPosition;
			// The start values are captured now, and the tween callbacks then write straight to ct
			// on every update.
			var fromRotation = ct.localRotation;

			// アニメーション先の情報を取得
			var toPosition = GetToValue(ct.localPosition, x, y, z);
			// The target rotation is worked out as Euler angles and turned back into a quaternion,
			// so the rotation tween gets a quaternion to move toward.
			var toRotation = Quaternion.Euler(GetToValue(ct.localRotation.eulerAngles, rx, ry, rz));

			// アニメーションする時間を取得
			var t = this.duration.GetValue(1);

			// アニメーションをセットアップ
			var tween =
				Engine.Tween.Parallel()
					.AddTween(
						Engine.Tween.To(fromPosition, toPosition, t,
						vector => ct.localPosition = vector
					))
					.AddTween(
						Engine.Tween.To(fromRotation, toRotation, t,
						vector => ct.localRotation = vector
					))
					.Ease(ease.GetValue("None"))
					.Play();

			// Without wait, the tween keeps running after the command has finished executing.
			if(wait.GetValue(false)) {
				ExecutionRoutine = tween.WaitForCompletion();
			}
		}
	}
}

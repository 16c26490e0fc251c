using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []カメラの移動、回転アニメーションコマンド
	/// </summary>
	[AbstractCommand.Command("3d", "cameratween", "カメラの移動、回転アニメーション")]
	public class CameraTweenCommand : AbstractTransformCommand {
		/// <summary>
		/// アニメーション先のx座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のx座標値", "現在値")]
		public FloatParameter x;

		/// <summary>
		/// アニメーション先のy座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のy座標値", "現在値")]
		public FloatParameter y;

		/// <summary>
		/// アニメーション先のz座標値
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のz座標値", "現在値")]
		public FloatParameter z;

		/// <summary>
		/// アニメーション先のx軸の回転角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のx軸の角度", "現在値")]
		public FloatParameter rx;

		/// <summary>
		/// アニメーション先のy軸の回転角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のy軸の角度", "現在値")]
		public FloatParameter ry;

		/// <summary>
		/// アニメーション先のz軸の回転角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合はアニメーションしない
		/// </remarks>
		[OptionalParameter("アニメーション先のz軸の角度", "現在値")]
		public FloatParameter rz;

		/// <summary>
		/// アニメーションする時間(秒)
		/// </summary>
		[OptionalParameter("アニメーションする時間", "1")]
		public FloatParameter duration;

		/// <summary>
		/// イージング関数の名前
		/// </summary>
		/// <remarks>
		/// DOTween.Proの提供するイージング関数名を指定できる
		/// </remarks>
		[OptionalParameter("イージング関数名", "None")]
		public StringParameter ease;

		/// <summary>
		/// アニメーションの終了を待つかどうか
		/// </summary>
		/// <remarks>
		/// trueで指定した場合アニメーション終了後に次のコマンドを実行し、
		/// falseの場合アニメーション終了を待たずに次のコマンドに進む
		/// </remarks>
		[OptionalParameter("アニメーションの終了を待機するかどうか", "false")]
		public BoolParameter wait;

		/// <summary>
		/// When skipping, the camera jumps straight to the target position and rotation and no
		/// tween is created. Axes left unset in the script keep their current value through
		/// GetToValue.
		/// </summary>
		public override void Execute() {
			var camera = Engine.Camera.Controller;

			// スキップ中の場合は即座に値を設定して終了
			if (Engine.IsSkip) {
				camera.cameraLocalPosition = GetToValue(camera.cameraLocalPosition, x, y, z);
				camera.cameraLocalRotation = Quaternion.Euler(GetToValue(camera.cameraLocalRotation.eulerAngles, rx, ry, rz));
				return;
			}

			// The start values are captured before the tween is built, so the tween always begins
			// from wherever the camera is at this moment.
			var fromPosition = camera.cameraLocalPosition;
			var toPosition = GetToValue(fromPosition, x, y, z);

			var fromRotation = camera.cameraLocalRotation;
			// The target rotation is built from Euler angles and the tween runs between
			// quaternions, so for example ry=270 from 0 turns by the shorter 90 degrees the other
			// way.
			var toRotation = Quaternion.Euler(GetToValue(fromRotation.eulerAngles, rx, ry, rz));

			var time = duration.GetValue(1.0f);

			// Position and rotation run as one parallel group that shares the same duration and
			// ease, so both finish together.
			var parallel = Engine.Tween.Parallel()
			.AddTween(
				Engine.Tween.To(fromPosition, toPosition, time, p => {
					camera.cameraLocalPosition = p;
				})
			)
			.AddTween(
				Engine.Tween.To(fromRotation, toRotation, time, r => {
					camera.cameraLocalRotation = r;
				})
			)
			.Ease(ease.GetValue("None"))
			.Play();

			// アニメーション終了を待たずに次のコマンドに進む場合は、待機用のルーチンをセットしない
			if (wait.GetValue(false)) {
				// Setting ExecutionRoutine makes the engine wait for the tween. Leaving it unset
				// lets the script continue while the camera is still moving.
				ExecutionRoutine = parallel.WaitForCompletion();
			}
		}
	}
}

/*
 * Places the main camera directly. It stops any running camera animation clip, sets the field of
 * view if one is given, resets baseScale to 1, and applies position, rotation and a background
 * blur ratio. Position and rotation go through GetToValue with the current camera values as the
 * base, and rotation is merged as Euler angles and turned back into a quaternion.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** カメラの設定 */
	[AbstractCommand.Command("3d", "camerasetting", "カメラの設定")]
	public class CameraSettingCommand : AbstractTransformCommand
	{
		/** 画角 */
		[AbstractCommand.OptionalParameter("画角")]
		public FloatParameter fov;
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
		/** 背景をぼかす割合(0〜1) */
		[AbstractCommand.OptionalParameter("背景をぼかす割合(0〜1)", "0")]
		public FloatParameter fakeDof;

		public override void Execute()
		{
			var cameraController = Engine.Camera.Controller;

			// カメラ制御を停止
			cameraController.StopAnimationClip(false);

			// 画角を設定
			if(fov.HasValue) cameraController.SetFOV(fov);

			// スケールを既定値にリセット
			cameraController.baseScale = 1f;

			// 位置
			cameraController.cameraLocalPosition = GetToValue(
				cameraController.cameraLocalPosition, x, y, z);

			// 角度
			cameraController.cameraLocalRotation = Quaternion.Euler(GetToValue(
				cameraController.cameraLocalRotation.eulerAngles, rx, ry, rz));

			// fakeDof has no current-value fallback, so omitting it writes 0 to the post effect
			// every time.
			var pe = cameraController.GetMainCameraPostEffect();
			pe.fakeDof = fakeDof.GetValue(0);
		}
	}
}

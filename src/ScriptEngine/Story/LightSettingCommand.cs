using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {

	/// <summary>
	/// ライトの表示設定変更
	/// </summary>
	[AbstractCommand.Command("3d", "lightsetting", "ライトの設定")]
	public class LightSettingCommand : AbstractTransformCommand {
		/// <summary>
		/// 設定する光源を照らすx軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の角度を設定する
		/// </remarks>
		[OptionalParameter("x軸の角度", "現在値")]
		public FloatParameter rx;

		/// <summary>
		/// 設定する光源を照らすy軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の角度を設定する
		/// </remarks>
		[OptionalParameter("y軸の角度", "現在値")]
		public FloatParameter ry;

		/// <summary>
		/// 設定する光源を照らすz軸の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の角度を設定する
		/// </remarks>
		[OptionalParameter("z軸の角度", "現在値")]
		public FloatParameter rz;

		/// <summary>
		/// 設定するライトの色
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の色を設定する
		/// </remarks>
		[OptionalParameter("ライトの色(16進数カラーコード)", "現在値(初期値は#FFFFFF)")]
		public ColorParameter color;

		/// <summary>
		/// ライトの強さ(0.0〜8.0)
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の強さを設定する
		/// </remarks>
		[OptionalParameter("ライトの強度(0.0〜8.0)", "現在値")]
		public FloatParameter intensity;

		public override void Execute() {

			// Rotation changes only if at least one axis is given, and axes that are left out keep
			// their current angle.
			if (rx.HasValue || ry.HasValue || rz.HasValue) {
				Engine.Light.EulerAngles = GetToValue(Engine.Light.EulerAngles, rx, ry, rz);
			}

			if (color.HasValue) {
				// Color changes only when given, so the current color is kept otherwise.
				Engine.Light.Color = color.GetValue(Engine.Light.Color);
			}

			if (intensity.HasValue) {
				// Intensity changes only when given. The documented range is 0.0 to 8.0, but the
				// value is passed through unchecked.
				Engine.Light.Intensity = intensity.GetValue(Engine.Light.Intensity);
			}
		}
	}
}

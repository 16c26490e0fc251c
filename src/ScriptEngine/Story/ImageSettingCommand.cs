using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []画像の表示設定変更
	/// </summary>
	[AbstractCommand.Command("image", "imagesetting", "画像の設定")]
	public class ImageSettingCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 設定対象のID
		/// </summary>
		[RequiredParameter("対象のID")]
		public StringParameter id;

		/// <summary>
		/// 設定する画像のx座標
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の値を設定する
		/// </remarks>
		[OptionalParameter("x軸の表示位置", "現在値")]
		public FloatParameter x;

		/// <summary>
		/// 設定する画像のy座標
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の値を設定する
		/// </remarks>
		[OptionalParameter("y軸の表示位置", "現在値")]
		public FloatParameter y;

		/// <summary>
		/// 設定する画像のx軸拡大倍率
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の値を設定する
		/// </remarks>
		[OptionalParameter("x軸の拡大率", "現在値")]
		public FloatParameter sx;

		/// <summary>
		/// 設定する画像のy軸拡大倍率
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の値を設定する
		/// </remarks>
		[OptionalParameter("y軸の拡大率", "現在値")]
		public FloatParameter sy;

		/// <summary>
		/// 設定する画像の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は現状の値を設定する
		/// </remarks>
		[OptionalParameter("角度", "現在値")]
		public FloatParameter angle;

		public override void Execute() {

			var imageData = Engine.Image.GetImage(id);
			// If no image has this ID, the command does nothing.
			if (imageData == null) {
				return;
			}

			var image = imageData.Container;
			// The current values are read first so that any parameter left out keeps its existing
			// value.
			var pos = image.GetPosition();
			var scale = image.GetScale();

			image.SetPosition(x.GetValue(pos.x), y.GetValue(pos.y));
			image.SetScale(sx.GetValue(scale.x), sy.GetValue(scale.y));
			image.SetAngle(angle.GetValue(image.GetAngle()));
		}
	}

}

using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []画像の表示
	/// </summary>
	[AbstractCommand.Command("image", "image", "画像の表示")]
	public class ImageCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 読み込むリソースのパス
		/// </summary>
		[RequiredParameter("読み込む画像")]
		public StringParameter src;

		/// <summary>
		/// 画像を識別するためのID
		/// </summary>
		/// <remarks>
		/// 未指定の場合はsrcで指定した文字列が設定される
		/// </remarks>
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;

		/// <summary>
		/// 表示対象のレイヤー
		/// </summary>
		[OptionalParameter("表示対象のレイヤー", "Foreground")]
		public EnumParameter<ImageManager.TargetLayer> layer;

		/// <summary>
		/// x軸の表示位置
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("x軸の表示位置", "0")]
		public FloatParameter x;

		/// <summary>
		/// y軸の表示位置
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("y軸の表示位置", "0")]
		public FloatParameter y;

		/// <summary>
		/// x軸の拡大率
		/// </summary>
		/// <remarks>
		/// 未指定の場合は1に設定する
		/// </remarks>
		[OptionalParameter("x軸の拡大率", "1")]
		public FloatParameter sx;

		/// <summary>
		/// y軸の拡大率
		/// </summary>
		/// <remarks>
		/// 未指定の場合は1に設定する
		/// </remarks>
		[OptionalParameter("y軸の拡大率", "1")]
		public FloatParameter sy;

		/// <summary>
		/// 指定の角度
		/// </summary>
		/// <remarks>
		/// 未指定の場合は0に設定する
		/// </remarks>
		[OptionalParameter("角度", "0")]
		public FloatParameter angle;

		private string _imageId;

		/// <summary>
		/// The image path is registered ahead of time so it can be loaded before Execute runs. The
		/// path also serves as the default ID.
		/// </summary>
		public override void PreExecute() {
			_imageId = src.GetValue();
			Engine.Resource.Register(_imageId);
		}

		public override void Execute() {
			var tex = Engine.Resource.GetAsset<Texture2D>(_imageId);
			// If the texture is missing, nothing is added and no error is raised.
			if (tex == null) {
				return;
			}

			// Without an ID, the image is keyed by its src path, so ImageRemove and ImageSetting
			// must use that path. The default layer is Foreground.
			var data = Engine.Image.AddImage(id.GetValue(_imageId), tex, layer.GetValue(ImageManager.TargetLayer.Foreground));

			var image = data.Container;
			// Every transform value is set explicitly, so any setting the script leaves out falls
			// back to the defaults, 0, 1 and 0.
			image.SetPosition(x.GetValue(0.0f), y.GetValue(0.0f));
			image.SetScale(sx.GetValue(1.0f), sy.GetValue(1.0f));
			image.SetAngle(angle.GetValue(0.0f));
		}
	}

}

/*
 * Shows an image as the background and sets its position, scale and angle. PreExecute registers
 * the src id, and Execute fetches it as a Texture2D, passes it to Engine.Image and then adjusts
 * the background container. Omitted values reset to fixed defaults (position 0, scale 1, angle 0)
 * instead of keeping current ones.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** 背景画像の表示 */
	[AbstractCommand.Command("image", "bg", "背景画像の表示")]
	public class BackgroundCommand : AbstractCommand<StoryEngine>
	{
		/** 読み込む画像 */
		[AbstractCommand.RequiredParameter("読み込む画像")]
		public StringParameter src;
		/** x軸の表示位置 */
		[AbstractCommand.OptionalParameter("x軸の表示位置", "0")]
		public FloatParameter x;
		/** y軸の表示位置 */
		[AbstractCommand.OptionalParameter("y軸の表示位置", "0")]
		public FloatParameter y;
		/** x軸の拡大率 */
		[AbstractCommand.OptionalParameter("x軸の拡大率", "1")]
		public FloatParameter sx;
		/** y軸の拡大率 */
		[AbstractCommand.OptionalParameter("y軸の拡大率", "1")]
		public FloatParameter sy;
		/** 角度 */
		[AbstractCommand.OptionalParameter("角度", "0")]
		public FloatParameter angle;

		private string _imageId;


		// =================================================================
		// ScriptEngine.ICommand の実装

		public override void PreExecute()
		{
			_imageId = src.GetValue();
			Engine.Resource.Register(_imageId);
		}

		public override void Execute()
		{
			// 画像を取得
			var image = Engine.Resource.GetAsset<Texture2D>(_imageId);
			// If the texture cannot be fetched, the previous background and its transform stay as
			// they were.
			if(image == null) return;

			// 背景画像に適用
			Engine.Image.SetBackgroundImage(image);

			// 位置、拡大、回転を設定
			var container = Engine.Image.BackgroundImageContainer;
			container.SetPosition(x.GetValue(0), y.GetValue(0));
			container.SetScale(sx.GetValue(1.0f), sy.GetValue(1.0f));
			container.SetAngle(angle.GetValue(0));
		}
	}
}

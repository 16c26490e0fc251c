/*
 * Adjusts the position, scale, angle and blur of the background already shown, without changing
 * the image. Each omitted transform value falls back to the container's current value, so setting
 * only sx changes just the horizontal scale.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** 背景画像の設定 */
	[AbstractCommand.Command("image", "bgsetting", "背景画像の設定")]
	public class BackgroundSettingCommand : AbstractCommand<StoryEngine>
	{
		/** x軸の表示位置 */
		[AbstractCommand.OptionalParameter("x軸の表示位置", "現在値")]
		public FloatParameter x;
		/** y軸の表示位置 */
		[AbstractCommand.OptionalParameter("y軸の表示位置", "現在値")]
		public FloatParameter y;
		/** x軸の拡大率 */
		[AbstractCommand.OptionalParameter("x軸の拡大率", "現在値")]
		public FloatParameter sx;
		/** y軸の拡大率 */
		[AbstractCommand.OptionalParameter("y軸の拡大率", "現在値")]
		public FloatParameter sy;
		/** 角度 */
		[AbstractCommand.OptionalParameter("角度", "現在値")]
		public FloatParameter angle;
		/** ぼかし量(0でぼかし無し) */
		[AbstractCommand.OptionalParameter("ぼかし量(0でぼかし無し)", "0")]
		public FloatParameter blur;

		public override void Execute()
		{
			var container = Engine.Image.BackgroundImageContainer;
			// Does nothing, blur included, when no background texture is set.
			if(container.Image.GetTexture() == null) return;

			// 位置、拡大、回転を設定
			var pos = container.GetPosition();
			var scale = container.GetScale();
			container.SetPosition(
				x.GetValue(pos.x),
				y.GetValue(pos.y)
			);
			container.SetScale(
				sx.GetValue(scale.x),
				sy.GetValue(scale.y)
			);
			// Unlike the values above, blur has no current-value fallback: omitting it applies 0,
			// which its declaration describes as no blur.
			container.SetAngle(angle.GetValue(container.GetAngle()));

			// ぼかしを設定
			Engine.Image.ApplyBackgroundBlur(blur.GetValue(0));
		}
	}
}

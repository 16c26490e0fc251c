/*
 * Clears the background image through Engine.Image, passing false to ResetBackgroundImage.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/** 背景画像の削除 */
	[AbstractCommand.Command("image", "bgremove", "背景画像の削除")]
	public class BackgroundRemoveCommand : AbstractCommand<StoryEngine>
	{
		public override void Execute()
		{
			Engine.Image.ResetBackgroundImage(false);
		}
	}
}

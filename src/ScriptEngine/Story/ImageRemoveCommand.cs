/*
 * Removes the image registered under the given id, by calling the image manager.
 */
using UnityEngine;
using ScriptEngine;

namespace ScriptEngine.Story {
	/// <summary>
	/// []画像の削除
	/// </summary>
	[AbstractCommand.Command("image", "imageremove", "画像の削除")]
	public class ImageRemoveCommand : AbstractCommand<StoryEngine> {
		/// <summary>
		/// 削除対象のID
		/// </summary>
		[RequiredParameter("対象のID")]
		public StringParameter id;

		public override void Execute() {
			Engine.Image.RemoveImage(id);
		}
	}
}

/*
 * Exposes two inspector-assigned raw images through the read-only Image and Effect properties.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	public class UIBackgroundImageContainer : UIElement<StoryEngine>
	{
		[SerializeField]
		private UIRawImage _image;

		[SerializeField]
		private UIRawImage _effect;

		public UIRawImage Image
		{
			get
			{
				return this._image;
			}
		}

		public UIRawImage Effect
		{
			get
			{
				return this._effect;
			}
		}
	}
}

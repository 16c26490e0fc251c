/*
 * Draws a lock or check overlay on a list cell. SetType switches the icon, label anchor, icon
 * height and whether the cell's own sprite shows, then reruns Enable with the current text. Enable
 * sizes the label and its base from the printed text width for the stored type, and Disable only
 * hides the root.
 */
namespace Home
{
	using UnityEngine;

	public class ListCellLockedScreen : TalsaRa.MonoBehaviourExtend
	{
		public enum LockType { LOCK, CHECK }

		[SerializeField] GameObject root;
		[SerializeField] UILabel lockedDescription;
		[SerializeField] UIWidget lockedBase;
		[SerializeField] UISprite lockedIcon;

		private LockType _type = LockType.LOCK;
		private UISprite _rootSprite;

		private UISprite rootSprite
		{
			get
			{
				if(this._rootSprite == null)
				{
					// Looked up once on first use and cached.
					this._rootSprite = this.GetComponent<UISprite>();
				}

				return this._rootSprite;
			}
		}

		private const string ICON_LOCK  = "icon_key";
		private const string ICON_CHECK = "ico_check";

		private const int LEFT_ANCHOR_LOCK  = 42;
		private const int LEFT_ANCHOR_CHECK = 37;
		private const int POSITION_Y_LOCK   = 4;
		private const int POSITION_Y_CHECK  = 2;


		public void Enable(string text)
		{
			this.lockedDescription.text = text;
			this.lockedDescription.MakePixelPerfect();
			// The right anchor follows the text: left anchor 42 and printed width 101.3 give 42 +
			// 102 = 144.
			this.lockedDescription.rightAnchor.absolute = this.lockedDescription.leftAnchor.absolute + Mathf.CeilToInt(this.lockedDescription.printedSize.x);

			// Base width is the floored text width plus 60 for LOCK or 50 for CHECK, e.g. 101 + 60
			// = 161.
			this.lockedBase.width = Mathf.FloorToInt(this.lockedDescription.printedSize.x) + (this._type == LockType.LOCK ? 60 : 50);

			this.root.SetActive(true);
		}

		public void Disable()
		{
			this.root.SetActive(false);
		}

		public void SetType(LockType type)
		{
			Vector3 iconPos = this.lockedIcon.transform.localPosition;

			if(type == LockType.CHECK)
			{
				this.rootSprite.enabled = false;
				this.lockedIcon.spriteName = ICON_CHECK;
				this.lockedDescription.leftAnchor.absolute = LEFT_ANCHOR_CHECK;
				iconPos.y = POSITION_Y_CHECK;
			}
			else if(type == LockType.LOCK)
			{
				this.rootSprite.enabled = true;
				this.lockedIcon.spriteName = ICON_LOCK;
				this.lockedDescription.leftAnchor.absolute = LEFT_ANCHOR_LOCK;
				iconPos.y = POSITION_Y_LOCK;
			}
			// The type is stored before Enable runs, so the base width uses the new padding.
			this._type = type;
			this.lockedIcon.transform.localPosition = iconPos;

			this.lockedIcon.MakePixelPerfect();
			this.Enable(this.lockedDescription.text);
		}
	}
}

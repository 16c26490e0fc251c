/*
 * Button subclass whose ButtonLabel reads and writes the text of its serialized UILabel.
 */
namespace Sandbox {
	public class ScrollablePopupButton : DalnomexButtonBase
	{
		[UnityEngine.SerializeField]
		private UILabel _label;

		public string ButtonLabel
		{
			get { return _label.text; }
			set { _label.text = value; }
		}
	}
}

/*
 * Exposes an option group's base widget and lets callers set its height and title. The title
 * setter takes a localisation key.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Option
{
	/// <summary>
	/// オプショングループの土台(背景とタイトル).
	/// </summary>
	public class OptionContentGroupParts : MonoBehaviourExtend
	{
		[SerializeField]
		private UIWidget _baseWidget;

		[SerializeField]
		private UILabel _titleLabel;

		public UIWidget baseWidget
		{
			get { return _baseWidget; }
		}

		public string titleText
		{
			set { _titleLabel.text = Localize.Get(value); }
		}

		public int height
		{
			set { _baseWidget.height = value; }
		}
	}
}

using UnityEngine;

namespace Home
{
	/// <summary>
	/// ドラム選択ウィンドウの1項目. 押すと選択される.
	/// </summary>
	public class DrumItem : DalnomexButtonBase
	{
		[SerializeField]
		private UILabel _label;

		/// <summary>
		/// 表示している値
		/// </summary>
		public string label { get; private set; }

		public void Setup(string value)
		{
			label = value;
			_label.text = value;
		}
	}
}

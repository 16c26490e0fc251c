/*
 * A single checkbox or radio entry used by the sort and filter groups. SetViewMode sets its
 * sprite, label colour and IsEnable together, choosing radio or check sprites by _checkType, and
 * ToggleView flips the state. The owning group wires the exposed button to these calls.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySortElementObject : MonoBehaviour
	{
		[SerializeField]
		private UISprite _headSprite;

		[SerializeField]
		private UILabel _nameLabel;

		[SerializeField]
		private CheckType _checkType;

		[SerializeField]
		private DalnomexButtonBase _button;

		/// <summary>
		/// This stays false until the first SetViewMode call.
		/// </summary>
		public bool IsEnable { get; private set; }

		enum CheckType
		{
			RADIO,
			SELECT,
		}

		public DalnomexButtonBase button
		{
			get {
				return _button;
			}
		}

		public void SetViewMode(bool active)
		{
			if (active) {
				_headSprite.spriteName = (_checkType == CheckType.RADIO) ? "radio_active" : "check_active";
				_nameLabel.color = DalnomexLabelColor.COLOR_STRONG_BLUE;
			} else {
				_headSprite.spriteName = (_checkType == CheckType.RADIO) ? "radio_inactive" : "check_inactive";
				_nameLabel.color = DalnomexLabelColor.COLOR_COMMON_GRAY;
			}

			IsEnable = active;
		}

		public void ToggleView()
		{
			if (IsEnable) {
				SetViewMode(false);
			} else {
				SetViewMode(true);
			}
		}
	}
}

/*
 * Builds and opens the confirmation window shown before a bulk sale. OpenWindow counts the HR, SR
 * and SSR abilities in the list and turns each non-zero count into one localized line. It sizes
 * the window by how many lines there are and fills an AbilitySellBulkConfirmContent with that
 * text. The OK button starts disabled and follows the content's tick box through
 * SetOKButtonActive; Cancel closes the window and OK calls onConfirm.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Home
{
	public class AbilitySellBulkConfirmWindow : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private AbilitySellBulkConfirmContent _contentPrefab;

		private DalnomexCommonWindowBase _window;

		/// <summary>
		/// True before OpenWindow has run, and also once the window object is destroyed, since
		/// Unity objects then compare equal to null.
		/// </summary>
		public bool IsClosed
		{
			get {
				return _window == null;
			}
		}

		public void OpenWindow(GameObject parent,List<Network.UserAbilityInfo> abilityList,System.Action onConfirm)
		{
			int hr = 0;
			int sr = 0;
			int ssr = 0;
			// Abilities of any other rarity are still in the list but are not counted, so they add
			// no line.
			foreach (var ability in abilityList) {
				if (ability.rarity == GameEnum.AbilityRarity.HR) {
					hr++;
				} else if (ability.rarity == GameEnum.AbilityRarity.SR) {
					sr++;
				} else if (ability.rarity == GameEnum.AbilityRarity.SSR) {
					ssr++;
				}
			}
			var sb = new StringBuilder();
			int count = 0;
			if (hr > 0) {
				sb.Append(Localize.Get("ability.sell.hr", hr));
				count++;
			}
			if (sr > 0) {
				// A line break goes in only before a line that follows another, so the text never
				// has a leading or trailing blank line.
				if (sb.Length > 0) {
					sb.AppendLine();
				}
				sb.Append(Localize.Get("ability.sell.sr", sr));
				count++;
			}
			if (ssr > 0) {
				if (sb.Length > 0) {
					sb.AppendLine();
				}
				sb.Append(Localize.Get("ability.sell.ssr", ssr));
				count++;
			}
			// Each missing line shrinks the window by 38 units from the full 670. Two lines give
			// 670 - 38*1 = 632, and no lines give 556.
			int height = 670 - 38 * (3-count);

			this._window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			this._window.isShowCloseButton = false;
			this._window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M,height)
			.SetTitle(Localize.Get("ability.sell.confirm.title"))
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, _window.Close)
			.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, onConfirm);
			var content = Instantiate<AbilitySellBulkConfirmContent>(_contentPrefab);
			content.SetView(abilityList,sb.ToString());
			content.SetCheckAction(SetOKButtonActive);
			this._window.AddContents(content.gameObject);

			// This is called after AddButton so ButtonList already holds both buttons; OK stays
			// disabled until the box is ticked.
			SetOKButtonActive(false);

			this._window.Open();
		}


		private void SetOKButtonActive (bool active)
		{
			// It acts only when exactly two buttons exist and treats the second entry as OK; alpha
			// 0.5 dims that button while it is disabled.
			if (_window.ButtonList != null && _window.ButtonList.Count == 2) {
				if (active) {
					_window.ButtonList [1].Enabled ();
					_window.ButtonList [1].widget.alpha = 1.0f;
				} else {
					_window.ButtonList [1].Disable ();
					_window.ButtonList [1].widget.alpha = 0.5f;
				}
			}
		}

		public void CloseWindow()
		{
			this._window.Close();
		}
	}
}

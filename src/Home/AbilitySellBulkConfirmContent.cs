/*
 * Shows the body of a bulk sell confirmation: a message with the count and selling value of the
 * chosen abilities, a list text supplied by the caller, and a tick box. SetView fills the labels
 * and resets the box to unticked. Each tap flips the box, redraws it and passes the new state to
 * the callback set by SetCheckAction, which the confirm window uses to enable its OK button.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public class AbilitySellBulkConfirmContent : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private DalnomexButtonBase _checkButton;

		[SerializeField]
		private UISprite _checkButtonSprite;

		[SerializeField]
		private UILabel _checkButtonLabel;

		[SerializeField]
		private UISprite _checkIconSprite;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private UILabel _listLabel;

		/// <summary>
		/// Receives the tick state after each tap; while it is null, taps only redraw the box.
		/// </summary>
		private System.Action<bool> _checkAction;
		private bool _isCheck;

		public void SetView(List<Network.UserAbilityInfo> abilityList,string listMsg)
		{
			this._checkButton.onClick = OnCheckButton;

			_messageLabel.text = Localize.Get("ability.sell", abilityList.Count, AbilityHelper.GetSellingValue(abilityList));
			_listLabel.text = listMsg;

			// Each SetView starts unticked, which matches a window that opens with its OK button
			// disabled.
			_isCheck = false;
			SetCheckButtonView(_isCheck);
		}

		private void OnCheckButton()
		{
			_isCheck = !_isCheck;
			SetCheckButtonView(_isCheck);

			if (_checkAction != null) {
				_checkAction(_isCheck);
			}
		}

		private void SetCheckButtonView(bool isCheck)
		{
			// The base sprite, icon sprite and label colour always switch together; unticked uses
			// grey (135,154,161) and ticked uses blue (45,160,201).
			_checkButtonSprite.spriteName = (!isCheck) ? "base_check_off" : "base_list";
			_checkIconSprite.spriteName = (!isCheck) ? "check_inactive" : "check_active";
			_checkButtonLabel.color = (!isCheck) ?
				new Color32(135, 154, 161, 255):
				new Color32(45, 160,  201, 255);
		}

		public void SetCheckAction(System.Action<bool> action)
		{
			this._checkAction = action;
		}
	}
}

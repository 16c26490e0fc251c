/*
 * Confirm step of event battle setup, whose back button returns to the deck step for stages
 * without support and to the support step otherwise.
 */
using System;
using UnityEngine;
using Home.BattleSetting;

namespace Home.Event
{
    public class EventConfirmContent : BattleConfirm
    {
		private EventSettingDisplay rootDisplay;

		public override SelectState selectState { get { return SelectState.CONFIRM; } }
		public override Action OnClickBackButton { get { return _OnClickBackButton; } }

		protected override void OnStart()
		{
			base.OnStart();
			// Same display cast to the event type; `as` leaves it null for any other display type.
			rootDisplay = battleSettingDisplay as EventSettingDisplay;
		}

		private void _OnClickBackButton()
		{
			if(!IsActionEnabled) return;
			SetBusy(true);

			var stage = DalnomexDataManager.GetMaster().GetStageInfo(battleSettingDisplay.selectedStageId);
			if (stage.mode.isNoSupport)
			{
				rootDisplay.ChangeContent(SelectState.DECK);
			}
			else
			{
				rootDisplay.ChangeContent(SelectState.SUPPORT);
			}
		}
    }
}

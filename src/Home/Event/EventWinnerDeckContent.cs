/*
 * Winner-deck panel of the event battle-setting screen: it reports WINNER_DECK, colors the winner
 * name by event type and makes back reselect the stage at NORMAL difficulty.
 */
using UnityEngine;

namespace Home.Event
{
	public class EventWinnerDeckContent : Home.BattleSetting.BattleWinnerInfo
	{
		private EventSettingDisplay rootDisplay;

		public override Home.BattleSetting.SelectState selectState {
			get {
				return Home.BattleSetting.SelectState.WINNER_DECK;
			}
		}

		public override System.Action OnClickBackButton {
			get { return _OnClickBackButton; }
		}

		protected override void OnStart() {
			base.OnStart();
			// SetWinnerStatus reads this cast result, so the panel expects to sit under an
			// EventSettingDisplay.
			rootDisplay = battleSettingDisplay as EventSettingDisplay;
		}

		protected override void SetWinnerStatus() {
			if (rootDisplay.isBigBossEvent) {
				DalnomexLabelColor.UpdateLabelColor(userName, DalnomexLabelColor.ColorType.NORMAL_WHITE1);
			} else {
				DalnomexLabelColor.UpdateLabelColor(userName, DalnomexLabelColor.ColorType.NORMAL_GRAY);
			}
			base.SetWinnerStatus();
		}

		/// <summary>
		/// Clicks are ignored while actions are disabled; otherwise the panel goes busy before the
		/// current stage is selected again.
		/// </summary>
		private void _OnClickBackButton() {
			if (!IsActionEnabled) {
				return;
			}
			SetBusy(true);
			battleSettingDisplay.SelectStageInfo(battleSettingDisplay.selectedStageId, GameEnum.Difficulty.NORMAL, true);
		}
	}
}

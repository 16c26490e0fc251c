/*
 * The tower deck-selection step: it sets the execute button label, passes the chosen deck to the
 * tower setting display, and returns to stage selection on back. Both actions do nothing while
 * IsActionEnabled is false.
 */
using UnityEngine;
using System;
using Home.BattleSetting;

namespace Home.Tower
{
	public class TowerDeckContent : BattleSelectDeck
	{
		private TowerSettingDisplay rootDisplay;

		public override SelectState selectState { get { return SelectState.DECK; } }

		public override Action OnClickBackButton { get { return _OnClickBackButton; } }

		protected override void OnStart()
		{
			base.OnStart();
			// Gives null if the setting display is not a TowerSettingDisplay.
			rootDisplay = battleSettingDisplay as TowerSettingDisplay;
		}

		public override void EndTaskStart()
		{
			base.EndTaskStart();

			// Stores the chosen deck type after the base end task starts.
			DalnomexDataManager.CurrentUserDeck = currentDeckType;
		}

		protected override void SetupStage( Network.StageInfo stage )
		{
			base.SetupStage( stage );

			// ボタンテキストの設定
			executeButtonLabel.text = Localize.Get( "tower.floor_info.exec_button.label" );
		}

		/// <summary>
		/// 討伐ボタンが押された
		/// </summary>
		protected override void OnClickExecuteButton()
		{
			if( ! IsActionEnabled )
			{
				return;
			}

			// Setting busy before handing off stops a second press from sending the deck twice.
			SetBusy( true );
			rootDisplay.SelectDeck( currentDeckType );
		}

		private void _OnClickBackButton()
		{
			if( ! IsActionEnabled )
			{
				return;
			}

			SetBusy( true );
			rootDisplay.ChangeContent( SelectState.STAGE );
		}
	}
}

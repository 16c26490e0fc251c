/*
 * Event variant of the support selection screen. It keeps the base behaviour and sets a localized
 * header title. It sends the back button to the deck screen through the parent
 * EventSettingDisplay, blocking repeat taps with SetBusy.
 */
using System;
using UnityEngine;

namespace Home.Event
{
	public class EventSupportContent : Home.BattleSetting.BattleSelectSupport
	{
		EventSettingDisplay rootDisplay = null;

		#region implements of BattleSelectStage

		public override Home.BattleSetting.SelectState selectState
		{
			get
			{
				return Home.BattleSetting.SelectState.SUPPORT;
			}
		}

		public override string commonTitle
		{
			get
			{
				return Localize.Get("ui.header_title.quest_supporter");
			}
		}

		public override System.Action OnClickBackButton
		{
			get
			{
				return this._OnClickBackButton;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			this.rootDisplay = this.battleSettingDisplay as EventSettingDisplay;
		}

		#endregion

		/// <summary>
		/// 戻るボタンタップ
		/// </summary>
		private void _OnClickBackButton()
		{
			// Ignored while another action is in progress.
			if (!IsActionEnabled)
			{
				return;
			}

			SetBusy(true);
			rootDisplay.ChangeContent(Home.BattleSetting.SelectState.DECK);
		}
	}
}

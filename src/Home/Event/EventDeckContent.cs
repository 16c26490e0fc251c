/*
 * Deck step of event battle setup: it tints the carousel dots white for big boss events and blue
 * otherwise before the base stage setup, and its back button returns to the stage step.
 */
using System;
using UnityEngine;
using Network;
using Home.BattleSetting;

namespace Home.Event
{
    public class EventDeckContent : BattleSelectDeck
    {
        private EventSettingDisplay rootDisplay;

        public override SelectState selectState { get { return SelectState.DECK; } }
        public override Action OnClickBackButton { get { return _OnClickBackButton; } }

        protected override void OnStart()
        {
            base.OnStart();
            this.rootDisplay = battleSettingDisplay as EventSettingDisplay;
        }

        protected override void SetupStage(StageInfo stage)
        {
			// rootDisplay is assigned in OnStart, so this relies on OnStart having run first.
			if (this.rootDisplay.isBigBossEvent)
			{
				_caroucel.UpdateColor (DalnomexUICarousel.DotColor.WHITE);
			}
			else
			{
				_caroucel.UpdateColor (DalnomexUICarousel.DotColor.BLUE);
			}
			base.SetupStage(stage);
        }

        private void _OnClickBackButton()
        {
            if (!IsActionEnabled) return;
            SetBusy(true);
            rootDisplay.ChangeContent(SelectState.STAGE);
        }
    }
}

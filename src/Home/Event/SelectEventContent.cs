/*
 * Area step of event battle setup: it lists the areas of active events whose master area has event
 * options matching this panel's event display type, and its back button returns to the quest top.
 */
using System;
using System.Collections.Generic;
using Home.BattleSetting;

namespace Home.Event
{
    public class SelectEventContent : BattleSelectArea
    {
        public override SelectState selectState { get { return SelectState.AREA; } }
        public override string commonTitle { get { return Localize.Get("ui.header_title.event_area"); } }
        public override string commonHelp { get { return "quest_help"; } }
        public override GameEnum.AreaType currentAreaType { get { return GameEnum.AreaType.EVENT; } }
        public override Action OnClickBackButton { get { return _OnClickBackButton; } }

        protected override void SetupAreaInfo()
        {
            var currentEvents = EventHelper.GetActiveEvents();
            var tmpAreas = new List<Network.AreaInfo>();
            // Events with no area entry, no event options or another display type are skipped;
            // order follows GetActiveEvents.
            for (int i = 0; i < currentEvents.Count; i++)
            {
                var area = DalnomexDataManager.GetMaster().GetAreaInfo(currentEvents[i].areaId);
                if (area == null || area.eventOption == null) continue;
                if (area.eventOption.displayType != this.currentAreaEventType) continue;
                tmpAreas.Add(area);
            }
            // Stored as a read-only view of the list.
            areas = tmpAreas.AsReadOnly();
        }

        private void _OnClickBackButton()
        {
            if (!IsActionEnabled) return;
            SetBusy(true);
            battleSettingDisplay.ReturnToQuestTop();
        }
    }
}

/*
 * Chooses which footer buttons the stage list shows for an area. Event areas get the event and
 * reward buttons. Other areas get the mission button, plus the drop button only when the area's
 * conditions include a day-of-week rule. The reward button is greyed out when the event has no
 * score rewards.
 */
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class QuestSelectStageFooter : MonoBehaviour
    {
        [SerializeField]
        private DalnomexButtonBase eventButton;
        [SerializeField]
        private DalnomexButtonBase rewardButton;
        [SerializeField]
        private DalnomexButtonBase dropButton;
        [SerializeField]
        private DalnomexButtonBase missionButton;

        public void SetButtonPositions(string areaId, EventDataInfo eventData)
        {
            var area = DalnomexDataManager.GetMaster().GetAreaInfo(areaId);
            // For an unknown area id this returns before touching any button, so every button
            // keeps its previous visibility.
            if (null == area)
            {
                return;
            }

            if (area.IsQuestEvent())
            {
                missionButton.gameObject.SetActive(false);
                dropButton.gameObject.SetActive(false);
                eventButton.gameObject.SetActive(true);
                rewardButton.gameObject.SetActive(true);

                // eventData is read only on this branch. With no score rewards the button is
                // disabled and drawn at 0.6 alpha instead of 1.
                if (eventData.hasScoreRewards)
                {
                    rewardButton.Enabled();
                    rewardButton.widget.alpha = 1f;
                }
                else
                {
                    rewardButton.Disable();
                    rewardButton.widget.alpha = 0.6f;
                }
            }
            else
            {
                missionButton.gameObject.SetActive(true);
                dropButton.gameObject.SetActive(area.conditions != null && DalnomexConditionUtility.HasDayOfWeekCondition(area.conditions));
                eventButton.gameObject.SetActive(false);
                rewardButton.gameObject.SetActive(false);
            }
        }
    }
}

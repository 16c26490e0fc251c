/*
 * Shows the player's event score and the score still needed, and hides the whole box when there is
 * no event data.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Quest
{
    public class EventStageScoreBox : MonoBehaviourExtend
    {
        [SerializeField] UISprite baseSprite;
        [SerializeField] UILabel totalScore;
        [SerializeField] UILabel requireScore;
        public void SetStageScore(EventDataInfo eventData)
        {
			if (eventData == null) {
				baseSprite.gameObject.SetActive(false);
				return;
			}
			baseSprite.gameObject.SetActive(true);
			totalScore.text = Localize.Get("home.quest.achievement_score.point", eventData.score);
			// The same localization key formats both numbers. The second one comes from
			// GetShortageScore.
			requireScore.text = Localize.Get("home.quest.achievement_score.point", eventData.GetShortageScore());
        }
    }
}

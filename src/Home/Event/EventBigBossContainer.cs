/*
 * Fills a score panel from EventDataInfo. It shows the comma-formatted score through a localized
 * format, hides the ranking object and anchors the widget's bottom edge to the vertical middle of
 * its target; a null info leaves the panel unchanged.
 */
using UnityEngine;
using TalsaRa;

using Network;


namespace Home.Event
{
    public class EventBigBossContainer : MonoBehaviour
    {
        [SerializeField] private UILabel _totalScore = null;
        [SerializeField] private UILabel _rankingCount = null;
        [SerializeField] private GameObject _rankingObj = null;
        [SerializeField] private UIWidget _widget = null;

        public void SetData(EventDataInfo info)
        {
            if (info != null)
            {
                _totalScore.text = Localize.Get("event.bigboss.score.point", TalsaRa.Utility.ConvertCommaNumberString(info.score));
                _rankingObj.SetActive(false);
                _widget.bottomAnchor.Set(0.5f, 0);
            }
        }
    }
}

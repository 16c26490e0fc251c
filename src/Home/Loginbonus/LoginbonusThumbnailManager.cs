/*
 * Fills the login bonus calendar. Each reward widget gets a thumbnail for the reward at the same
 * index, and a received stamp marks the days before the current one.
 */
using UnityEngine;
using System.Collections.Generic;

using Network;


namespace Home.Loginbonus
{
    public class LoginbonusThumbnailManager : MonoBehaviour
    {
        [SerializeField] private List<UIWidget> _rewardWigets;

        // 既に登録されているかどうか
        [SerializeField] private List<GameObject> _receivedStamp;

        private List<DalnomexThumbnailController> _thumbs;

        private void Awake()
        {
            _thumbs = new List<DalnomexThumbnailController>();
            _receivedStamp.ForEach(stamp => { stamp.gameObject.SetActive(false); });
        }

        public void CreateRewardThumbnail(List<LoginbonusRewardInfo> rewards, int day, int size)
        {
            int i = 0;
            foreach (UIWidget reward in _rewardWigets)
            {
                if (reward != null)
                {
                    // A widget whose index lies beyond the reward list gets a null entry and keeps
                    // any thumbnail it already had. Thumbnails are created the first time an index
                    // is used and reused on later calls.
                    LoginbonusRewardInfo info = rewards.Count <= i ? null : rewards[i];
                    if (info != null)
                    {
                        if (_thumbs.Count <= i)
                        {
                            _thumbs.Add(DalnomexThumbnailController.Create(reward.gameObject, size));
                        }
                        // A resource_id takes priority. Without one, the reward itself is shown
                        // along with its expanded info.
                        if (info.resource_id != null)
                        {
                            _thumbs[i].UpdateReward(info.resource_id);
                        }
                        else
                        {
                            _thumbs[i].UpdateReward(info.reward);
                            _thumbs[i].UpdateRewardExpand(info.reward);
                        }
                        _thumbs[i].ActiveBackground(true);
                    }
                }
                // Stamps cover the days before the current one: with day 3, indexes 0 and 1 are
                // stamped and all later ones are cleared. _receivedStamp is read at every widget
                // index.
                if (_receivedStamp != null && i < day - 1)
                {
                    _receivedStamp[i].SetActive(true);
                }
                else
                {
                    _receivedStamp[i].SetActive(false);

                }
                i++;
            }
        }

        public Vector3 GetDayPosition(int day)
        {
            // day is 1-based, so day 1 maps to the first widget.
            return _rewardWigets[day - 1].transform.localPosition;
        }
    }
}

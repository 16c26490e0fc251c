/*
 * Shows one special prize cell in the box row: its number, remaining over total count, a thumbnail
 * and a cleared mark. A cell built for a prize that just ran out hides the mark and holds a
 * pending stamp. StartStampAnimation plays that stamp once and the mark appears when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Spine.Unity;

namespace Home.Gacha
{
    public class BoxGachaPrize : MonoBehaviourExtend
    {
        /// <summary>
        /// Fixed cell width, used for the thumbnail and for anchoring.
        /// </summary>
        public const int BOX_WIDTH = 108;

        [SerializeField] private UIWidget _base;
        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _count;
        [SerializeField] private UISprite _cleared;
        [SerializeField] private UIWidget _thumbWidget;

        private static readonly string STAMPGET_SPINE_PATH = "Prefabs/Spine/StampGet";

        private DalnomexThumbnailController _thumb;

        /// <summary>
        /// Set when the cell should play its stamp, and cleared as soon as the stamp starts so it
        /// plays at most once.
        /// </summary>
        private bool _anmStandby;

        public int BoxWidth {
            get { return BOX_WIDTH; }
        }

        public void SetPrizeItemInfo(Network.BoxgachaPrizeInfo prize, int seq, bool hasAnim = false)
        {
            _anmStandby = hasAnim;

            _title.text = Localize.Get("gacha_box.special_prize.label", seq);
            _count.text = Localize.Get("gacha_box.total_reward.value", prize.remaining, prize.quantity);
            // With a stamp pending, the mark stays hidden even at zero remaining; the stamp shows
            // it when it ends.
            _cleared.gameObject.SetActive(!hasAnim && prize.remaining < 1);

            // The thumbnail is created on first use and reused on later updates.
            if (_thumb == null) {
                _thumb = DalnomexThumbnailController.Create(_thumbWidget.gameObject, BOX_WIDTH);
                _thumb.SetDepth(14);
            }
            _thumb.UpdateReward(prize.reward);
            _thumb.UpdateRewardExpand(prize.reward);
        }

        /// <summary>
        /// Anchors both edges to the container's left side: a pos of 152 spans 152 to 260.
        /// </summary>
        public void SetHorizonalAnchor(Transform trans, int pos)
        {
            _base.leftAnchor.Set(trans, 0, pos);
            _base.rightAnchor.Set(trans, 0, pos + BoxWidth);
        }

        public void StartStampAnimation()
        {
            if (_anmStandby) {
                StartCoroutine(_StampAnimation());
                _anmStandby = false;
            }
        }

        private IEnumerator _StampAnimation()
        {
            bool isFinished = false;

            SkeletonAnimation stamp = Instantiate(Resources.Load<SkeletonAnimation>(STAMPGET_SPINE_PATH));
            stamp.GetComponent<UIUnityRenderer>().depth = 40;
            this.AddChildWithLocalTransform(stamp.gameObject);
            stamp.transform.position = _thumb.transform.position;
            stamp.transform.localPosition = new Vector3(0f, 9f, 0f);
            stamp.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // The animation is set not to loop, so its Complete event ends the wait once it
            // finishes.
            stamp.state.Complete += (state, idx, cnt) => {
                isFinished = true;
            };
            stamp.state.SetAnimation(0, "animation", false);
            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.STAMP);

            yield return new WaitUntil(() => isFinished);

            // The mark appears only after the stamp finishes, and then the effect object is
            // removed.
            _cleared.gameObject.SetActive(true);
            Destroy(stamp.gameObject);
        }
    }
}

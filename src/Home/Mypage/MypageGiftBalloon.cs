/*
 * Shows a speech balloon that cycles through gift messages. Init hides the balloon and resets the
 * index, and SetGiftBalloonList copies the messages. SetupAnimaiton slides the first message in.
 * With more than one message, it holds each for two seconds, fades it out, shows the next one and
 * repeats forever. SetAnchors pins the widget to a target, using offsets that depend on the screen
 * aspect rate.
 */
using TalsaRa;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Mypage
{
    public class MypageGiftBalloon : MonoBehaviour
    {
        // ハイレート時のアンカー幅拡張
        private const int TOP_ANCHOR = 91;
        private const int BOTTOM_ANCHOR = 21;
        private const int LEFT_ANCHOR = -47;
        private const int RIGHT_ANCHOR = 3;

        // ローレート時のアンカー幅拡張
        private const int TOP_ANCHOR_LOWRATE = 78;
        private const int BOTTOM_ANCHOR_LOWRATE = 8;

        [SerializeField] private UIWidget _widget;
        [SerializeField] private UILabel _text;

        private Vector3 _baloonBasePos;
        private Vector3 _baloonStartPos;
        private int _balloonIndex;

        private List<string> _giftBalloonList;

        private void Awake()
        {
            // The scene position is the resting spot, and the slide starts one label height below
            // it.
            _baloonBasePos = transform.localPosition;
            _baloonStartPos = _baloonBasePos;
            _baloonStartPos.y -= _text.height;

        }

        public void Init()
        {
            _balloonIndex = 0;
            _widget.alpha = 0;
            this.gameObject.SetActive(false);
        }

        public void SetGiftBalloonList(string[] giftBalloonList)
        {
            if (giftBalloonList == null)
            {
                _giftBalloonList = null;
                return;
            }
            _giftBalloonList = new List<string>(giftBalloonList);
        }

        public void SetupAnimaiton()
        {
            // A null or empty list leaves the balloon in its current state and starts nothing.
            if (_giftBalloonList == null || _giftBalloonList.Count == 0)
            {
                return;
            }
            transform.localPosition = _baloonBasePos;
            this.gameObject.SetActive(true);
            _SetText();
            var seq = DOTween.Sequence();

            seq.Append(DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideIn(_widget, _baloonStartPos));
            // A single message stays shown after sliding in, with no loop.
            if (_giftBalloonList.Count > 1)
            {
                seq.AppendInterval(2);
                seq.Append(DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideOut(_widget, _baloonStartPos));
                seq.AppendCallback(()=>
                {
                    transform.localPosition = _baloonBasePos;
                    _SetText();
                });
                // -1 loops without end, and each pass shows the next message through the callback.
                seq.SetLoops(-1);
            }
            seq.Play();
        }

        private void _SetText()
        {
            // With three messages the index runs 0, 1, 2 and then wraps back to 0.
            _text.text = _giftBalloonList[_balloonIndex];
            _balloonIndex++;
            if (_balloonIndex >= _giftBalloonList.Count)
            {
                _balloonIndex = 0;
            }
        }

        public void SetAnchors(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            _widget.SetAnchor(target);
            // Screens with a rate above 1.5 use top and bottom offsets of 91 and 21, others use 78
            // and 8. Left is offset -47 from the target's left edge and right is offset +3 from
            // its right edge.
            if (ScreenManager.ScreenRate > 1.5f)
            {
                _widget.topAnchor.Set(1, TOP_ANCHOR);
                _widget.bottomAnchor.Set(1, BOTTOM_ANCHOR);
            }
            else
            {
                _widget.topAnchor.Set(1, TOP_ANCHOR_LOWRATE);
                _widget.bottomAnchor.Set(1, BOTTOM_ANCHOR_LOWRATE);
            }
            _widget.leftAnchor.Set(0, LEFT_ANCHOR);
            _widget.rightAnchor.Set(1, RIGHT_ANCHOR);
        }
    }
}

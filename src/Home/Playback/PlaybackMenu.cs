/*
 * Shows the replay menu's four story buttons and forwards each click to a callback the owning
 * display sets. ListAnimation returns a tween that moves all four buttons in or out together.
 * SetActionEnabled switches their colliders on or off.
 */
using TalsaRa;
using Dalnomex;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace Home.Playback
{
    public class PlaybackMenu : MonoBehaviourExtend
    {
        /// <summary>
        /// Callbacks assigned by the owner; a button whose callback is null does nothing when
        /// clicked.
        /// </summary>
        public System.Action OnClickMainStoryBtn { get; set; }
        public System.Action OnClickCharaStoryBtn { get; set; }
        public System.Action OnClickEventStoryBtn { get; set; }
        public System.Action OnClickECStoryBtn { get; set; }

        [SerializeField] private DalnomexButtonBase _mainStoryBtn;
        [SerializeField] private DalnomexButtonBase _charaStoryBtn;
        [SerializeField] private DalnomexButtonBase _eventStoryBtn;
        [SerializeField] private DalnomexButtonBase _ecStoryBtn;

        /// <summary>
        /// Fixed layout of the four buttons: main at top left, character at top right, event at
        /// bottom left, end content at bottom right. ListAnimation restores these positions before
        /// every tween.
        /// </summary>
        private static readonly Dictionary<GameEnum.StoryType, Vector3> _buttonPos =
            new Dictionary<GameEnum.StoryType, Vector3>()
        {
            { GameEnum.StoryType.MAIN, new Vector3(-146.0f, 77.0f, 0.0f) },
            { GameEnum.StoryType.CHARACTER, new Vector3(146.0f, 77.0f, 0.0f) },
            { GameEnum.StoryType.EVENT, new Vector3(-146.0f, -77.0f, 0.0f) },
            { GameEnum.StoryType.END_CONTENT, new Vector3(146.0f, -77.0f, 0.0f) },
        };

        // Use this for initialization
        private void Start()
        {
            // Clicks go through the private wrappers below, so the public callbacks can be
            // assigned or changed at any time.
            _mainStoryBtn.onClick = _OnMainStorybtn;
            _charaStoryBtn.onClick = _OnCharaStorybtn;
            _eventStoryBtn.onClick = _OnEventStorybtn;
            _ecStoryBtn.onClick = _OnECStorybtn;
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Turns all four button colliders on or off together; the owning display calls this with
        /// its combined input flag.
        /// </summary>
        public void SetActionEnabled(bool enable)
        {
            _mainStoryBtn.enabledCollider = enable;
            _charaStoryBtn.enabledCollider = enable;
            _eventStoryBtn.enabledCollider = enable;
            _ecStoryBtn.enabledCollider = enable;
        }

        /// <summary>
        /// Puts each button back at its fixed position, then joins four fade-slide tweens so they
        /// run at the same time. The left column slides left and the right column slides right. The
        /// caller plays the returned sequence and waits for it to complete.
        /// </summary>
        public DG.Tweening.Sequence ListAnimation(bool show)
        {
            var sequence = DG.Tweening.DOTween.Sequence();
            _mainStoryBtn.widget.transform.localPosition = _buttonPos[GameEnum.StoryType.MAIN];
            _charaStoryBtn.widget.transform.localPosition = _buttonPos[GameEnum.StoryType.CHARACTER];
            _eventStoryBtn.widget.transform.localPosition = _buttonPos[GameEnum.StoryType.EVENT];
            _ecStoryBtn.widget.transform.localPosition = _buttonPos[GameEnum.StoryType.END_CONTENT];

            if (show)
            {
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_mainStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.LEFT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_charaStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.RIGHT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_eventStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.LEFT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_ecStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.RIGHT));
            }
            else
            {
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideOut(_mainStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.LEFT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideOut(_charaStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.RIGHT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideOut(_eventStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.LEFT));
                sequence.Join(DalnomexCommonAnimation.CommonTransition.FadeSlideOut(_ecStoryBtn.widget, DalnomexCommonAnimation.SlideDirection.RIGHT));
            }
            return sequence;
        }

        /// <summary>
        /// Each wrapper checks its callback for null so an unassigned callback is skipped instead
        /// of throwing.
        /// </summary>
        private void _OnMainStorybtn()
        {
            if (null != OnClickMainStoryBtn)
            {
                OnClickMainStoryBtn();
            }
        }

        private void _OnCharaStorybtn()
        {
            if (null != OnClickCharaStoryBtn)
            {
                OnClickCharaStoryBtn();
            }
        }

        private void _OnEventStorybtn()
        {
            if (null != OnClickEventStoryBtn)
            {
                OnClickEventStoryBtn();
            }
        }

        private void _OnECStorybtn()
        {
            if (null != OnClickECStoryBtn)
            {
                OnClickECStoryBtn();
            }
        }
    }
}

/*
 * Drives a home-screen training icon. SetParameter loads the user's training slots and menus from
 * the data manager and resets the labels, and the SetAnimation coroutine relies on that data.
 * SetAnimation first plays the campaign balloon, then slides in the timer and polls once a second.
 * Each poll counts occupied slots and the slots whose remaining time is zero, then shows either
 * the shortest remaining time or a finished label with a badge number. The count label shows
 * occupied slots against the user's training limit.
 */
using TalsaRa;
using DG.Tweening;
using Dalnomex.Api;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Mypage
{
    public class MypageDisplayTraningIcon : MypageDisplayIcon
    {
        [SerializeField] private UILabel _timeLabel;
        [SerializeField] private UISprite _timeSprite;
        [SerializeField] private UILabel _campaignLabel;
        [SerializeField] private UISprite _campaignSprite;
        [SerializeField] private UILabel _countLabel;

        /// <summary>
        /// Resting position of the campaign label, captured in OnAwake; SetAnimation puts the label
        /// back here before each slide-in.
        /// </summary>
        private Vector3 _campaignPos;
        private Vector3 _baloonStartPos;
        /// <summary>
        /// Set only by SetParameter; while it is null, SetAnimation hides the timer and stops after
        /// one pass of its loop.
        /// </summary>
        private List<TrainingUserInfo> _trainingUserlist;
        private List<TrainingMenuInfo> _trainingMenuList;

        protected override void OnAwake()
        {
            base.OnAwake();
            // The balloon slides in from one label height below its resting position.
            _campaignPos = _campaignLabel.transform.localPosition;
            _baloonStartPos = _campaignPos;
            _baloonStartPos.y -= _campaignLabel.height;
        }

        public void SetParameter()
        {
            _trainingUserlist = DalnomexDataManager.GetTrainingInfo().TrainingList;
            _trainingMenuList = DalnomexDataManager.GetTrainingInfo().MenuList;
            _timeLabel.gameObject.SetActive(false);
            _timeSprite.gameObject.SetActive(false);
            // Clears the badge to zero and leaves the finished text in the time label until
            // SetAnimation writes a countdown.
            _SetFinishedCount(0);
            _campaignLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// This shows the campaign balloon once, for about 2 seconds, if the training campaign is
        /// still running. It then refreshes the counters every second until every slot has finished
        /// or no training list exists.
        /// </summary>
        public IEnumerator SetAnimation()
        {
            var trainingAllEnd = false;
            // Only the first returned campaign entry is checked for its end time.
            var info = DalnomexDataManager.GetMaster().GetCampaignInfo(GameEnum.CampaignType.TRAINING_INTIMACY);
            if (info.Count > 0)
            {
                // Both times pass through the same JST conversion, so their difference is a true
                // remaining duration.
                var end = TimeUtility.ConvertUnixToJST(info[0].end);
                var now = TimeUtility.ConvertUnixToJST(DalnomexDataManager.GetTimeInfo().Now);
                var time = end - now;
                if (time.TotalSeconds > 0)
                {
                    _campaignLabel.text = CampaignHelper.GetTrainingCampaignText(now, end);
                    _campaignLabel.transform.localPosition = _campaignPos;
                    _campaignLabel.gameObject.SetActive(true);
                    var seq = DOTween.Sequence();
                    // The sequence runs a slide-in, a 2-second hold, then a slide-out back toward
                    // the start position, and the coroutine waits for all of it before the timer
                    // appears.
                    seq.Append(DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideIn(_campaignLabel, _baloonStartPos));
                    seq.AppendInterval(2);
                    seq.Append(DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideOut(_campaignLabel, _baloonStartPos));
                    seq.Play();
                    yield return seq.WaitForCompletion();
                
                }
                else
                {
                    _campaignLabel.gameObject.SetActive(false);
                }
              
            }
            else
            {
                _campaignLabel.gameObject.SetActive(false);
            }

            if (_trainingUserlist != null && _trainingUserlist.Count != 0)
            {
                var finishedCount = _GetFinishedCount();
                if (finishedCount == 0)
                {
                    // The countdown is shown only while nothing has finished; once any slot
                    // finishes, the label keeps the "finished" text set by _SetFinishedCount.
                    var traningtime = _GetShortestTime();
                    _SetTraningTime(traningtime);
                }
                if (_trainingUserlist.Count == finishedCount)
                {
                    trainingAllEnd = true;
                }
                // Anchors are refreshed after the text is set and before the label is shown and
                // slid in.
                _timeLabel.UpdateAnchors();
                _timeLabel.gameObject.SetActive(true);
                _timeSprite.gameObject.SetActive(true);
                // The timer slides in from the same offset used for the campaign balloon.
                yield return DalnomexCommonAnimation.CommonTransition.SpecifiedFadeSlideIn(_timeLabel, _baloonStartPos).Play().WaitForCompletion();
            }

            while (true)
            {
                if (_trainingUserlist != null && _trainingUserlist.Count != 0)
                {
                    var finishedCount = _GetFinishedCount();
                    // This writes the finished text first, and the countdown below overwrites it
                    // only when nothing has finished. With 2 finished slots, the label reads
                    // finished and the badge shows 2.
                    _SetFinishedCount(finishedCount);

                    _timeLabel.gameObject.SetActive(true);
                    _timeSprite.gameObject.SetActive(true);
                    if (finishedCount == 0)
                    {
                        var traningtime = _GetShortestTime();
                        _SetTraningTime(traningtime);
                    }

                    if (_trainingUserlist.Count == finishedCount)
                    {
                        trainingAllEnd = true;
                    }
                }
                else
                {
                    // With no slot list, the badge is cleared, the timer is hidden and the loop is
                    // set to end after this pass, so the count label still updates once.
                    _SetFinishedCount(0);
                    _timeLabel.gameObject.SetActive(false);
                    _timeSprite.gameObject.SetActive(false);
                    trainingAllEnd = true;
                }

                // Runs on every pass, including the last one, so the count reflects the final
                // state.
                _SetTraningCount();

                // Once everything is done the loop stops, so the display no longer updates unless
                // SetAnimation is started again.
                if (trainingAllEnd)
                {
                    break;
                }

                // Remaining times are recomputed through the helper on each pass rather than
                // counted down locally.
                yield return new WaitForSeconds(1.0f);
            }
        }

        private void _SetTraningCount()
        {
            // With 2 occupied slots and a limit of 3, this shows "2/3". The limit is read fresh
            // from the user data each time.
            _countLabel.text = _GetTraningCount() + "/" + _GetMaxTraningCount();
        }

        private void _SetFinishedCount(int finishedCount)
        {
            SetBadgeNumber(finishedCount);
            // The text carries no number; the finished count appears only on the badge.
            _timeLabel.text = Localize.Get("mypage.traning_icon.finished");
        }

        /// <summary>
        /// The value is in milliseconds. Hours drop the days part, so 3725000 ms shows "1:02:05"
        /// and 65000 ms shows "1:05".
        /// </summary>
        private void _SetTraningTime(ulong traningtime)
        {
            // ulong.MaxValue is the no-occupied-slot result of _GetShortestTime; returning early
            // leaves the label's previous text in place.
            if (traningtime == ulong.MaxValue)
            {
                return;
            }
            _timeLabel.text = Localize.Get("mypage.traning_icon.remainning");
            var remaindTime = TimeSpan.FromMilliseconds(traningtime);
            // For 59999 ms, Hours and Minutes are both 0, so only "59" is appended.
            if (remaindTime.Hours > 0)
            {
                _timeLabel.text += string.Format("{0}:{1:D2}:{2:D2}", remaindTime.Hours, remaindTime.Minutes, remaindTime.Seconds);
            }
            else if (remaindTime.Minutes > 0)
            {
                _timeLabel.text += string.Format("{0}:{1:D2}", remaindTime.Minutes, remaindTime.Seconds);
            }
            else
            {
                _timeLabel.text += string.Format("{0}", remaindTime.Seconds);
            }
        }

        private int _GetFinishedCount()
        {
            if (_trainingUserlist == null)
            {
                return 0;
            }

            var count = 0;

            // Slots with no character are empty and are skipped in every count.
            foreach (var userTraining in _trainingUserlist)
            {
                if (string.IsNullOrEmpty(userTraining.characterId))
                {
                    continue;
                }
                // A slot counts as finished only when the helper reports exactly zero remaining.
                if (_GetRemaindTime(userTraining) == 0)
                {
                    ++count;
                }
            }

            return count;
        }

        private int _GetTraningCount()
        {
            if (_trainingUserlist == null)
            {
                return 0;
            }

            var count = 0;

            // Counts occupied slots whether they are finished or still running, so this is the
            // numerator of the count label.
            foreach (var userTraining in _trainingUserlist)
            {
                if (string.IsNullOrEmpty(userTraining.characterId))
                {
                    continue;
                }
                ++count;
            }

            return count;
        }

        private int _GetMaxTraningCount()
        {
            return DalnomexDataManager.GetUser().trainingLimit;
        }

        /// <summary>
        /// If every slot is empty this returns ulong.MaxValue; it is only called when the finished
        /// count is zero.
        /// </summary>
        private ulong _GetShortestTime()
        {
            // Starting at MaxValue lets the first occupied slot's time win the first Math.Min.
            // With remaining times of 5000 and 12000, the result is 5000.
            var time = ulong.MaxValue;
            foreach (var userTraining in _trainingUserlist)
            {
                if (string.IsNullOrEmpty(userTraining.characterId))
                {
                    continue;
                }
                var remaindTime = _GetRemaindTime(userTraining);
                time = Math.Min(time, remaindTime);
            }
            return time;
        }

        private ulong _GetRemaindTime(TrainingUserInfo userTraining)
        {
            // The remaining time depends on the menu list as well as the slot, so both lists
            // loaded by SetParameter are needed here.
            return Training.TrainingHelper.GetRemaindTime(_trainingMenuList, userTraining);
        }
    }
}

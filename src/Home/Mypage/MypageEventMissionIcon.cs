/*
 * Replaces the base icon's type-based click dispatch with a caller-supplied action that receives
 * the mission info last stored by SetView. SetView also shows the mission progress as a fraction.
 */
using System;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.Mypage
{
    public class MypageEventMissionIcon : MypageDisplayIcon
    {
        [SerializeField]
        private UILabel _progressLabel;

        private Action<MissionListEventInfo> _onClickAction;
        private MissionListEventInfo _info;

        protected override void OnClickPreTask()
        {
            // Without an action set, a tap does nothing.
            if (_onClickAction != null)
            {
                _onClickAction(_info);
            }
        }

        public void SetView(MissionListEventInfo info)
        {
            _info = info;

            // Item1 and Item2 of the progress tuple fill the two slots of the "common.frac"
            // template.
            _progressLabel.text = Localize.Get("common.frac", info.progress.Item1, info.progress.Item2);
        }

        public void SetOnClickAction(Action<MissionListEventInfo> action)
        {
            _onClickAction = action;
        }
    }
}

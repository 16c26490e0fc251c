using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Selects questGetDropRewardsList from a DalnomexResponseDto and gives it to the callback
    /// captured at construction. A null callback makes OnSuccess a no-op, and DebugResponse always
    /// returns null.
    /// </summary>
    public class QuestGetDropRewardsListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<QuestGetDropRewardsListResponseDto> _onSuccess;
        public QuestGetDropRewardsListResponse(System.Action<QuestGetDropRewardsListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback present, null data throws before the callback is invoked.
            if (_onSuccess != null) _onSuccess(data.questGetDropRewardsList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

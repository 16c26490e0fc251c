using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Passes missionProvideRewards out of a DalnomexResponseDto to the callback given at
    /// construction. A null callback makes OnSuccess do nothing, and DebugResponse always returns
    /// null.
    /// </summary>
    public class MissionProvideRewardsResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionProvideRewardsResponseDto> _onSuccess;
        public MissionProvideRewardsResponse(System.Action<MissionProvideRewardsResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data must be non-null whenever a callback is set, because the field is read before
            // the call.
            if (_onSuccess != null) _onSuccess(data.missionProvideRewards);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

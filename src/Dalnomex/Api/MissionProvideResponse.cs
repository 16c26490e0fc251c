using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Gives the missionProvide field of a DalnomexResponseDto to the stored callback. Without a
    /// callback OnSuccess does nothing, and DebugResponse always returns null.
    /// </summary>
    public class MissionProvideResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionProvideResponseDto> _onSuccess;
        public MissionProvideResponse(System.Action<MissionProvideResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback set, null data raises an exception here before the callback runs.
            if (_onSuccess != null) _onSuccess(data.missionProvide);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

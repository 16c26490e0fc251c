using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Selects missionGetReceivableCount from a DalnomexResponseDto and passes it to the callback
    /// captured at construction. A null callback makes OnSuccess do nothing, and DebugResponse
    /// always returns null.
    /// </summary>
    public class MissionGetReceivableCountResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionGetReceivableCountResponseDto> _onSuccess;
        public MissionGetReceivableCountResponse(System.Action<MissionGetReceivableCountResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback present, null data throws before the callback runs.
            if (_onSuccess != null) _onSuccess(data.missionGetReceivableCount);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

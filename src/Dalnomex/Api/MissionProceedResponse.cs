using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Passes the missionProceed part of a DalnomexResponseDto to the constructor's callback. A
    /// null callback makes OnSuccess a no-op, and DebugResponse always yields null.
    /// </summary>
    public class MissionProceedResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionProceedResponseDto> _onSuccess;
        public MissionProceedResponse(System.Action<MissionProceedResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data is dereferenced only when a callback is present, so null data throws only in
            // that case.
            if (_onSuccess != null) _onSuccess(data.missionProceed);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

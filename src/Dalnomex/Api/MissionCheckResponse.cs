using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Forwards the missionCheck field of a DalnomexResponseDto to the stored callback. OnSuccess
    /// skips the call when no callback was given, and DebugResponse always returns null.
    /// </summary>
    public class MissionCheckResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionCheckResponseDto> _onSuccess;
        public MissionCheckResponse(System.Action<MissionCheckResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data must be non-null when a callback is set, since missionCheck is read from it
            // first.
            if (_onSuccess != null) _onSuccess(data.missionCheck);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

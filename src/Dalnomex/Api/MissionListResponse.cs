using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Hands the missionList field of a DalnomexResponseDto to the stored callback. If no callback
    /// was given, OnSuccess does nothing; DebugResponse always returns null.
    /// </summary>
    public class MissionListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionListResponseDto> _onSuccess;
        public MissionListResponse(System.Action<MissionListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // Reading data.missionList throws when data is null and a callback is set.
            if (_onSuccess != null) _onSuccess(data.missionList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

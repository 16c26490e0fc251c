using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Forwards missionProvideAll from a DalnomexResponseDto to the callback supplied at
    /// construction. OnSuccess does nothing without a callback, and DebugResponse always returns
    /// null.
    /// </summary>
    public class MissionProvideAllResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MissionProvideAllResponseDto> _onSuccess;
        public MissionProvideAllResponse(System.Action<MissionProvideAllResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // When a callback is set, data must not be null; a null missionProvideAll is passed
            // through as is.
            if (_onSuccess != null) _onSuccess(data.missionProvideAll);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

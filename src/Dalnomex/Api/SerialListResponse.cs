using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Passes the serialList field of a DalnomexResponseDto to the stored callback. OnSuccess does
    /// nothing when the callback is null, and DebugResponse always returns null.
    /// </summary>
    public class SerialListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<SerialListResponseDto> _onSuccess;
        public SerialListResponse(System.Action<SerialListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback present, data must be non-null because serialList is read first.
            if (_onSuccess != null) _onSuccess(data.serialList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

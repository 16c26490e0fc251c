/*
 * Takes the shared DalnomexResponseDto returned for a "vrkaraokeStart" call and passes its
 * vrkaraokeStart member to the stored callback, skipping a null callback; DebugResponse returns
 * null.
 */
using TalsaRa.Proteus;
using System;

namespace Dalnomex.Api
{
    public class VrkaraokeStartResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<VrkaraokeStartResponseDto> _onSuccess;
        public VrkaraokeStartResponse(Action<VrkaraokeStartResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.vrkaraokeStart);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

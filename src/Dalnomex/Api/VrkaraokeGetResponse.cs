/*
 * Takes the shared DalnomexResponseDto returned for a "vrkaraokeGet" call and passes only its
 * vrkaraokeGet member to the stored callback, doing nothing when no callback was given;
 * DebugResponse provides no canned data.
 */
using TalsaRa.Proteus;
using System;

namespace Dalnomex.Api
{
    public class VrkaraokeGetResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<VrkaraokeGetResponseDto> _onSuccess;
        public VrkaraokeGetResponse(Action<VrkaraokeGetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.vrkaraokeGet);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

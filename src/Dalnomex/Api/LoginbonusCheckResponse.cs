/*
 * Extracts loginbonusCheck from a DalnomexResponseDto and gives it to the callback passed to the
 * constructor. Without a callback OnSuccess does nothing, and DebugResponse always returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class LoginbonusCheckResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<LoginbonusCheckResponseDto> _onSuccess;
        public LoginbonusCheckResponse(System.Action<LoginbonusCheckResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data is dereferenced only when a callback exists, so null data is harmless only in
            // that case.
            if (_onSuccess != null) _onSuccess(data.loginbonusCheck);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

/*
 * Hands the serialRegister part of a successful DalnomexResponseDto to the caller's callback. When
 * the callback is null, OnSuccess does nothing.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class SerialRegisterResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<SerialRegisterResponseDto> _onSuccess;

        public SerialRegisterResponse(Action<SerialRegisterResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.serialRegister);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}

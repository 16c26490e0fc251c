/*
 * Forwards the shopBp part of a successful DalnomexResponseDto to the stored callback, and skips
 * the call when no callback was given.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class ShopBpResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<ShopBpResponseDto> _onSuccess;

        public ShopBpResponse(Action<ShopBpResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.shopBp);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // Always returns null.
            return null;
        }
    }
}

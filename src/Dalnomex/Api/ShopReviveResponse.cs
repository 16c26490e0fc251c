/*
 * Forwards the shopRevive part of a successful DalnomexResponseDto to the stored callback.
 * Whenever a callback is set, data is dereferenced, so it must be non-null.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class ShopReviveResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<ShopReviveResponseDto> _onSuccess;

        public ShopReviveResponse(Action<ShopReviveResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.shopRevive);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // Always returns null.
            return null;
        }
    }
}

/*
 * Passes the shopExpandCard part of a successful DalnomexResponseDto to the caller's callback.
 * Without a callback, OnSuccess returns without touching data.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class ShopExpandCardResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<ShopExpandCardResponseDto> _onSuccess;

        public ShopExpandCardResponse(Action<ShopExpandCardResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.shopExpandCard);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}

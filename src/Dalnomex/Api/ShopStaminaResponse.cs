/*
 * Hands the shopStamina part of a successful DalnomexResponseDto to the caller's callback, and
 * does nothing when no callback was supplied.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class ShopStaminaResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<ShopStaminaResponseDto> _onSuccess;

        public ShopStaminaResponse(Action<ShopStaminaResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.shopStamina);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}

/*
 * Passes a successful result on by taking the userRedeemCode part of the shared response DTO and
 * invoking the stored callback with it.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class SerialNumberResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<SerialNumberResponseDto> _onSuccess;

        public SerialNumberResponse(Action<SerialNumberResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                // message is read before the callback runs, so a null userRedeemCode throws here
                // and the callback is never reached.
                Debug.Log("data:" + data.userRedeemCode.message);
                _onSuccess(data.userRedeemCode);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // Always returns null.
            return null;
        }
    }
}

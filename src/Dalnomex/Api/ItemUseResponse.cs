/*
 * Hands only the itemUse field of a DalnomexResponseDto to the stored callback. A null callback
 * turns OnSuccess into a no-op, and DebugResponse always yields null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class ItemUseResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<ItemUseResponseDto> _onSuccess;
        public ItemUseResponse(System.Action<ItemUseResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback set, a null data throws here; a null itemUse is passed on unchanged.
            if (_onSuccess != null) _onSuccess(data.itemUse);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

/*
 * Passes the itemList part of a DalnomexResponseDto on to the callback given at construction. With
 * a null callback OnSuccess does nothing, and DebugResponse always returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class ItemListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<ItemListResponseDto> _onSuccess;
        public ItemListResponse(System.Action<ItemListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data must be non-null whenever a callback is set, because its field is read before
            // the call.
            if (_onSuccess != null) _onSuccess(data.itemList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}

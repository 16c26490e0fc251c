/*
 * Forwards data.userPurchaseList, not a field named after the class, to the stored callback when
 * one is set. Otherwise the reply is ignored, and DebugResponse returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BillingListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<BillingListResponseDto> _onSuccess;
        // Constructor
        public BillingListResponse(Action<BillingListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.userPurchaseList);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}

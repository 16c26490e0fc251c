/*
 * Forwards data.apicachekeyRemove from a successful reply to the callback given at construction. A
 * null callback turns OnSuccess into a no-op, and DebugResponse returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ApicachekeyRemoveResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ApicachekeyRemoveResponseDto> _onSuccess;
        // Constructor
        public ApicachekeyRemoveResponse(Action<ApicachekeyRemoveResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.apicachekeyRemove);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}

/*
 * On success, passes data.apicachekeyGet to the stored callback. If no callback was given, the
 * reply is dropped without reading that field. DebugResponse returns null.
 */
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class ApicachekeyGetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
        private Action<ApicachekeyGetResponseDto> _onSuccess;
        // Constructor
        public ApicachekeyGetResponse(Action<ApicachekeyGetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
		public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
				_onSuccess(data.apicachekeyGet);
            }
        }
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}

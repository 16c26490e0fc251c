/*
 * Fetches the API cache key with one request started from the constructor; the response stays
 * available through apicacheKeyData.
 */
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	public class ApicachekeyGetConnection : AbstractDalnomexApiConnection<ApicachekeyGetResponseDto>
	{
		public ApicachekeyGetConnection(ConnectionSuccess connectionSuccess) : base(connectionSuccess)
		{
			AddApiMethod(ApicachekeyGetRequest.CreateAPI(dto => { _ResponseDto = dto; }));
			Execute(true);
		}
		public ApicachekeyGetResponseDto apicacheKeyData
		{
			get{
				return _ResponseDto;
			}
		}
	}
}

/*
 * Sends one cache-key removal request, started from the constructor, and keeps the response in
 * _ResponseDto.
 */
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	public class ApicachekeyRemoveConnection : AbstractDalnomexApiConnection<ApicachekeyRemoveResponseDto>
	{
		public ApicachekeyRemoveConnection(ConnectionSuccess connectionSuccess) : base(connectionSuccess)
		{
			AddApiMethod(ApicachekeyRemoveRequest.CreateAPI(dto => { _ResponseDto = dto; }));
			Execute(false);
		}
	}
}

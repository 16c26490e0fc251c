/*
 * Registers a purchase for the given product id in one request and stores the response in
 * _ResponseDto. It sets no update flags, calls Execute with both arguments false, and keeps the
 * base Connection.
 */
using UnityEngine;

namespace Network
{
	public class ChargeAndappRegisterConnection : AbstractDalnomexApiConnection<Dalnomex.Api.ChargeAndappRegisterResponseDto> {
		public ChargeAndappRegisterConnection(string productId, AbstractDalnomexApiConnection<Dalnomex.Api.ChargeAndappRegisterResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.ChargeAndappRegisterRequest.CreateAPI(productId, (Dalnomex.Api.ChargeAndappRegisterResponseDto dto) => {
				_ResponseDto = dto;
			}, 0));

			Execute (false, false);
		}
	}

}

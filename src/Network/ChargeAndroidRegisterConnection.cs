/*
 * Registers a purchase for the given product id in one request and stores the response in
 * _ResponseDto. It sets no update flags, calls Execute with both arguments false, and keeps the
 * base Connection.
 */
using UnityEngine;

namespace Network
{
	public class ChargeAndroidRegisterConnection : AbstractDalnomexApiConnection<Dalnomex.Api.ChargeAndroidRegisterResponseDto> {
		public ChargeAndroidRegisterConnection(string productId, AbstractDalnomexApiConnection<Dalnomex.Api.ChargeAndroidRegisterResponseDto>.ConnectionSuccess OnSuccess) : base (OnSuccess)
		{
			AddApiMethod(Dalnomex.Api.ChargeAndroidRegisterRequest.CreateAPI(productId, (Dalnomex.Api.ChargeAndroidRegisterResponseDto dto) => {
				_ResponseDto = dto;
			}, 0));

			Execute (false, false);
		}
	}
}

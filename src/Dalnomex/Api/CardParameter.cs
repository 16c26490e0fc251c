/*
 * Fetches the "card_parameter" master table. CreateAPI builds a request from the cached dto's hash
 * and a response that keeps that dto and the callback, then wraps both in one ApiMethod typed on
 * DalnomexResponseDto. On success only the card_parameter section of the reply reaches the
 * callback.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardParameterRequest : MasterRequest {
		public MasterCardParameterRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// Sent as "key" in the request body, under the same name as the reply field read in
		/// OnSuccess.
		/// </summary>
		public override string key { get { return "card_parameter"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardParameterMasterResponseDto dto, Action<CardParameterMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardParameterRequest(dto.hash);
			var masterResponse = new MasterCardParameterResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardParameterResponse : MasterResponse<CardParameterMasterResponseDto> {
		public MasterCardParameterResponse(CardParameterMasterResponseDto dto, Action<CardParameterMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CardParameterMasterResponseDto json = data.card_parameter;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardParameterMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

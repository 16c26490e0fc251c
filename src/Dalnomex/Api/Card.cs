/*
 * Fetches the "card" master table through the masterGet method. CreateAPI pairs a request that
 * carries the cached dto's hash with a response that hands the returned section to a callback. The
 * response keeps the caller's dto by reference, so OnMasterUpdated writes new data straight into
 * that object.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardRequest : MasterRequest {
		public MasterCardRequest(string hash) : base(hash) {
		}
		public override string key { get { return "card"; } }

		/// <summary>
		/// dto must be non-null because its hash is read here; a null hash is sent as an empty
		/// string by MasterRequest.body.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardMasterResponseDto dto, Action<CardMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardRequest(dto.hash);
			var masterResponse = new MasterCardResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardResponse : MasterResponse<CardMasterResponseDto> {
		public MasterCardResponse(CardMasterResponseDto dto, Action<CardMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CardMasterResponseDto json = data.card;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

/*
 * Fetches the "exchange" master table. CreateAPI reads the hash from the cached dto, creates the
 * matching request and response, and bundles them into an ApiMethod. OnSuccess gives the callback
 * the reply's exchange section, and OnMasterUpdated writes new data into the cached dto.
 */
using System;
using TalsaRa.Proteus;
using Dalnomex.Api;

namespace Dalnomex.Api {
	public class MasterExchangeRequest : MasterRequest {
		public MasterExchangeRequest(string hash) : base(hash) {
		}
		public override string key { get { return "exchange"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(ExchangeMasterResponseDto dto, Action<ExchangeMasterResponseDto> onSuccess) {
			var masterRequest = new MasterExchangeRequest(dto.hash);
			var masterResponse = new MasterExchangeResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterExchangeResponse : MasterResponse<ExchangeMasterResponseDto> {
		public MasterExchangeResponse(ExchangeMasterResponseDto dto, Action<ExchangeMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		/// <summary>
		/// The callback gets the reply's own object, not the dto held in currentDto.
		/// </summary>
		public override void OnSuccess(DalnomexResponseDto data) {
			ExchangeMasterResponseDto json = data.exchange;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(ExchangeMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

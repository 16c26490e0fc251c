/*
 * Wraps the "exchange_material" master table in a masterGet call. The request body holds the key
 * and the dto's hash, sent as an empty string when null. The response hands the exchange_material
 * section of the reply to the callback, skips the call when the callback is null, and can copy new
 * data into the dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterExchangeMaterialRequest : MasterRequest {
		public MasterExchangeMaterialRequest(string hash) : base(hash) {
		}
		public override string key { get { return "exchange_material"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(ExchangeMaterialMasterResponseDto dto, Action<ExchangeMaterialMasterResponseDto> onSuccess) {
			var masterRequest = new MasterExchangeMaterialRequest(dto.hash);
			var masterResponse = new MasterExchangeMaterialResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterExchangeMaterialResponse : MasterResponse<ExchangeMaterialMasterResponseDto> {
		public MasterExchangeMaterialResponse(ExchangeMaterialMasterResponseDto dto, Action<ExchangeMaterialMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			ExchangeMaterialMasterResponseDto json = data.exchange_material;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// Only data is replaced; hash and saved are left untouched.
		/// </summary>
		protected override void OnMasterUpdated(ExchangeMaterialMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

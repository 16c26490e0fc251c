/*
 * Requests the "gacha_series" master table via masterGet. The request sends the key with the dto's
 * hash. The response, built from the same dto, passes the gacha_series section of the reply to the
 * callback and lets OnMasterUpdated overwrite the dto's data in place.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterGachaSeriesRequest : MasterRequest {
		public MasterGachaSeriesRequest(string hash) : base(hash) {
		}
		public override string key { get { return "gacha_series"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(GachaSeriesMasterResponseDto dto, Action<GachaSeriesMasterResponseDto> onSuccess) {
			var masterRequest = new MasterGachaSeriesRequest(dto.hash);
			var masterResponse = new MasterGachaSeriesResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterGachaSeriesResponse : MasterResponse<GachaSeriesMasterResponseDto> {
		public MasterGachaSeriesResponse(GachaSeriesMasterResponseDto dto, Action<GachaSeriesMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			GachaSeriesMasterResponseDto json = data.gacha_series;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// The write goes to the object given to CreateAPI, so its holder sees the change.
		/// </summary>
		protected override void OnMasterUpdated(GachaSeriesMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

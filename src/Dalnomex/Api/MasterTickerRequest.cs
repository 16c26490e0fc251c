using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterTickerRequest : MasterRequest {
		public MasterTickerRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "ticker" key names the table; the response reads data.ticker to match.
		/// </summary>
		public override string key { get { return "ticker"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(TickerMasterResponseDto dto, Action<TickerMasterResponseDto> onSuccess) {
			var masterRequest = new MasterTickerRequest(dto.hash);
			var masterResponse = new MasterTickerResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterTickerResponse : MasterResponse<TickerMasterResponseDto> {
		public MasterTickerResponse(TickerMasterResponseDto dto, Action<TickerMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			TickerMasterResponseDto json = data.ticker;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(TickerMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterStageRequest : MasterRequest {
		public MasterStageRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "stage" key names the table; the response reads data.stage to match.
		/// </summary>
		public override string key { get { return "stage"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(StageMasterResponseDto dto, Action<StageMasterResponseDto> onSuccess) {
			var masterRequest = new MasterStageRequest(dto.hash);
			var masterResponse = new MasterStageResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterStageResponse : MasterResponse<StageMasterResponseDto> {
		public MasterStageResponse(StageMasterResponseDto dto, Action<StageMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			StageMasterResponseDto json = data.stage;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(StageMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

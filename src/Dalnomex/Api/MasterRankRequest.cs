using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterRankRequest : MasterRequest {
		public MasterRankRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "rank" key names the table; the response reads data.rank to match.
		/// </summary>
		public override string key { get { return "rank"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(RankMasterResponseDto dto, Action<RankMasterResponseDto> onSuccess) {
			var masterRequest = new MasterRankRequest(dto.hash);
			var masterResponse = new MasterRankResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterRankResponse : MasterResponse<RankMasterResponseDto> {
		public MasterRankResponse(RankMasterResponseDto dto, Action<RankMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			RankMasterResponseDto json = data.rank;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(RankMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

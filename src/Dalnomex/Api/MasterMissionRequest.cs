using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMissionRequest : MasterRequest {
		public MasterMissionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mission" key names the table; the response reads data.mission to match.
		/// </summary>
		public override string key { get { return "mission"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MissionMasterResponseDto dto, Action<MissionMasterResponseDto> onSuccess) {
			var masterRequest = new MasterMissionRequest(dto.hash);
			var masterResponse = new MasterMissionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMissionResponse : MasterResponse<MissionMasterResponseDto> {
		public MasterMissionResponse(MissionMasterResponseDto dto, Action<MissionMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			MissionMasterResponseDto json = data.mission;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MissionMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

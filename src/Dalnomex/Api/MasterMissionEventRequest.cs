using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMissionEventRequest : MasterRequest {
		public MasterMissionEventRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mission_event" key names the table; the response reads data.mission_event to match.
		/// </summary>
		public override string key { get { return "mission_event"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MissionEventMasterResponseDto dto, Action<MissionEventMasterResponseDto> onSuccess) {
			var masterRequest = new MasterMissionEventRequest(dto.hash);
			var masterResponse = new MasterMissionEventResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMissionEventResponse : MasterResponse<MissionEventMasterResponseDto> {
		public MasterMissionEventResponse(MissionEventMasterResponseDto dto, Action<MissionEventMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			MissionEventMasterResponseDto json = data.mission_event;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MissionEventMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

/*
 * Fetches the "ec_mission" master data via masterGet. The request sends the key and the hash from
 * the caller's dto. The response forwards the ec_mission part of the combined reply to the
 * callback and keeps the dto, so OnMasterUpdated can swap in new data.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterEcMissionRequest : MasterRequest {
		public MasterEcMissionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// Same name as the reply field that OnSuccess reads.
		/// </summary>
		public override string key { get { return "ec_mission"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(EcMissionMasterResponseDto dto, Action<EcMissionMasterResponseDto> onSuccess) {
			var masterRequest = new MasterEcMissionRequest(dto.hash);
			var masterResponse = new MasterEcMissionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterEcMissionResponse : MasterResponse<EcMissionMasterResponseDto> {
		public MasterEcMissionResponse(EcMissionMasterResponseDto dto, Action<EcMissionMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			EcMissionMasterResponseDto json = data.ec_mission;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(EcMissionMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

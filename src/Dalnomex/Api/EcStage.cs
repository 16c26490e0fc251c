/*
 * Loads the "ec_stage" master table. CreateAPI builds the request and the response: the request
 * holds only the hash, and the response holds the dto and the callback. After the call, OnSuccess
 * takes ec_stage out of the reply and passes it on, and OnMasterUpdated copies its data into the
 * stored dto.
 */
using System;
using TalsaRa.Proteus;
using Dalnomex.Api;

namespace Dalnomex.Api {
	public class MasterEcStageRequest : MasterRequest {
		public MasterEcStageRequest(string hash) : base(hash) {
		}
		public override string key { get { return "ec_stage"; } }

		/// <summary>
		/// A null or empty hash on dto is still sent, as an empty string.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(EcStageMasterResponseDto dto, Action<EcStageMasterResponseDto> onSuccess) {
			var masterRequest = new MasterEcStageRequest(dto.hash);
			var masterResponse = new MasterEcStageResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterEcStageResponse : MasterResponse<EcStageMasterResponseDto> {
		public MasterEcStageResponse(EcStageMasterResponseDto dto, Action<EcStageMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			EcStageMasterResponseDto json = data.ec_stage;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(EcStageMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

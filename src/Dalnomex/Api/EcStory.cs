/*
 * Requests the "ec_story" master data with the shared masterGet method. The response keeps the dto
 * passed to CreateAPI by reference, together with the callback. It forwards the ec_story section
 * on success and replaces that dto's data when OnMasterUpdated runs.
 */
using System;
using TalsaRa.Proteus;
using Dalnomex.Api;

namespace Dalnomex.Api {
	public class MasterEcStoryRequest : MasterRequest {
		public MasterEcStoryRequest(string hash) : base(hash) {
		}
		public override string key { get { return "ec_story"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(EcStoryMasterResponseDto dto, Action<EcStoryMasterResponseDto> onSuccess) {
			var masterRequest = new MasterEcStoryRequest(dto.hash);
			var masterResponse = new MasterEcStoryResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterEcStoryResponse : MasterResponse<EcStoryMasterResponseDto> {
		public MasterEcStoryResponse(EcStoryMasterResponseDto dto, Action<EcStoryMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		/// <summary>
		/// Returns a new reply object that this method leaves unfilled.
		/// </summary>
		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			EcStoryMasterResponseDto json = data.ec_story;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(EcStoryMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

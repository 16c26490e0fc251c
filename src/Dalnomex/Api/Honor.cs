/*
 * Loads the "honor" master table through masterGet. The request holds just the hash, while the
 * response holds the dto and the callback. On success the honor section of the reply goes to the
 * callback, and OnMasterUpdated moves new data into the stored dto.
 */
using System;
using TalsaRa.Proteus;
using Dalnomex.Api;

namespace Dalnomex.Api {
	public class MasterHonorRequest : MasterRequest {
		public MasterHonorRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// Matches the name of the reply field read in OnSuccess.
		/// </summary>
		public override string key { get { return "honor"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(HonorMasterResponseDto dto, Action<HonorMasterResponseDto> onSuccess) {
			var masterRequest = new MasterHonorRequest(dto.hash);
			var masterResponse = new MasterHonorResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterHonorResponse : MasterResponse<HonorMasterResponseDto> {
		public MasterHonorResponse(HonorMasterResponseDto dto, Action<HonorMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			HonorMasterResponseDto json = data.honor;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(HonorMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

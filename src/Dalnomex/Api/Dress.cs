/*
 * Loads the "dress" master data through masterGet. CreateAPI turns the cached dto into a request
 * keyed "dress" with its hash, and into a response that hands the reply's dress section to the
 * callback. OnMasterUpdated updates the cached dto in place.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterDressRequest : MasterRequest {
		public MasterDressRequest(string hash) : base(hash) {
		}
		public override string key { get { return "dress"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(DressMasterResponseDto dto, Action<DressMasterResponseDto> onSuccess) {
			var masterRequest = new MasterDressRequest(dto.hash);
			var masterResponse = new MasterDressResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterDressResponse : MasterResponse<DressMasterResponseDto> {
		public MasterDressResponse(DressMasterResponseDto dto, Action<DressMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			DressMasterResponseDto json = data.dress;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// currentDto is the dto passed to CreateAPI, so this write is visible to whoever holds it.
		/// </summary>
		protected override void OnMasterUpdated(DressMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

/*
 * Requests the "inherence" master data. CreateAPI reads dto.hash for the request, keeps the dto
 * and the callback in the response, and returns both as one ApiMethod. OnSuccess extracts the
 * inherence section from the reply and passes it to the callback if one was given.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterInherenceRequest : MasterRequest {
		public MasterInherenceRequest(string hash) : base(hash) {
		}
		public override string key { get { return "inherence"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(InherenceMasterResponseDto dto, Action<InherenceMasterResponseDto> onSuccess) {
			var masterRequest = new MasterInherenceRequest(dto.hash);
			var masterResponse = new MasterInherenceResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterInherenceResponse : MasterResponse<InherenceMasterResponseDto> {
		public MasterInherenceResponse(InherenceMasterResponseDto dto, Action<InherenceMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			InherenceMasterResponseDto json = data.inherence;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// Replaces only data; hash and saved remain as before.
		/// </summary>
		protected override void OnMasterUpdated(InherenceMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

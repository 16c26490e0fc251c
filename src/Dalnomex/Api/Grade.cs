/*
 * Fetches the "grade" master data. CreateAPI builds the request from the cached dto's hash and the
 * response from that dto and the callback, and returns them as one ApiMethod. OnSuccess hands the
 * reply's grade section to the callback.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterGradeRequest : MasterRequest {
		public MasterGradeRequest(string hash) : base(hash) {
		}
		public override string key { get { return "grade"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(GradeMasterResponseDto dto, Action<GradeMasterResponseDto> onSuccess) {
			var masterRequest = new MasterGradeRequest(dto.hash);
			var masterResponse = new MasterGradeResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterGradeResponse : MasterResponse<GradeMasterResponseDto> {
		public MasterGradeResponse(GradeMasterResponseDto dto, Action<GradeMasterResponseDto> onSuccess) { 
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		/// <summary>
		/// Nothing is forwarded when the callback is null.
		/// </summary>
		public override void OnSuccess(DalnomexResponseDto data) {
			GradeMasterResponseDto json = data.grade;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		/// <summary>
		/// Copies only the data field into the cached dto.
		/// </summary>
		protected override void OnMasterUpdated(GradeMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

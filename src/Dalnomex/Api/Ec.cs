/*
 * Requests the "ec" master table. CreateAPI builds the request from the dto's hash and the
 * response from the dto and the callback, and returns both as one ApiMethod. OnSuccess passes the
 * reply's ec section to the callback when one exists.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterEcRequest : MasterRequest {
		public MasterEcRequest(string hash) : base(hash) {
		}
		public override string key { get { return "ec"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(EcMasterResponseDto dto, Action<EcMasterResponseDto> onSuccess) {
			var masterRequest = new MasterEcRequest(dto.hash);
			var masterResponse = new MasterEcResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterEcResponse : MasterResponse<EcMasterResponseDto> {
		public MasterEcResponse(EcMasterResponseDto dto, Action<EcMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			EcMasterResponseDto json = data.ec;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// Only the data field is replaced; the hash stays as it was.
		/// </summary>
		protected override void OnMasterUpdated(EcMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

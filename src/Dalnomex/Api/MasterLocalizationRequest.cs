using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterLocalizationRequest : MasterRequest {
		public MasterLocalizationRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "localization" key names the table; the response reads data.localization to match.
		/// </summary>
		public override string key { get { return "localization"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(LocalizationMasterResponseDto dto, Action<LocalizationMasterResponseDto> onSuccess) {
			var masterRequest = new MasterLocalizationRequest(dto.hash);
			var masterResponse = new MasterLocalizationResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterLocalizationResponse : MasterResponse<LocalizationMasterResponseDto> {
		public MasterLocalizationResponse(LocalizationMasterResponseDto dto, Action<LocalizationMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			LocalizationMasterResponseDto json = data.localization;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(LocalizationMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterSettingsRequest : MasterRequest {
		public MasterSettingsRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "settings" key names the table; the response reads data.settings to match.
		/// </summary>
		public override string key { get { return "settings"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(SettingsMasterResponseDto dto, Action<SettingsMasterResponseDto> onSuccess) {
			var masterRequest = new MasterSettingsRequest(dto.hash);
			var masterResponse = new MasterSettingsResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterSettingsResponse : MasterResponse<SettingsMasterResponseDto> {
		public MasterSettingsResponse(SettingsMasterResponseDto dto, Action<SettingsMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			SettingsMasterResponseDto json = data.settings;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(SettingsMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

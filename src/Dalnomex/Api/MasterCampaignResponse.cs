/*
 * Handles a masterGet reply with a campaign section. OnSuccess passes that section to the
 * callback, and OnMasterUpdated copies new data into the dto held since construction.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCampaignResponse : MasterResponse<CampaignMasterResponseDto> {
		public MasterCampaignResponse(CampaignMasterResponseDto dto, Action<CampaignMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CampaignMasterResponseDto json = data.campaign;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CampaignMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

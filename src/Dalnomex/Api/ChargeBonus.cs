/*
 * Fetches the "charge_bonus" master table. The request built by CreateAPI takes only the dto's
 * hash, while the response keeps the dto reference and the callback. OnSuccess reads charge_bonus
 * from the reply, and OnMasterUpdated moves its data field into the stored dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterChargeBonusRequest : MasterRequest {
		public MasterChargeBonusRequest(string hash) : base(hash) {
		}
		public override string key { get { return "charge_bonus"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(ChargeBonusMasterResponseDto dto, Action<ChargeBonusMasterResponseDto> onSuccess) {
			var masterRequest = new MasterChargeBonusRequest(dto.hash);
			var masterResponse = new MasterChargeBonusResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterChargeBonusResponse : MasterResponse<ChargeBonusMasterResponseDto> {
		public MasterChargeBonusResponse(ChargeBonusMasterResponseDto dto, Action<ChargeBonusMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		/// <summary>
		/// With no callback set, the reply section is not passed anywhere.
		/// </summary>
		public override void OnSuccess(DalnomexResponseDto data) {
			ChargeBonusMasterResponseDto json = data.charge_bonus;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(ChargeBonusMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

/*
 * Requests the "card_exp" master table via masterGet and routes the reply's card_exp section to a
 * callback. CreateAPI reads the hash from the dto it is given and stores that same dto in the
 * response for later updates.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardExpRequest : MasterRequest {
		public MasterCardExpRequest(string hash) : base(hash) {
		}
		public override string key { get { return "card_exp"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardExpMasterResponseDto dto, Action<CardExpMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardExpRequest(dto.hash);
			var masterResponse = new MasterCardExpResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardExpResponse : MasterResponse<CardExpMasterResponseDto> {
		public MasterCardExpResponse(CardExpMasterResponseDto dto, Action<CardExpMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		/// <summary>
		/// The callback receives the reply's section object itself, not the dto held in currentDto.
		/// </summary>
		public override void OnSuccess(DalnomexResponseDto data) {
			CardExpMasterResponseDto json = data.card_exp;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardExpMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

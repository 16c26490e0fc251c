/*
 * Builds a masterGet call for the "card_evolution" master data. The request sends the key plus the
 * hash held by the caller's dto, and the paired response passes the card_evolution section of the
 * reply to the supplied callback. OnMasterUpdated only replaces currentDto.data, so its hash and
 * saved flag stay as they were.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardEvolutionRequest : MasterRequest {
		public MasterCardEvolutionRequest(string hash) : base(hash) {
		}
		public override string key { get { return "card_evolution"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardEvolutionMasterResponseDto dto, Action<CardEvolutionMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardEvolutionRequest(dto.hash);
			var masterResponse = new MasterCardEvolutionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardEvolutionResponse : MasterResponse<CardEvolutionMasterResponseDto> {
		public MasterCardEvolutionResponse(CardEvolutionMasterResponseDto dto, Action<CardEvolutionMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		/// <summary>
		/// A null callback is allowed; the section is then read and dropped.
		/// </summary>
		public override void OnSuccess(DalnomexResponseDto data) {
			CardEvolutionMasterResponseDto json = data.card_evolution;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardEvolutionMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

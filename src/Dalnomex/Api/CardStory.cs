/*
 * Loads the "card_story" master data via the shared masterGet method. The response object holds
 * the caller's dto by reference along with the callback. OnSuccess hands the reply's card_story
 * section to that callback, and OnMasterUpdated overwrites currentDto.data, so the caller's object
 * sees the new data.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardStoryRequest : MasterRequest {
		public MasterCardStoryRequest(string hash) : base(hash) {
		}
		public override string key { get { return "card_story"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardStoryMasterResponseDto dto, Action<CardStoryMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardStoryRequest(dto.hash);
			var masterResponse = new MasterCardStoryResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardStoryResponse : MasterResponse<CardStoryMasterResponseDto> {
		public MasterCardStoryResponse(CardStoryMasterResponseDto dto, Action<CardStoryMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		/// <summary>
		/// Builds a new reply object; this method fills in none of its fields.
		/// </summary>
		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CardStoryMasterResponseDto json = data.card_story;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardStoryMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

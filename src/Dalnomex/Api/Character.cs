/*
 * Requests the "character" master table. CreateAPI reads the hash from the given dto, builds the
 * request and the response, and returns them together as one ApiMethod. When the reply arrives,
 * OnSuccess pulls out the character section and passes it on if a callback was given.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCharacterRequest : MasterRequest {
		public MasterCharacterRequest(string hash) : base(hash) {
		}
		public override string key { get { return "character"; } }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(CharacterMasterResponseDto dto, Action<CharacterMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCharacterRequest(dto.hash);
			var masterResponse = new MasterCharacterResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCharacterResponse : MasterResponse<CharacterMasterResponseDto> {
		public MasterCharacterResponse(CharacterMasterResponseDto dto, Action<CharacterMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CharacterMasterResponseDto json = data.character;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		/// <summary>
		/// Replaces the data reference only; hash and saved on currentDto stay unchanged.
		/// </summary>
		protected override void OnMasterUpdated(CharacterMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

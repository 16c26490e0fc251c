/*
 * Wraps the "character_story" master table in a masterGet call. The request body carries the key
 * and the cached hash, and the base class turns a null hash into an empty string. The response
 * forwards the reply's character_story section to the callback and can copy fresh data into the
 * dto it was built with.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCharacterStoryRequest : MasterRequest {
		public MasterCharacterStoryRequest(string hash) : base(hash) {
		}
		public override string key { get { return "character_story"; } }

		/// <summary>
		/// Throws on a null dto, since dto.hash is read before anything else.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(CharacterStoryMasterResponseDto dto, Action<CharacterStoryMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCharacterStoryRequest(dto.hash);
			var masterResponse = new MasterCharacterStoryResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCharacterStoryResponse : MasterResponse<CharacterStoryMasterResponseDto> {
		public MasterCharacterStoryResponse(CharacterStoryMasterResponseDto dto, Action<CharacterStoryMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CharacterStoryMasterResponseDto json = data.character_story;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CharacterStoryMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

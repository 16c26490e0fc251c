/*
 * Fetches the sub-character motion master table against a cached copy. CreateAPI builds the
 * request from the cached dto's hash and gives the same dto object to the response, which
 * OnMasterUpdated later changes in place. OnSuccess itself only passes
 * data.mypage_sub_character_motion to the callback.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageSubCharacterMotionRequest : MasterRequest {
		public MasterMypageSubCharacterMotionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_sub_character_motion" key names the table; the response reads data.mypage_sub_character_motion to match.
		/// </summary>
		public override string key { get { return "mypage_sub_character_motion"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageSubCharacterMotionMasterResponseDto dto, Action<MypageSubCharacterMotionMasterResponseDto> onSuccess) {
			// dto must not be null, because dto.hash is read here before either object is built.
			var masterRequest = new MasterMypageSubCharacterMotionRequest(dto.hash);
			var masterResponse = new MasterMypageSubCharacterMotionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageSubCharacterMotionResponse : MasterResponse<MypageSubCharacterMotionMasterResponseDto> {
		public MasterMypageSubCharacterMotionResponse(MypageSubCharacterMotionMasterResponseDto dto, Action<MypageSubCharacterMotionMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			// Returns an empty object, not null as the plain responses in this folder do.
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			MypageSubCharacterMotionMasterResponseDto json = data.mypage_sub_character_motion;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageSubCharacterMotionMasterResponseDto data) {
			// Only data is replaced; the cached dto keeps its old hash.
			currentDto.data = data.data;
		}
	}
}

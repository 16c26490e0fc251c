/*
 * Fetches the mypage_reaction_motion master table against a cached copy. CreateAPI sends the
 * cached hash and gives the response the same dto instance. When OnMasterUpdated runs, it replaces
 * that dto's data in place, and OnSuccess hands the body's mypage_reaction_motion member to the
 * callback.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageReactionMotionRequest : MasterRequest {
		public MasterMypageReactionMotionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_reaction_motion" key names the table; the response reads data.mypage_reaction_motion to match.
		/// </summary>
		public override string key { get { return "mypage_reaction_motion"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageReactionMotionMasterResponseDto dto, Action<MypageReactionMotionMasterResponseDto> onSuccess) {
			// dto.hash is read here, so passing a null dto throws before any request is built.
			var masterRequest = new MasterMypageReactionMotionRequest(dto.hash);
			var masterResponse = new MasterMypageReactionMotionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageReactionMotionResponse : MasterResponse<MypageReactionMotionMasterResponseDto> {
		public MasterMypageReactionMotionResponse(MypageReactionMotionMasterResponseDto dto, Action<MypageReactionMotionMasterResponseDto> onSuccess) {
			// The response keeps a reference to the cached dto rather than a new object, so the
			// caller sees the update made by OnMasterUpdated.
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			// A new DalnomexResponseDto has every member null, so OnSuccess called with this body
			// gives the callback null.
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			// The callback receives the body's member, which may be null, rather than the
			// refreshed currentDto.
			MypageReactionMotionMasterResponseDto json = data.mypage_reaction_motion;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageReactionMotionMasterResponseDto data) {
			// Only the data member is overwritten; the dto's hash and any other members are left
			// untouched.
			currentDto.data = data.data;
		}
	}
}

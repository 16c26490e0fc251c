/*
 * Fetches the mypage_login_motion master table against a cached copy. CreateAPI builds the request
 * from the cached dto's hash and gives the response that same dto. When OnMasterUpdated runs, it
 * writes the new data into that dto, while OnSuccess pulls the table out of the shared response
 * body and passes it to the callback.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageLoginMotionRequest : MasterRequest {
		public MasterMypageLoginMotionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_login_motion" key names the table; the response reads data.mypage_login_motion to match.
		/// </summary>
		public override string key { get { return "mypage_login_motion"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageLoginMotionMasterResponseDto dto, Action<MypageLoginMotionMasterResponseDto> onSuccess) {
			// dto must not be null, because its hash is read here before anything else happens.
			var masterRequest = new MasterMypageLoginMotionRequest(dto.hash);
			var masterResponse = new MasterMypageLoginMotionResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageLoginMotionResponse : MasterResponse<MypageLoginMotionMasterResponseDto> {
		public MasterMypageLoginMotionResponse(MypageLoginMotionMasterResponseDto dto, Action<MypageLoginMotionMasterResponseDto> onSuccess) {
			// The response holds the caller's own dto object, so the update in OnMasterUpdated
			// reaches everyone who holds that reference.
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			// The callback receives the table from the body, not currentDto; if the body lacks
			// this member, as in the empty DebugResponse, the callback gets null.
			MypageLoginMotionMasterResponseDto json = data.mypage_login_motion;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageLoginMotionMasterResponseDto data) {
			// Only data is copied; currentDto keeps its own hash and any other members.
			currentDto.data = data.data;
		}
	}
}

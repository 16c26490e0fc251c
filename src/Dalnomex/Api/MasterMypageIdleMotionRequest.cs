/*
 * Fetches the mypage idle motion master table. The request passes the held dto's hash to
 * MasterRequest, and the response holds that dto and the callback. A successful reply hands its
 * mypage_idle_motion table to the callback, and a master update copies the new rows into the held
 * dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageIdleMotionRequest : MasterRequest {
		public MasterMypageIdleMotionRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_idle_motion" key names the table; the response reads data.mypage_idle_motion to match.
		/// </summary>
		public override string key { get { return "mypage_idle_motion"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageIdleMotionMasterResponseDto dto, Action<MypageIdleMotionMasterResponseDto> onSuccess) {
			var masterRequest = new MasterMypageIdleMotionRequest(dto.hash);
			var masterResponse = new MasterMypageIdleMotionResponse(dto, onSuccess);
			// The request and the response are paired in a single ApiMethod, which is what the
			// caller receives.
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageIdleMotionResponse : MasterResponse<MypageIdleMotionMasterResponseDto> {
		public MasterMypageIdleMotionResponse(MypageIdleMotionMasterResponseDto dto, Action<MypageIdleMotionMasterResponseDto> onSuccess) {
			currentDto = dto;
			// The callback may be null; OnSuccess checks for that before calling it.
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			// This returns a new DalnomexResponseDto with none of its fields set here.
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			MypageIdleMotionMasterResponseDto json = data.mypage_idle_motion;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageIdleMotionMasterResponseDto data) {
			// Only the rows are swapped in, so code holding the caller's dto sees them without
			// fetching it again.
			currentDto.data = data.data;
		}
	}
}

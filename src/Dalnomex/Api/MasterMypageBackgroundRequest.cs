/*
 * Fetches the mypage background master table. The request is built from the hash of the held dto,
 * and the response is built around that same dto. On success the response returns the received
 * table to the callback, and on a master update it copies the new rows into the held dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageBackgroundRequest : MasterRequest {
		public MasterMypageBackgroundRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_background" key names the table; the response reads data.mypage_background to match.
		/// </summary>
		public override string key { get { return "mypage_background"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageBackgroundMasterResponseDto dto, Action<MypageBackgroundMasterResponseDto> onSuccess) {
			var masterRequest = new MasterMypageBackgroundRequest(dto.hash);
			var masterResponse = new MasterMypageBackgroundResponse(dto, onSuccess);
			// The request and the response are built separately and joined only in this ApiMethod.
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageBackgroundResponse : MasterResponse<MypageBackgroundMasterResponseDto> {
		public MasterMypageBackgroundResponse(MypageBackgroundMasterResponseDto dto, Action<MypageBackgroundMasterResponseDto> onSuccess) {
			// currentDto is the caller's dto itself, not a copy; OnMasterUpdated later writes into
			// this object.
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			// The callback receives the dto from this response, not currentDto.
			MypageBackgroundMasterResponseDto json = data.mypage_background;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageBackgroundMasterResponseDto data) {
			// Only data is assigned; the other fields of currentDto are left untouched here.
			currentDto.data = data.data;
		}
	}
}

/*
 * Fetches the mypage idle voice master table. The request carries the held dto's hash, and the
 * response holds the same dto along with the success callback. A reply passes its
 * mypage_idle_voice table to the callback, and a master update writes the new rows into the held
 * dto.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterMypageIdleVoiceRequest : MasterRequest {
		public MasterMypageIdleVoiceRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "mypage_idle_voice" key names the table; the response reads data.mypage_idle_voice to match.
		/// </summary>
		public override string key { get { return "mypage_idle_voice"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(MypageIdleVoiceMasterResponseDto dto, Action<MypageIdleVoiceMasterResponseDto> onSuccess) {
			var masterRequest = new MasterMypageIdleVoiceRequest(dto.hash);
			var masterResponse = new MasterMypageIdleVoiceResponse(dto, onSuccess);
			// Both halves share one dto: the request reads its hash, and the response later fills
			// its data.
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterMypageIdleVoiceResponse : MasterResponse<MypageIdleVoiceMasterResponseDto> {
		public MasterMypageIdleVoiceResponse(MypageIdleVoiceMasterResponseDto dto, Action<MypageIdleVoiceMasterResponseDto> onSuccess) {
			currentDto = dto;
			// currentDto must be non-null, because OnMasterUpdated assigns into it.
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			MypageIdleVoiceMasterResponseDto json = data.mypage_idle_voice;
			if (onSuccess != null) {
				// A null callback skips the hand-off without error.
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(MypageIdleVoiceMasterResponseDto data) {
			// The new table's data array replaces the held one.
			currentDto.data = data.data;
		}
	}
}

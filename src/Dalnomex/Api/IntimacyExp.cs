/*
 * Fetches the "intimacy_exp" master table via masterGet. The request carries the key and the
 * cached hash, which is empty when none is set. The response forwards the intimacy_exp section of
 * the reply and keeps the dto, so OnMasterUpdated can replace its data.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterIntimacyExpRequest : MasterRequest {
		public MasterIntimacyExpRequest(string hash) : base(hash) {
		}
		public override string key { get { return "intimacy_exp"; } }

		/// <summary>
		/// Throws on a null dto because dto.hash is read here.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(IntimacyExpMasterResponseDto dto, Action<IntimacyExpMasterResponseDto> onSuccess) {
			var masterRequest = new MasterIntimacyExpRequest(dto.hash);
			var masterResponse = new MasterIntimacyExpResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterIntimacyExpResponse : MasterResponse<IntimacyExpMasterResponseDto> {
		public MasterIntimacyExpResponse(IntimacyExpMasterResponseDto dto, Action<IntimacyExpMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			IntimacyExpMasterResponseDto json = data.intimacy_exp;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(IntimacyExpMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

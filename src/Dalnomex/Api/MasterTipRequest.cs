using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterTipRequest : MasterRequest {
		public MasterTipRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "tip" key names the table; the response reads data.tip to match.
		/// </summary>
		public override string key { get { return "tip"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(TipMasterResponseDto dto, Action<TipMasterResponseDto> onSuccess) {
			var masterRequest = new MasterTipRequest(dto.hash);
			var masterResponse = new MasterTipResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterTipResponse : MasterResponse<TipMasterResponseDto> {
		public MasterTipResponse(TipMasterResponseDto dto, Action<TipMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			TipMasterResponseDto json = data.tip;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(TipMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

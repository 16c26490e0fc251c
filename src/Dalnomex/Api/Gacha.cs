/*
 * Loads the "gacha" master data. CreateAPI splits the cached dto into a request that carries its
 * hash and a response that keeps the dto and the callback. OnSuccess forwards the reply's gacha
 * section, and OnMasterUpdated swaps in fresh data.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterGachaRequest : MasterRequest {
		public MasterGachaRequest(string hash) : base(hash) {
		}
		public override string key { get { return "gacha"; } }

		/// <summary>
		/// dto must not be null, since its hash is read first.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(GachaMasterResponseDto dto, Action<GachaMasterResponseDto> onSuccess) {
			var masterRequest = new MasterGachaRequest(dto.hash);
			var masterResponse = new MasterGachaResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterGachaResponse : MasterResponse<GachaMasterResponseDto> {
		public MasterGachaResponse(GachaMasterResponseDto dto, Action<GachaMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			GachaMasterResponseDto json = data.gacha;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(GachaMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

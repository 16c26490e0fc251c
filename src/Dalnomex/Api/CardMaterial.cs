/*
 * Wires the "card_material" master table into an ApiMethod. The request sends the key and the
 * stored hash. The response takes card_material out of the combined reply and forwards it, and
 * OnMasterUpdated copies only the data field into the dto first handed to CreateAPI.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterCardMaterialRequest : MasterRequest {
		public MasterCardMaterialRequest(string hash) : base(hash) {
		}
		public override string key { get { return "card_material"; } }

		/// <summary>
		/// An empty or null dto.hash still produces a request, with "hash" set to an empty string.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(CardMaterialMasterResponseDto dto, Action<CardMaterialMasterResponseDto> onSuccess) {
			var masterRequest = new MasterCardMaterialRequest(dto.hash);
			var masterResponse = new MasterCardMaterialResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterCardMaterialResponse : MasterResponse<CardMaterialMasterResponseDto> {
		public MasterCardMaterialResponse(CardMaterialMasterResponseDto dto, Action<CardMaterialMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			CardMaterialMasterResponseDto json = data.card_material;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}
		
		protected override void OnMasterUpdated(CardMaterialMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

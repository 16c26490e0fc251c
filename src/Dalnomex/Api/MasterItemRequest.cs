using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterItemRequest : MasterRequest {
		public MasterItemRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "item" key names the table; the response reads data.item to match.
		/// </summary>
		public override string key { get { return "item"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(ItemMasterResponseDto dto, Action<ItemMasterResponseDto> onSuccess) {
			var masterRequest = new MasterItemRequest(dto.hash);
			var masterResponse = new MasterItemResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterItemResponse : MasterResponse<ItemMasterResponseDto> {
		public MasterItemResponse(ItemMasterResponseDto dto, Action<ItemMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			ItemMasterResponseDto json = data.item;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(ItemMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterKeyItemRequest : MasterRequest {
		public MasterKeyItemRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "key_item" key names the table; the response reads data.key_item to match.
		/// </summary>
		public override string key { get { return "key_item"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(KeyItemMasterResponseDto dto, Action<KeyItemMasterResponseDto> onSuccess) {
			var masterRequest = new MasterKeyItemRequest(dto.hash);
			var masterResponse = new MasterKeyItemResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterKeyItemResponse : MasterResponse<KeyItemMasterResponseDto> {
		public MasterKeyItemResponse(KeyItemMasterResponseDto dto, Action<KeyItemMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			KeyItemMasterResponseDto json = data.key_item;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(KeyItemMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

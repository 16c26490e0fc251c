using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api {
	public class MasterShopItemRequest : MasterRequest {
		public MasterShopItemRequest(string hash) : base(hash) {
		}
		/// <summary>
		/// The "shop_item" key names the table; the response reads data.shop_item to match.
		/// </summary>
		public override string key { get { return "shop_item"; } }

		/// <summary>
		/// The request takes the cached hash; the response keeps the same dto.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(ShopItemMasterResponseDto dto, Action<ShopItemMasterResponseDto> onSuccess) {
			var masterRequest = new MasterShopItemRequest(dto.hash);
			var masterResponse = new MasterShopItemResponse(dto, onSuccess);
			return new ApiMethod<DalnomexResponseDto>(masterRequest, masterResponse);
		}
	}

	public class MasterShopItemResponse : MasterResponse<ShopItemMasterResponseDto> {
		public MasterShopItemResponse(ShopItemMasterResponseDto dto, Action<ShopItemMasterResponseDto> onSuccess) {
			currentDto = dto;
			this.onSuccess = onSuccess;
		}

		public override DalnomexResponseDto DebugResponse() {
			return new DalnomexResponseDto();
		}

		public override void OnSuccess(DalnomexResponseDto data) {
			ShopItemMasterResponseDto json = data.shop_item;
			if (onSuccess != null) {
				onSuccess(json);
			}
		}

		protected override void OnMasterUpdated(ShopItemMasterResponseDto data) {
			currentDto.data = data.data;
		}
	}
}

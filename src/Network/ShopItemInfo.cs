/*
 * Wraps a shop item master record, mapping its shop item id to a ShopType and taking a quartz
 * price from the consumption data; other fields read through to the record.
 */
using UnityEngine;

using Dalnomex.Api;

namespace Network
{
	public class ShopItemInfo 
	{
		private const string SHOPCODE_REVIVE = "revive";
		private const string SHOPCODE_RECOVER_STAMINA = "recover_stamina";
		private const string SHOPCODE_RECOVER_ARENA = "recover_bp";
		private const string SHOPCODE_EXPAND_SLOT = "expand_card_limit";


		public ShopItemInfo(ShopItemMasterResponseData dto)
		{
			this.dto = dto;
			consumption = dto.consumption;

			// Ids are matched exactly against the four codes above, and any other id becomes
			// OTHER.
			switch(dto.shop_item_id)
			{
			case SHOPCODE_REVIVE:
				type = GameEnum.ShopType.REVIVE;
				break;
			case SHOPCODE_RECOVER_STAMINA:
				type = GameEnum.ShopType.RECOVER_STAMINA;
				break;
			case SHOPCODE_RECOVER_ARENA:
				type = GameEnum.ShopType.RECOVER_ARENA;
				break;
			case SHOPCODE_EXPAND_SLOT:
				type = GameEnum.ShopType.EXPAND_SLOT;
				break;
			default:
				type = GameEnum.ShopType.OTHER;
				break;
			}

			// Only the first quartz entry's quantity is used; with no entries, price keeps its
			// default of 0.
			if(dto.consumption.quartz.Length > 0)
			{
				price = dto.consumption.quartz[0].quantity;
			}
		}
		
		public ShopItemMasterResponseData dto { get; private set; }

		public int price { get; private set; }

		public GameEnum.ShopType type { get; private set; }

		//several properties in dto
		public string id{ get {return dto.shop_item_id; }}
		public string name{ get {return dto.name; }}
		public ConsumptionDto consumption { get; private set; }
		public int quantity{ get {return dto.quantity; }}
	}
}

/*
 * Holds one material requirement of an exchange entry: its material id, the required quantity, its
 * stock and an item id. The three constructors take the differently typed material records of the
 * exchange and event endpoints and copy their matching fields.
 */
using Dalnomex.Api;

namespace Network
{
	public class ExchangeListMaterialInfo
	{
		public string exchangeMaterialId { get; private set; }

		public int quantity { get; private set; }

		public int stock { get; private set; }

		public string itemId { get; private set; }

		public ExchangeListMaterialInfo(ExchangeGetItemListListMaterialsResponseData data)
		{
			exchangeMaterialId = data.exchange_material_id;
			quantity = data.quantity;
			stock = data.stock;
			itemId = data.item_id;
		}

		public ExchangeListMaterialInfo(ExchangeGetCurrentItemListEventListListMaterialsResponseData data)
		{
			exchangeMaterialId = data.exchange_material_id;
			quantity = data.quantity;
			stock = data.stock;
			itemId = data.item_id;
		}

		public ExchangeListMaterialInfo(EventGetExchangeListMaterialsResponseData data)
		{
			exchangeMaterialId = data.exchange_material_id;
			quantity = data.quantity;
			stock = data.stock;
		}
	}
}

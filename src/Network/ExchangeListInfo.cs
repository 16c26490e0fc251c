/*
 * Converts three kinds of exchange list response records into one shape that carries an item id,
 * its stock counters and its material requirements. Each constructor copies the same four scalar
 * fields and then wraps every material record, in response order, in an ExchangeListMaterialInfo.
 * Callers therefore see one type whichever endpoint the data came from.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalnomex.Api;

namespace Network
{
	public class ExchangeListInfo
	{
		public string exchangeItemId { get; private set; }

		public int stock { get; private set; }

		public int monthlyStock { get; private set; }

		public int dailyStock { get; private set; }

		public ReadOnlyCollection<ExchangeListMaterialInfo> materials { get; private set; }

		public ExchangeListInfo(ExchangeGetItemListListResponseData data)
		{
			exchangeItemId = data.exchange_item_id;
			stock = data.stock;
			monthlyStock = data.monthly_stock;
			dailyStock = data.daily_stock;
			// Materials are gathered in a private list and exposed only through a read-only
			// wrapper, so callers cannot add or remove entries; data.materials must be non-null
			// for the loop to run.
			List<ExchangeListMaterialInfo> list = new List<ExchangeListMaterialInfo>();
			foreach (ExchangeGetItemListListMaterialsResponseData material in data.materials)
			{
				list.Add(new ExchangeListMaterialInfo(material));
			}
			materials = list.AsReadOnly();
		}

		public ExchangeListInfo(ExchangeGetCurrentItemListEventListListResponseData data)
		{
			exchangeItemId = data.exchange_item_id;
			stock = data.stock;
			monthlyStock = data.monthly_stock;
			dailyStock = data.daily_stock;
			List<ExchangeListMaterialInfo> list = new List<ExchangeListMaterialInfo>();
			foreach (ExchangeGetCurrentItemListEventListListMaterialsResponseData material in data.materials)
			{
				list.Add(new ExchangeListMaterialInfo(material));
			}
			materials = list.AsReadOnly();
		}

		/// <summary>
		/// The event exchange record feeds the same four counters as the two other sources.
		/// </summary>
		public ExchangeListInfo(EventGetExchangeListResponseData data)
		{
			exchangeItemId = data.exchange_item_id;
			stock = data.stock;
			monthlyStock = data.monthly_stock;
			dailyStock = data.daily_stock;
			List<ExchangeListMaterialInfo> list = new List<ExchangeListMaterialInfo>();
			foreach (EventGetExchangeListMaterialsResponseData material in data.materials)
			{
				list.Add(new ExchangeListMaterialInfo(material));
			}
			materials = list.AsReadOnly();
		}
	}
}

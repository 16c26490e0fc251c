/*
 * Turns a products response into a list of ShopProductInfo wrappers, one per entry and in the same
 * order. Callers can read the whole list or find one product by id.
 */
using UnityEngine;
using System.Collections.Generic;

using Dalnomex.Api;

namespace Network
{
	public class ShopProductsInfo : IShopProductsInfo
	{
		public ShopProductsInfo (ShopProductsDto dto)
		{
			products = new List<ShopProductInfo> ();
			foreach(var item in dto.products)
			{
				products.Add(new ShopProductInfo(item));
			}
		}


		public List<ShopProductInfo> products{ get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<ShopProductInfo> GetProductsList ()
		{
			// AsReadOnly wraps the same list without copying it, so later changes to products show
			// through, but callers cannot change the list through the wrapper.
			return products != null ? products.AsReadOnly () : null;
		}

		public IShopProductInfo GetProduct (string productId)
		{
			// Find returns the first product whose id equals productId by ordinal string
			// comparison, or null when none matches.
			return products != null ? products.Find ((item) => {
				return item.productId == productId;
			}) : null;
		}
	}


	public class ShopProductInfo : IShopProductInfo
	{
		public ShopProductInfo (ShopProductDto dto)
		{
			this.dto = dto;
		}

		public string end_time { get { return dto.end_time; } }
		public string buy_limit{ get{ return dto.buy_limit;} }

		public ShopProductDto dto{ get; private set; }

		//several properties in dto
		public string productId { get { return dto.product_id; } }
		public int productPrice { get { return dto.product_price; } }
		public int paidAmount { get { return dto.paid_amount; } }
		public int earnedAmount { get { return dto.earned_amount; } }
		public string title { get { return dto.title; } }
		public string description { get { return dto.description; } }
	}
}

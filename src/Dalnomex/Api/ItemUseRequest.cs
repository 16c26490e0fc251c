/*
 * Builds the "itemUse" call: CreateAPI stores the item id and quantity, the body sends them as
 * "item_id" and "quantity", and an ItemUseResponse hands the answer to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "itemUse", using a quantity of one item.
	/// </summary>
	public class ItemUseRequest : IApiRequestMethod
	{
		private string _itemId;
		/// <summary>
		/// The quantity is sent unchanged; nothing here stops zero or negative values.
		/// </summary>
		private int _quantity;

		public ItemUseRequest(string itemId, int quantity, int seq = 0)
		{
			_itemId = itemId;
			_quantity = quantity;
			sequence = seq;
		}

		public string method { get { return "itemUse"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				body.Add("item_id", _itemId);
				body.Add("quantity", _quantity);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string itemId, int quantity, Action<ItemUseResponseDto> onSuccess, int seq = 0)
		{
			var request = new ItemUseRequest(itemId, quantity, seq);
			var response = new ItemUseResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

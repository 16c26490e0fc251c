using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "itemList": the player's items of one item category (the ItemCategory name;
	/// null asks for all of them).
	/// </summary>
	public class ItemListRequest : IApiRequestMethod
	{
		private string _category;

		public ItemListRequest(string category, int seq = 0)
		{
			_category = category;
			sequence = seq;
		}

		public string method { get { return "itemList"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				body.Add("category", _category);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string category, Action<ItemListResponseDto> onSuccess, int seq = 0)
		{
			var request = new ItemListRequest(category, seq);
			var response = new ItemListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

/*
 * Builds the "giftSortList" call for one page of gifts. CreateAPI passes the paging values, three
 * sort and filter strings and two rarity filters into the request. Its body maps each of these to
 * a snake_case key, and a GiftSortListResponse hands the answer to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "giftSortList", one page of the gift box, filtered and sorted (enum values are sent by name).
	/// </summary>
	public class GiftSortListRequest : IApiRequestMethod
	{
		/// <summary>
		/// limit and offset are sent unchanged; nothing here checks that limit is positive or that
		/// offset is not negative.
		/// </summary>
		private int _limit;
		private int _offset;
		/// <summary>
		/// This value goes out under the key "sort_type", not "gift_sort_type", so the field name
		/// and the wire key differ.
		/// </summary>
		private string _giftSortType;
		private string _giftType;
		private string _order;
		/// <summary>
		/// The two rarity filters have different types: card rarities are a list of ints and
		/// ability rarities an array of strings. Either can be null, in which case it is added as a
		/// null value.
		/// </summary>
		private List<int> _cardRarities;
		private string[] _abilityRarities;

		public GiftSortListRequest(int limit, int offset, string giftSortType, string giftType, string order, List<int> cardRarities, string[] abilityRarities, int seq = 0)
		{
			_limit = limit;
			_offset = offset;
			_giftSortType = giftSortType;
			_giftType = giftType;
			_order = order;
			_cardRarities = cardRarities;
			_abilityRarities = abilityRarities;
			sequence = seq;
		}

		public string method { get { return "giftSortList"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				body.Add("limit", _limit);
				body.Add("offset", _offset);
				body.Add("sort_type", _giftSortType);
				body.Add("gift_type", _giftType);
				body.Add("order", _order);
				body.Add("card_rarities", _cardRarities);
				body.Add("ability_rarities", _abilityRarities);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(int limit, int offset, string giftSortType, string giftType, string order, List<int> cardRarities, string[] abilityRarities, Action<GiftSortListResponseDto> onSuccess, int seq = 0)
		{
			var request = new GiftSortListRequest(limit, offset, giftSortType, giftType, order, cardRarities, abilityRarities, seq);
			var response = new GiftSortListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

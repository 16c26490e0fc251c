/*
 * Builds the "giftOpen" call: the request keeps the gift ids passed to CreateAPI and puts them in
 * the body under "gift_ids", and a GiftOpenResponse hands the answer to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "giftOpen", opening the given gifts.
	/// </summary>
	public class GiftOpenRequest : IApiRequestMethod
	{
		/// <summary>
		/// The request stores a reference to the caller's list, so changes made to that list before
		/// body is read show up in what is sent.
		/// </summary>
		private List<string> _giftIds;

		public GiftOpenRequest(List<string> giftIds, int seq = 0)
		{
			_giftIds = giftIds;
			sequence = seq;
		}

		public string method { get { return "giftOpen"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				// A null list is stored as a null value under "gift_ids"; Dictionary.Add accepts
				// null values.
				body.Add("gift_ids", _giftIds);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(List<string> giftIds, Action<GiftOpenResponseDto> onSuccess, int seq = 0)
		{
			var request = new GiftOpenRequest(giftIds, seq);
			var response = new GiftOpenResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

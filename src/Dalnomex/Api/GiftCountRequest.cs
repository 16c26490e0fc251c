/*
 * Builds the "giftCount" call with no body fields, and CreateAPI binds it to a GiftCountResponse
 * that passes the result to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "giftCount", the number of unopened gifts; it takes no parameters.
	/// </summary>
	public class GiftCountRequest : IApiRequestMethod
	{
		public GiftCountRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "giftCount"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// Each read builds its own empty dictionary, so a caller that fills it in does not
				// change what later reads return.
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<GiftCountResponseDto> onSuccess, int seq = 0)
		{
			var request = new GiftCountRequest(seq);
			var response = new GiftCountResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

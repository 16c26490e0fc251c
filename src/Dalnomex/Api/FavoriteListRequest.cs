/*
 * Builds the "favoriteList" call: the request names the method and sends an empty body, and
 * CreateAPI pairs it with a FavoriteListResponse that passes the parsed answer to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "favoriteList"; it takes no parameters.
	/// </summary>
	public class FavoriteListRequest : IApiRequestMethod
	{
		public FavoriteListRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "favoriteList"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made on every read, so anything added to one read does not
			// carry over to the next.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<FavoriteListResponseDto> onSuccess, int seq = 0)
		{
			var request = new FavoriteListRequest(seq);
			var response = new FavoriteListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

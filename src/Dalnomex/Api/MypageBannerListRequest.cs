/*
 * Builds the mypageBannerList call: CreateAPI pairs a request whose body is always empty with a
 * MypageBannerListResponse that holds the callback, inside one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "mypageBannerList", the banners of my page; it takes no parameters.
	/// </summary>
	public class MypageBannerListRequest : IApiRequestMethod
	{
		public MypageBannerListRequest(int seq = 0)
		{
			// seq sets only the sequence property and defaults to 0; it never goes into the body.
			sequence = seq;
		}

		public string method { get { return "mypageBannerList"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<MypageBannerListResponseDto> onSuccess, int seq = 0)
		{
			var request = new MypageBannerListRequest(seq);
			var response = new MypageBannerListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

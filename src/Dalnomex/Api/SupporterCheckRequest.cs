/*
 * Builds the supporterCheck call by pairing a request with an empty body and a
 * SupporterCheckResponse that holds the callback, in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "supporterCheck"; it takes no parameters.
	/// </summary>
	public class SupporterCheckRequest : IApiRequestMethod
	{
		public SupporterCheckRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "supporterCheck"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new dictionary is made on each read, so callers cannot share or change one body.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<SupporterCheckResponseDto> onSuccess, int seq = 0)
		{
			var request = new SupporterCheckRequest(seq);
			var response = new SupporterCheckResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

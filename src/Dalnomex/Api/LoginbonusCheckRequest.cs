/*
 * Builds the "loginbonusCheck" call with no body fields, and CreateAPI pairs it with a
 * LoginbonusCheckResponse that passes the result to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "loginbonusCheck", the login bonuses of today; it takes no parameters.
	/// </summary>
	public class LoginbonusCheckRequest : IApiRequestMethod
	{
		public LoginbonusCheckRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "loginbonusCheck"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// A fresh empty dictionary is built on each read, so the call carries no fields of
				// its own.
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<LoginbonusCheckResponseDto> onSuccess, int seq = 0)
		{
			var request = new LoginbonusCheckRequest(seq);
			var response = new LoginbonusCheckResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

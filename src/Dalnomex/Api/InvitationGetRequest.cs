using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "invitationGet", the player's invitation code and its results; it takes no parameters.
	/// </summary>
	public class InvitationGetRequest : IApiRequestMethod
	{
		public InvitationGetRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "invitationGet"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<InvitationGetResponseDto> onSuccess, int seq = 0)
		{
			var request = new InvitationGetRequest(seq);
			var response = new InvitationGetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

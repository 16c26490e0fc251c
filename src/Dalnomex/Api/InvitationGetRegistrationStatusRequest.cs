/*
 * Builds the "invitationGetRegistrationStatus" call with an empty body, and CreateAPI joins it to
 * an InvitationGetRegistrationStatusResponse that forwards the answer to onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "invitationGetRegistrationStatus", whether the player has entered an invitation code; it takes no parameters.
	/// </summary>
	public class InvitationGetRegistrationStatusRequest : IApiRequestMethod
	{
		public InvitationGetRegistrationStatusRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "invitationGetRegistrationStatus"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// The dictionary is created anew on each read, so the body is empty every time
				// regardless of what earlier readers did to it.
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<InvitationGetRegistrationStatusResponseDto> onSuccess, int seq = 0)
		{
			var request = new InvitationGetRegistrationStatusRequest(seq);
			var response = new InvitationGetRegistrationStatusResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

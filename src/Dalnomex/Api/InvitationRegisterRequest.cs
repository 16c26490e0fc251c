/*
 * Builds the "invitationRegister" call: CreateAPI stores the invitation code in the request, the
 * body sends it under "invitation_code", and an InvitationRegisterResponse returns the answer
 * through onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "invitationRegister", entering another player's invitation code.
	/// </summary>
	public class InvitationRegisterRequest : IApiRequestMethod
	{
		/// <summary>
		/// The code is sent exactly as given; nothing here rejects an empty or null code, and a
		/// null is added as a null value.
		/// </summary>
		private string _invitationCode;

		public InvitationRegisterRequest(string invitationCode, int seq = 0)
		{
			_invitationCode = invitationCode;
			sequence = seq;
		}

		public string method { get { return "invitationRegister"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				body.Add("invitation_code", _invitationCode);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string invitationCode, Action<InvitationRegisterResponseDto> onSuccess, int seq = 0)
		{
			var request = new InvitationRegisterRequest(invitationCode, seq);
			var response = new InvitationRegisterResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}

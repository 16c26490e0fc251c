using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Enters another player's invitation code; its reward is refreshed.
	/// </summary>
	public class InvitationRegisterConnection : AbstractDalnomexApiConnection<InvitationRegisterResponseDto>
	{
		public InvitationRegisterConnection(string invitationCode, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(InvitationRegisterRequest.CreateAPI(invitationCode, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserQuartz | UpdateableApi.ItemList, 0);
			Execute(true, false);
		}

		// A code the server refuses (no user has it, the user's own, one registered already, one at its limit) is the
		// user's mistake: sending it again answers the same, so its window ends the request and the input stays open.
		protected override DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
		{
			return (string code) => code == NetworkErrorDefine.NOT_FOUND || code == NetworkErrorDefine.INVITATION_SELF
				|| code == NetworkErrorDefine.INVITATION_ALREADY_REGISTERED || code == NetworkErrorDefine.INVITATION_LIMIT
				? ConnectionResult.Cancel : ConnectionResult.None;
		}
	}
}

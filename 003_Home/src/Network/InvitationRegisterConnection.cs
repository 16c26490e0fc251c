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
	}
}

/*
 * Requests the invitation registration status with no arguments, keeps the reply in _ResponseDto
 * and starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Whether the player has entered an invitation code.
	/// </summary>
	public class InvitationGetRegistrationStatusConnection : AbstractDalnomexApiConnection<InvitationGetRegistrationStatusResponseDto>
	{
		public InvitationGetRegistrationStatusConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(InvitationGetRegistrationStatusRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

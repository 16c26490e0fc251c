/*
 * Requests the invitation data, keeps the reply in _ResponseDto and is started by its own
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's invitation code and its results.
	/// </summary>
	public class InvitationGetConnection : AbstractDalnomexApiConnection<InvitationGetResponseDto>
	{
		public InvitationGetConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(InvitationGetRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

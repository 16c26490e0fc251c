/*
 * Requests removal of the given user ID, keeps the reply in _ResponseDto and starts the call from
 * its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Stops following a user.
	/// </summary>
	public class FriendRemoveConnection : AbstractDalnomexApiConnection<FriendRemoveResponseDto>
	{
		public FriendRemoveConnection(string userId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(FriendRemoveRequest.CreateAPI(userId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(true, false);
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Reads the player's quartz again (after a purchase).
	/// </summary>
	public class UserQuartsUpdateConnection : AbstractDalnomexApiConnection<UserQuartzResponseDto>
	{
		public UserQuartsUpdateConnection(ConnectionSuccess OnSuccess, int seq) : base(OnSuccess)
		{
			AddApiMethod(UserQuartzRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, seq));
			Execute(false, false);
		}
	}
}

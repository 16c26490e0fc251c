using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Changes the player name, then checks the missions; the user data is refreshed.
	/// </summary>
	public class UserChangeNameConnection : AbstractDalnomexApiConnection<UserChangeNameResponseDto, MissionCheckResponseDto>
	{
		public UserChangeNameConnection(string name, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(UserChangeNameRequest.CreateAPI(name, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}
	}
}

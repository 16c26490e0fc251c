using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Changes the profile message, then checks the missions; the user data is refreshed.
	/// </summary>
	public class UserChangeMessageConnection : AbstractDalnomexApiConnection<UserChangeMessageResponseDto, MissionCheckResponseDto>
	{
		public UserChangeMessageConnection(string message, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(UserChangeMessageRequest.CreateAPI(message, (dto) =>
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

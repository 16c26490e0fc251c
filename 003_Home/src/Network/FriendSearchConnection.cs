using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Finds a user by the id shown on the profile.
	/// </summary>
	public class FriendSearchConnection : AbstractDalnomexApiConnection<FriendSearchResponseDto>
	{
		public FriendSearchConnection(string searchId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(FriendSearchRequest.CreateAPI(searchId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

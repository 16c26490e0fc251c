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

		// An id no user has: sending it again answers the same, so its window ends the search and the id window stays open.
		protected override DalnomexConnectionError.ErrorResultHandler GetErrorResultHandler()
		{
			return (string code) => code == NetworkErrorDefine.NOT_FOUND ? ConnectionResult.Cancel : ConnectionResult.None;
		}
	}
}

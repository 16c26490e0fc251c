using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Marks that the player was asked for a store review.
	/// </summary>
	public class UserMarkStoreReviewConnection : AbstractDalnomexApiConnection<UserMarkStoreReviewResponseDto>
	{
		public UserMarkStoreReviewConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(UserMarkStoreReviewRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(true, false);
		}
	}
}

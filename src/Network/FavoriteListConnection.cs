/*
 * Requests the favorite list, keeps the reply in _ResponseDto and starts the call from its own
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's favourite characters.
	/// </summary>
	public class FavoriteListConnection : AbstractDalnomexApiConnection<FavoriteListResponseDto>
	{
		public FavoriteListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(FavoriteListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

/*
 * Sends the friend list and friend count requests in one connection, filling _ResponseDto and
 * _ResponseDto2 in that order, and starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's follows and followers with their counts.
	/// </summary>
	public class FriendListConnection : AbstractDalnomexApiConnection<FriendListResponseDto, FriendCountResponseDto>
	{
		public FriendListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(FriendListRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			AddApiMethod(FriendCountRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

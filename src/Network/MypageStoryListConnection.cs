/*
 * Fetches the my page stories of one character: the constructor adds a single request whose
 * callback keeps the answer in _ResponseDto, then starts the connection at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The my page stories of one character.
	/// </summary>
	public class MypageStoryListConnection : AbstractDalnomexApiConnection<MypageStoryListResponseDto>
	{
		public MypageStoryListConnection(string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(MypageStoryListRequest.CreateAPI(characterId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

/*
 * Requests the arena rivals for the given size and keeps the reply in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// 闘技場のライバル一覧 (size rivals).
	/// </summary>
	public class ArenaGetRivalsConnection : AbstractDalnomexApiConnection<ArenaGetRivalsResponseDto>
	{
		public ArenaGetRivalsConnection(int size, ConnectionSuccess successFunc) : base(successFunc)
		{
			AddApiMethod(ArenaGetRivalsRequest.CreateAPI(size, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			// Called from the constructor, so constructing the object starts the request.
			Execute(false, false);
		}
	}
}

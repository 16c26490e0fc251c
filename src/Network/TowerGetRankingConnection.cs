/*
 * Requests one page of a tower's ranking as soon as the object is constructed, passing offset,
 * limit and tower id straight to the request; the callback stores the answer in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// One page of a tower's ranking.
	/// </summary>
	public class TowerGetRankingConnection : AbstractDalnomexApiConnection<TowerGetRankingResponseDto>
	{
		public TowerGetRankingConnection(int offset, int limit, string towerId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TowerGetRankingRequest.CreateAPI(offset, limit, towerId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

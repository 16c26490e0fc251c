/*
 * Requests the scores for one stage of one tower as soon as the object is constructed, passing the
 * stage id first and the tower id second; the callback stores the answer in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The scores of a tower floor.
	/// </summary>
	public class TowerGetStageScoreConnection : AbstractDalnomexApiConnection<TowerGetStageScoreResponseDto>
	{
		public TowerGetStageScoreConnection(string stageId, string towerId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TowerGetStageScoreRequest.CreateAPI(stageId, towerId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

/*
 * Sends the request for the given tower id as soon as the object is constructed; the callback only
 * stores the answer in _ResponseDto for the base connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's state in a tower.
	/// </summary>
	public class TowerGetCurrentConnection : AbstractDalnomexApiConnection<TowerGetByTowerIdResponseDto>
	{
		public TowerGetCurrentConnection(string towerId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TowerGetByTowerIdRequest.CreateAPI(towerId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

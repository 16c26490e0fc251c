using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Sets the favourite characters, then checks the missions; the favourite list is refreshed.
	/// </summary>
	public class FavoriteSetConnection : AbstractDalnomexApiConnection<FavoriteSetResponseDto, MissionCheckResponseDto>
	{
		public FavoriteSetConnection(List<string> characterIds, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(FavoriteSetRequest.CreateAPI(characterIds, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			SetUpdateableApi(UpdateableApi.FavoriteList, 0);
			Execute(true, false);
		}
	}
}

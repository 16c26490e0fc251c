using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Draws a gacha, then checks the missions and reads the gacha series again; what a draw gives is refreshed.
	/// </summary>
	public class GachaDrawConnection : AbstractDalnomexApiConnection<GachaDrawResponseDto, MissionCheckResponseDto, GachaGetResponseDto>
	{
		public GachaDrawConnection(string gachaSeriesId, string gachaId, int drawCount, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(GachaDrawRequest.CreateAPI(gachaSeriesId, gachaId, drawCount, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			AddApiMethod(GachaGetRequest.CreateAPI(gachaSeriesId, (dto) =>
			{
				_ResponseDto3 = dto;
			}, 2));
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz | UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserAbility | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserAlbum, 0);
			Execute(true, false);
		}
	}
}

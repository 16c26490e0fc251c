using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Ends a training, then reads the player's trainings again and checks the missions; what the training gives is refreshed.
	/// </summary>
	public class TraningEndConnection : AbstractDalnomexApiConnection<TrainingEndResponseDto, UserTrainingResponseDto, MissionCheckResponseDto>
	{
		public TraningEndConnection(string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TrainingEndRequest.CreateAPI(characterId, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
			{
				_ResponseDto3 = dto;
			}, 2));
			SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserCharacters | UpdateableApi.ItemList, 0);
			Execute(true, false);
		}
	}
}

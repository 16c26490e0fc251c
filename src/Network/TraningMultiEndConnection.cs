using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Ends several trainings, then reads the player's trainings again and checks the missions; what the trainings give is refreshed.
	/// </summary>
	public class TraningMultiEndConnection : AbstractDalnomexApiConnection<TrainingMultiEndResponseDto, UserTrainingResponseDto, MissionCheckResponseDto>
	{
		public TraningMultiEndConnection(List<string> characterIds, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TrainingMultiEndRequest.CreateAPI(characterIds, (dto) =>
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

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Finishes a training at once with a cheer item (no cheer item is sent when the shortcut is not enabled: a tutorial training that has already run out), then reads the player's trainings again and checks the missions.
	/// </summary>
	public class TrainingShortcutConnection : AbstractDalnomexApiConnection<TrainingShortcutResponseDto, UserTrainingResponseDto, MissionCheckResponseDto>
	{
		public TrainingShortcutConnection(string characterId, string cheerId, ConnectionSuccess OnSuccess, bool enableShortcut) : base(OnSuccess)
		{
			AddApiMethod(TrainingShortcutRequest.CreateAPI(characterId, enableShortcut ? cheerId : null, (dto) =>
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

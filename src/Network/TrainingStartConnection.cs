/*
 * Queues the start request with training, character and frame ids, then the training list, and
 * executes both in the constructor; the answers go to _ResponseDto and _ResponseDto2. It also
 * calls SetUpdateableApi with UserBase before Execute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Starts a training, then reads the player's trainings again.
	/// </summary>
	public class TrainingStartConnection : AbstractDalnomexApiConnection<TrainingStartResponseDto, UserTrainingResponseDto>
	{
		public TrainingStartConnection(string trainingId, string characterId, string frameId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TrainingStartRequest.CreateAPI(trainingId, characterId, frameId, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}
	}
}

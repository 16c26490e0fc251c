/*
 * Queues the multi-start request with the given trainings, then the training list, and executes
 * both in the constructor; the answers go to _ResponseDto and _ResponseDto2. Unlike the cancel, it
 * calls SetUpdateableApi with UserBase before Execute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Starts several trainings, then reads the player's trainings again.
	/// </summary>
	public class TrainingMultiStartConnection : AbstractDalnomexApiConnection<TrainingMultiStartResponseDto, UserTrainingResponseDto>
	{
		public TrainingMultiStartConnection(List<TrainingMultiStartTrainingsDto> trainings, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TrainingMultiStartRequest.CreateAPI(trainings, (dto) =>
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

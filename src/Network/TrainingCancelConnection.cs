/*
 * Queues two requests and executes them in the constructor: first the cancel for the given
 * character, with its answer kept in _ResponseDto, then the training list, with its answer kept in
 * _ResponseDto2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Cancels a training, then reads the player's trainings again.
	/// </summary>
	public class TrainingCancelConnection : AbstractDalnomexApiConnection<TrainingCancelResponseDto, UserTrainingResponseDto>
	{
		public TrainingCancelConnection(string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TrainingCancelRequest.CreateAPI(characterId, (dto) =>
			{
				_ResponseDto = dto;
			}, 1));
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 2));
			Execute(true, false);
		}
	}
}

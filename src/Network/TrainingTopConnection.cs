/*
 * Queues the player's training list and the training menu list, both with trailing argument 0, and
 * executes them in the constructor; the first answer goes to _ResponseDto and the second to
 * _ResponseDto2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's trainings and the training menu.
	/// </summary>
	public class TrainingTopConnection : AbstractDalnomexApiConnection<UserTrainingResponseDto, TrainingListResponseDto>
	{
		public TrainingTopConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(UserTrainingRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			AddApiMethod(TrainingListRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

/*
 * Sends the tutorial story start request as soon as the object is constructed, with Execute's
 * first flag true; the callback stores the answer in _ResponseDto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Starts the story of the tutorial.
	/// </summary>
	public class TutorialStoryStartConnection : AbstractDalnomexApiConnection<TutorialStoryStartResponseDto>
	{
		public TutorialStoryStartConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(TutorialStoryStartRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(true, false);
		}
	}
}

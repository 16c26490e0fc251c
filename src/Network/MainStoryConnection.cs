/*
 * Sends the main story and event story requests in one connection, filling _ResponseDto and
 * _ResponseDto2, and starts from its constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's main and event stories.
	/// </summary>
	public class MainStoryConnection : AbstractDalnomexApiConnection<StoryMainStoriesResponseDto, StoryEventStoriesResponseDto>
	{
		public MainStoryConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryMainStoriesRequest.CreateAPI((dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			AddApiMethod(StoryEventStoriesRequest.CreateAPI((dto) =>
			{
				_ResponseDto2 = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

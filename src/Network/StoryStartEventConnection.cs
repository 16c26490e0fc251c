/*
 * Starts an event story by story data id. After the tutorial is cleared, it adds a mission check
 * to the same batch. It sets no updateable user data and relies on the base class to run the
 * batch.
 */
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// イベントストーリー.
	/// </summary>
	public class StoryStartEventConnection : AbstractDalnomexApiConnection<StoryStartEventResponseDto, MissionCheckResponseDto>
	{
		public StoryStartEventConnection(string storyDataId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartEventRequest.CreateAPI(storyDataId, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));

			// Before the tutorial is cleared, there is no mission check and _ResponseDto2 stays
			// unset.
			if (DalnomexDataManager.GetUser().IsClearTutorial())
			{
				AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
				{
					_ResponseDto2 = dto;
				}, UPDATABLE_API_ID2));
			}

			Execute(true, false);
		}
	}
}

/*
 * Starts a card story by story data id. After the tutorial is cleared, it adds a mission check to
 * the same batch. Only character user data is marked as refreshable. There is no Connection
 * override, so the base class runs the batch.
 */
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// カード追加シナリオ閲覧.
	/// </summary>
	public class StoryStartCardConnection : AbstractDalnomexApiConnection<StoryStartCardResponseDto, MissionCheckResponseDto>
	{
		public StoryStartCardConnection(string storyDataId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartCardRequest.CreateAPI(storyDataId, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));

			// Before the tutorial is cleared, no mission check is queued and _ResponseDto2 is left
			// unset.
			if (DalnomexDataManager.GetUser().IsClearTutorial())
			{
				AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
				{
					_ResponseDto2 = dto;
				}, UPDATABLE_API_ID2));
			}

			SetUpdateableApi(UpdateableApi.UserCharacters);

			Execute(true, false);
		}
	}
}

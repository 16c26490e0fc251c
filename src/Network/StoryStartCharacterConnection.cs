/*
 * Starts a character story. It can mark a character and check missions in the same batch, filling
 * up to three response slots. Each optional request is added only when its condition holds.
 * Character user data is marked as refreshable.
 */
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// キャラ個別ストーリ閲覧.
	/// </summary>
	public class StoryStartCharacterConnection : AbstractDalnomexApiConnection<StoryStartCharacterResponseDto, CharacterMarkResponseDto, MissionCheckResponseDto>
	{
		public StoryStartCharacterConnection(string storyDataId, string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartCharacterRequest.CreateAPI(storyDataId, (dto) =>
			{
				_ResponseDto = dto;
			}, UPDATABLE_API_ID));

			// An empty or null characterId skips the mark request, leaving _ResponseDto2 unset.
			if (!string.IsNullOrEmpty(characterId))
			{
				AddApiMethod(CharacterMarkRequest.CreateAPI(characterId, (dto) =>
				{
					_ResponseDto2 = dto;
				}, UPDATABLE_API_ID2));
			}

			// This is queued only after the tutorial is cleared. It shares UPDATABLE_API_ID2 with
			// the mark request.
			if (DalnomexDataManager.GetUser().IsClearTutorial())
			{
				AddApiMethod(MissionCheckRequest.CreateAPI((dto) =>
				{
					_ResponseDto3 = dto;
				}, UPDATABLE_API_ID2));
			}

			SetUpdateableApi(UpdateableApi.UserCharacters);

			Execute(true, false);
		}
	}
}

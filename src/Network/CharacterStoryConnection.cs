using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The stories of one character and how far the player has read them.
	/// </summary>
	public class CharacterStoryConnection : AbstractDalnomexApiConnection<StoryCharacterStoriesResponseDto>
	{
		public CharacterStoryConnection(string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryCharacterStoriesRequest.CreateAPI(characterId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			Execute(false, false);
		}
	}
}

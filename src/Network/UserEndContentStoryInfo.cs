using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// The end content stories one character has opened.
	/// </summary>
	public class UserEndContentStoryInfo
	{
		public UserEndContentStoryInfo(Dalnomex.Api.StoryEcStoriesStoriesResponseData dto)
		{
			characterId = dto.character_id;
			ecStoryId = dto.ec_story_ids != null ? new List<string>(dto.ec_story_ids) : new List<string>();
		}

		public string characterId { get; private set; }
		public List<string> ecStoryId { get; private set; }
	}
}

/*
 * Copies one character story's id and lock state from the story API answer.
 */
namespace Network
{
	/// <summary>
	/// The player's state of one character story.
	/// </summary>
	public class UserCharaStoryInfo
	{
		public UserCharaStoryInfo(Dalnomex.Api.StoryCharacterStoriesCharacterStoriesResponseData dto)
		{
			characterStoryId = dto.character_story_id;
			locked = dto.locked;
			// A locked story never counts as new, so locked true with is_new true gives false.
			isNewStory = !dto.locked && dto.is_new;
		}

		public string characterStoryId { get; private set; }
		public bool locked { get; private set; }
		public bool isNewStory { get; private set; }
	}
}

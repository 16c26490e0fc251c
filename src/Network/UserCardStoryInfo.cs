namespace Network
{
	/// <summary>
	/// The player's state of one card story.
	/// </summary>
	public class UserCardStoryInfo
	{
		public UserCardStoryInfo(Dalnomex.Api.StoryCharacterStoriesCardStoriesResponseData dto)
		{
			cardStoryId = dto.card_story_id;
			isNewStory = dto.is_new;
		}

		public string cardStoryId { get; private set; }
		public bool isNewStory { get; private set; }
	}
}

namespace Network
{
	/// <summary>
	/// A main story the player has opened: its stage and story.
	/// </summary>
	public class UserMainStoryInfo
	{
		public UserMainStoryInfo(Dalnomex.Api.StoryMainStoriesStoriesResponseData dto)
		{
			stageId = dto.stage_id;
			storyId = dto.story_id;
		}

		public string stageId { get; private set; }
		public string storyId { get; private set; }
	}
}

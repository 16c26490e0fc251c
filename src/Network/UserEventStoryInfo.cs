namespace Network
{
	/// <summary>
	/// An event story the player has opened: its stage, story and how the stage is shown.
	/// </summary>
	public class UserEventStoryInfo
	{
		public UserEventStoryInfo(string eventId, bool isTower, Dalnomex.Api.StoryEventStoriesEventsStagesResponseData dto)
		{
			this.eventId = eventId;
			this.isTower = isTower;
			stageId = dto.stage_id;
			storyId = dto.story_id;
			name = dto.name;
			subTitle = dto.sub_title;
			background = dto.background;
		}

		public string eventId { get; private set; }
		public bool isTower { get; private set; }
		public string stageId { get; private set; }
		public string storyId { get; private set; }
		public string name { get; private set; }
		public string subTitle { get; private set; }
		public string background { get; private set; }
	}
}

using UnityEngine;

using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Character stories are always MAIN type and use their own character story id as story id.
	/// </summary>
	public class CharaStoryInfo : IStoryInfo
	{
		public CharaStoryInfo(CharacterStoryMasterResponseData dto)
		{
			this.dto = dto;

			storyId = dto.character_story_id;
			type = GameEnum.StoryType.MAIN;
		}

		private CharacterStoryMasterResponseData dto { get; set; }

		//several properties in dto
		public string characterStoryId { get { return dto.character_story_id; } }
		public string characterId { get { return dto.character_id; } }
		public string title { get { return dto.title; } }
		public int sequence { get { return dto.sequence; } }
		public string description { get { return dto.description; } }
		public int chapterNumber{ get{ return dto.chapter_number;} }
		public int episodeNumber{ get{ return dto.episode_number;} }
		public string Background{ get{ return dto.background;} }
		public bool IsVR { get { return dto.vr; } }
		public GameEnum.StoryType type { get; private set; }
		public string storyId { get; private set; }
		public RewardDto firstTimeRewards{ get{return dto.first_time_rewards;} }
	}
}

using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// The player's stories as one of the story APIs answered them: a character's stories and its
	/// cards' stories, the main stories by area (plus the event stories), or the end content
	/// stories of one character.
	/// </summary>
	public class UserStoriesInfo
	{
		public UserStoriesInfo(StoryCharacterStoriesResponseDto dto)
		{
			Init();
			if (dto.character_stories != null)
			{
				foreach (var story in dto.character_stories)
				{
					var info = new UserCharaStoryInfo(story);
					chara.Add(info);
					if (info.isNewStory)
					{
						newCharaStory = true;
						if (newCharaStoryId == null)
						{
							newCharaStoryId = info.characterStoryId;
						}
					}
				}
			}
			if (dto.card_stories != null)
			{
				foreach (var story in dto.card_stories)
				{
					var info = new UserCardStoryInfo(story);
					card.Add(info);
					newCardStory |= info.isNewStory;
				}
			}
		}

		public UserStoriesInfo(StoryMainStoriesResponseDto dto)
		{
			Init();
			if (dto.stories != null)
			{
				foreach (var story in dto.stories)
				{
					List<UserMainStoryInfo> list;
					if (!main.TryGetValue(story.area_id, out list))
					{
						list = new List<UserMainStoryInfo>();
						main.Add(story.area_id, list);
					}
					list.Add(new UserMainStoryInfo(story));
				}
			}
		}

		public UserStoriesInfo(StoryEcStoriesResponseDto dto, string characterId)
		{
			Init();
			if (dto != null && dto.stories != null)
			{
				foreach (var story in dto.stories)
				{
					if (story.character_id == characterId)
					{
						endContent.Add(new UserEndContentStoryInfo(story));
					}
				}
			}
		}

		private void Init()
		{
			chara = new List<UserCharaStoryInfo>();
			card = new List<UserCardStoryInfo>();
			main = new Dictionary<string, List<UserMainStoryInfo>>();
			eventStories = new List<UserEventStoriesInfo>();
			endContent = new List<UserEndContentStoryInfo>();
		}

		/// <summary>
		/// Replaces the event stories with those of the answer.
		/// </summary>
		public void UpdateEventStories(StoryEventStoriesResponseDto dto)
		{
			eventStories = new List<UserEventStoriesInfo>();
			if (dto.events != null)
			{
				foreach (var ev in dto.events)
				{
					eventStories.Add(new UserEventStoriesInfo(ev));
				}
			}
		}

		public UserEventStoriesInfo GetEventInfo(string eventId)
		{
			return eventStories.Find(e => e.eventId == eventId);
		}

		public List<UserCharaStoryInfo> chara { get; private set; }
		public List<UserCardStoryInfo> card { get; private set; }

		/// <summary>
		/// 未読のキャラクターストーリー / カードストーリーがあるか
		/// </summary>
		public bool newCharaStory { get; private set; }
		public bool newCardStory { get; private set; }

		/// <summary>
		/// The first unread character story, or null.
		/// </summary>
		public string newCharaStoryId { get; private set; }

		/// <summary>
		/// メインストーリー (エリアID毎)
		/// </summary>
		public Dictionary<string, List<UserMainStoryInfo>> main { get; private set; }

		public List<UserEventStoriesInfo> eventStories { get; private set; }

		public List<UserEndContentStoryInfo> endContent { get; private set; }
	}
}

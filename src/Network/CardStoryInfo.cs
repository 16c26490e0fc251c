/*
 * Wraps a card story master record as an IStoryInfo. The constructor fixes the type to CARD and
 * copies the card story id into storyId, while the other values read through to the record.
 */
using UnityEngine;

using Dalnomex;
using Dalnomex.Api;

namespace Network
{
	public class CardStoryInfo : IStoryInfo
	{
		public CardStoryInfo(CardStoryMasterResponseData dto)
		{
			this.dto = dto;
			storyId = dto.card_story_id;
			type = GameEnum.StoryType.CARD;

		}

		private CardStoryMasterResponseData dto { get; set; }
		
		//several properties in dto
		public string cardStoryId { get { return dto.card_story_id; } }
		public string cardId { get { return dto.card_id; } }
		public string title { get { return dto.title; } }
		public string description { get { return dto.description; } }

		public GameEnum.StoryType type { get; private set; }
		public string storyId { get; private set; }
	}
}

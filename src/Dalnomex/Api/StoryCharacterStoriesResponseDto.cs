using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// キャラクターストーリー一覧レスポンスDTO: the character's stories and its cards' stories, each
	/// with the player's state.
	/// </summary>
	[Serializable]
	public class StoryCharacterStoriesResponseDto
	{
		[MessagePackMember(0)]
		public StoryCharacterStoriesCharacterStoriesResponseData[] character_stories;
		[MessagePackMember(1)]
		public StoryCharacterStoriesCardStoriesResponseData[] card_stories;
	}

	[Serializable]
	public class StoryCharacterStoriesCharacterStoriesResponseData
	{
		[MessagePackMember(0)]
		public string character_story_id;
		/// <summary>
		/// 未開放
		/// </summary>
		[MessagePackMember(1)]
		public bool locked;
		/// <summary>
		/// 開放済みで未読
		/// </summary>
		[MessagePackMember(2)]
		public bool is_new;
	}

	[Serializable]
	public class StoryCharacterStoriesCardStoriesResponseData
	{
		[MessagePackMember(0)]
		public string card_story_id;
		/// <summary>
		/// 開放済みで未読
		/// </summary>
		[MessagePackMember(1)]
		public bool is_new;
	}
}

using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// メインストーリー一覧レスポンスDTO: the stories the player has opened, by area.
	/// </summary>
	[Serializable]
	public class StoryMainStoriesResponseDto
	{
		[MessagePackMember(0)]
		public StoryMainStoriesStoriesResponseData[] stories;
	}

	[Serializable]
	public class StoryMainStoriesStoriesResponseData
	{
		[MessagePackMember(0)]
		public string area_id;
		[MessagePackMember(1)]
		public string stage_id;
		[MessagePackMember(2)]
		public string story_id;
	}
}

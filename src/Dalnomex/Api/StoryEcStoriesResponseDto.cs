using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// エンドコンテンツストーリー一覧レスポンスDTO: for each character, the end content stories the
	/// player has opened.
	/// </summary>
	[Serializable]
	public class StoryEcStoriesResponseDto
	{
		[MessagePackMember(0)]
		public StoryEcStoriesStoriesResponseData[] stories;
	}

	[Serializable]
	public class StoryEcStoriesStoriesResponseData
	{
		[MessagePackMember(0)]
		public string character_id;
		[MessagePackMember(1)]
		public string[] ec_story_ids;
	}
}

using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// チュートリアルストーリー開始レスポンスDTO: the script of the story.
	/// </summary>
	[Serializable]
	public class TutorialStoryStartResponseDto
	{
		[MessagePackMember(0)]
		public string content;
	}
}

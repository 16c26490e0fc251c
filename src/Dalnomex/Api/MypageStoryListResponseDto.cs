/*
 * Carries the story list as one array, list, packed by MessagePack at member index 0.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// マイページのストーリー一覧レスポンスDTO
	/// </summary>
	[Serializable]
	public class MypageStoryListResponseDto
	{
		[MessagePackMember(0)]
		public MypageStoryListListResponseData[] list;
	}
}

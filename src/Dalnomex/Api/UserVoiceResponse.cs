/*
 * Packs a user's voices array and a time record holding a single ulong create value.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserVoiceResponseDto
	{
		[MessagePackMember(0)]
		public UserVoiceVoicesResponseData[] voices;
	}
	[Serializable]
	public class UserVoiceVoicesTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;
	}
}

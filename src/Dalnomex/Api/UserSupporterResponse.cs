/*
 * Packs the supporters list as entries, each a supporter_id and one bare ulong time value.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserSupporterResponseDto
	{
		[MessagePackMember(0)]
		public UserSupporterSupportersResponseData[] supporters;
	}
	[Serializable]
	public class UserSupporterSupportersResponseData
	{
		[MessagePackMember(0)]
		public string supporter_id;

		[MessagePackMember(1)]
		public ulong time;
	}
}

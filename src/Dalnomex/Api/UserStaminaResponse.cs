/*
 * Packs a stamina record: current, max and min ints plus two ulong values, last_decreased and
 * last_recovered. Nothing here checks that current lies between min and max.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserStaminaResponseDto
	{
		[MessagePackMember(0)]
		public UserStaminaStaminaResponseData stamina;
	}
	[Serializable]
	public class UserStaminaStaminaResponseData
	{
		[MessagePackMember(0)]
		public int current;

		[MessagePackMember(1)]
		public int max;

		[MessagePackMember(2)]
		public int min;

		[MessagePackMember(3)]
		public ulong last_decreased;

		[MessagePackMember(4)]
		public ulong last_recovered;
	}
}

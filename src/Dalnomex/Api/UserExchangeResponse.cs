/*
 * Packs a user's exchange records. Each one names an exchange and an exchange item, with three
 * counters and a time record holding create and update values.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserExchangeResponseDto
	{
		[MessagePackMember(0)]
		public UserExchangeExchangesResponseData[] exchanges;
	}
	[Serializable]
	public class UserExchangeExchangesResponseData
	{
		[MessagePackMember(0)]
		public string exchange_id;

		[MessagePackMember(1)]
		public string exchange_item_id;

		/// <summary>
		/// count, monthly_count and daily_count are packed independently. Nothing here derives or
		/// resets one from another.
		/// </summary>
		[MessagePackMember(2)]
		public int count;

		[MessagePackMember(3)]
		public int monthly_count;

		[MessagePackMember(4)]
		public int daily_count;

		[MessagePackMember(5)]
		public UserExchangeExchangesTimeResponseData time;
	}
	[Serializable]
	public class UserExchangeExchangesTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;

		[MessagePackMember(1)]
		public ulong update;
	}
}

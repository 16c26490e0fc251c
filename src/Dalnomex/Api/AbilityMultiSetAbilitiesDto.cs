/*
 * One position and user_ability_id pair, serialized by MessagePack as members 0 and 1 in that
 * order.
 */
using System;

using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	[Serializable]
    public class AbilityMultiSetAbilitiesDto
	{
		[MessagePackMember(0)]
		public string position;
		[MessagePackMember(1)]
		public string user_ability_id;
	}
}

/*
 * A position and user_ability_id pair, written by MessagePack as members 0 and 1.
 */
using System;

using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	[Serializable]
    public class AbilitySetAbilitiesDto
	{
		[MessagePackMember(0)]
		public string position;
		[MessagePackMember(1)]
		public string user_ability_id;
	}
}

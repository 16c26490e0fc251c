/*
 * Groups a character_id with its ability entries as MessagePack members 0 and 1.
 */
using System;

using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	[Serializable]
    public class AbilityMultiSetListDto
	{
		[MessagePackMember(0)]
		public string character_id;
		[MessagePackMember(1)]
		public AbilityMultiSetAbilitiesDto[] abilities;
	}
}

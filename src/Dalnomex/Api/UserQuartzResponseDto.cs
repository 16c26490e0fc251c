/*
 * Packs paid and earned as two separate ints. No total is kept here.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserQuartzResponseDto
	{
		[MessagePackMember(0)]
		public int paid;

		[MessagePackMember(1)]
		public int earned;
	}
}

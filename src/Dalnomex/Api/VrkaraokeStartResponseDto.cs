/*
 * Carries a single string, content, as the whole packed response.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class VrkaraokeStartResponseDto
	{
		[MessagePackMember(0)]
		public string content;
	}
}

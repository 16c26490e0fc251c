using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// A situation in which a voice of the voice master plays.
	/// </summary>
	[Serializable]
	public class VoiceSituationsResponseData
	{
		[MessagePackMember(0)]
		public GameEnum.VoiceSituationType situation;
	}
}

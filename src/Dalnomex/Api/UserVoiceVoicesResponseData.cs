using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	/// <summary>
	/// A voice the player has unlocked, and when.
	/// </summary>
	[Serializable]
	public class UserVoiceVoicesResponseData
	{
		[MessagePackMember(0)]
		public string voice_id;
		[MessagePackMember(1)]
		public UserVoiceVoicesTimeResponseData time;
	}
}

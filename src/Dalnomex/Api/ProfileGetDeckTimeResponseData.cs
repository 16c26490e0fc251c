/*
 * Two unsigned 64-bit values, create and update, nested under a deck card's time member.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class ProfileGetDeckTimeResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public ulong create;
		[MsgPack.Serialization.MessagePackMember(1)]
		public ulong update;
	}
}

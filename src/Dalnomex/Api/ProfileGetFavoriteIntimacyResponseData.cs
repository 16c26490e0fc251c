/*
 * Carries four integers, level, exp, min and max; nothing here enforces that exp lies between min
 * and max.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class ProfileGetFavoriteIntimacyResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int level;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int exp;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int min;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int max;
	}
}

/*
 * Three integer skill levels for a deck card, held in MessagePack members 0 to 2.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class ProfileGetDeckSkillLevelsResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill3;
	}
}

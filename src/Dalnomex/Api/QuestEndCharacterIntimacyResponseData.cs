/*
 * Character intimacy before and after a quest, both as raw values and as levels, so a level change
 * can be read directly.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndCharacterIntimacyResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int before_level;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int after_level;
	}
}

/*
 * Card experience before and after a quest, held as two integers.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndCardExpResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
	}
}

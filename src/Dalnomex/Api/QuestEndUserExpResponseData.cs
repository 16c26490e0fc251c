/*
 * User experience before and after the quest, held as two integers.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndUserExpResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after;
	}
}

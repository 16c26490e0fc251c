/*
 * Wraps the user experience change as a single nested member.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndUserResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestEndUserExpResponseData exp;
	}
}

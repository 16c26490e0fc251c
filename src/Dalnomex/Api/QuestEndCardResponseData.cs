/*
 * Pairs a user card id with its before and after experience values.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndCardResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestEndCardExpResponseData exp;
	}
}

/*
 * Links a character id to its intimacy change; QuestEndResponseDto holds an array of these.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndCharacterResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string character_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestEndCharacterIntimacyResponseData intimacy;
	}
}

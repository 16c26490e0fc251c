/*
 * Profile of the supporter used in the quest: name, user id, rank, grade id, average level, an
 * unsigned 64-bit access value, and the nested card object holding main and sub cards.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string user_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int rank;
		[MsgPack.Serialization.MessagePackMember(3)]
		public string grade_id;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int average_level;
		[MsgPack.Serialization.MessagePackMember(5)]
		public ulong access;
		[MsgPack.Serialization.MessagePackMember(6)]
		public QuestEndSupporterCardResponseData card;
	}
}

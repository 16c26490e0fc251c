/*
 * A supporter sub card. Its leading members match the main card's up to parameter, but it has no
 * ability parameter or voices, so resource_ids sits at id 7 here. Code reading both kinds must
 * handle the two types separately.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardSubResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int level;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMember(5)]
		public QuestEndSupporterCardSubSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMember(6)]
		public QuestEndSupporterCardSubParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMember(7)]
		public string[] resource_ids;
	}
}

/*
 * Describes the supporter's main card: ids, name, level and phase, skill levels, a parameter
 * object and an ability_parameter object, resource id strings, and battle voices grouped by scene.
 * Compared with a sub card it adds ability_parameter and voice, which moves resource_ids to id 8.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardMainResponseData {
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
		public QuestEndSupporterCardMainSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMember(6)]
		public QuestEndSupporterCardMainParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMember(7)]
		public QuestEndSupporterCardMainAbilityParameterResponseData ability_parameter;
		[MsgPack.Serialization.MessagePackMember(8)]
		public string[] resource_ids;
		[MsgPack.Serialization.MessagePackMember(9)]
		public QuestEndSupporterCardMainVoiceResponseData[] voice;
	}
}

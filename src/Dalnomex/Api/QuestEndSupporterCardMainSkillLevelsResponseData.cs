/*
 * Skill levels of the supporter's main card as three integers, members 0 to 2.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardMainSkillLevelsResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill3;
	}
}

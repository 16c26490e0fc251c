/*
 * Three integer skill levels for a supporter sub card, members 0 to 2, shaped like the main card's
 * but a distinct type.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardSubSkillLevelsResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int skill1;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int skill2;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill3;
	}
}

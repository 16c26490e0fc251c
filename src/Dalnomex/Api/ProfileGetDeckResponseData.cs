/*
 * One deck card: ids, level, exp, phase, a locked flag, and nested skill-level and time objects.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class ProfileGetDeckResponseData {
		/// <summary>
		/// The MessagePack ids, not declaration order, set each member's packed position, so
		/// renumbering one breaks reading data packed with the old numbers.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public string user_card_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string card_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int level;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int exp;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int phase;
		[MsgPack.Serialization.MessagePackMember(5)]
		public bool locked;
		[MsgPack.Serialization.MessagePackMember(6)]
		public ProfileGetDeckSkillLevelsResponseData skill_levels;
		[MsgPack.Serialization.MessagePackMember(7)]
		public ProfileGetDeckTimeResponseData time;
	}
}

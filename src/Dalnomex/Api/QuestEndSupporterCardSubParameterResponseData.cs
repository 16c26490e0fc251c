/*
 * Seven integer values, health through accuracy, for a sub card. They have the same names and ids
 * as the main card's ability parameter type but belong to a separate type.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardSubParameterResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int speed;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMember(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMember(6)]
		public int accuracy;
	}
}

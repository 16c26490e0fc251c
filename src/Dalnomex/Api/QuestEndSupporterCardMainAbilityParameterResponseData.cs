/*
 * Seven integer values, health through accuracy, for the supporter's main card under
 * ability_parameter. The layout matches QuestEndSupporterCardSubParameterResponseData field for
 * field, but the two are separate types and cannot be used in place of each other.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardMainAbilityParameterResponseData {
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

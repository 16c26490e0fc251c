/*
 * Holds the seven stats of a supporter's main card. MessagePack fills them by member index 0 to 6,
 * not by field name.
 */
using UnityEngine;

namespace Dalnomex.Api {
	/// <summary>
	/// Stats of the main card, ordered like the ability parameter type.
	/// </summary>
	[System.Serializable]
	public class QuestEndSupporterCardMainParameterResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int health;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int attack;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int defense;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int speed;
		/// <summary>
		/// critical_rate is an int like the other stats, so it cannot hold a fractional rate.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int critical_rate;
		[MsgPack.Serialization.MessagePackMember(5)]
		public int agility;
		[MsgPack.Serialization.MessagePackMember(6)]
		public int accuracy;
	}
}

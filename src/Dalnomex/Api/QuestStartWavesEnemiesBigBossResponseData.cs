/*
 * Extra data for an enemy's big_boss member: the integers phase, down_turn and mob_phase, plus a
 * bgm string.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesEnemiesBigBossResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int phase;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int down_turn;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int mob_phase;
		[MsgPack.Serialization.MessagePackMember(3)]
		public string bgm;
	}
}

/*
 * One quest wave: its enemies, a bgm string and the character position entries, with each array
 * stored as its own member.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestStartWavesEnemiesResponseData[] enemies;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string bgm;
		[MsgPack.Serialization.MessagePackMember(2)]
		public QuestStartWavesCharacterPositionListResponseData[] character_position_list;
	}
}

/*
 * One entry of a wave's character position list, pairing a position object with an angle object.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesCharacterPositionListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestStartWavesCharacterPositionListPositionResponseData position;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestStartWavesCharacterPositionListAngleResponseData angle;
	}
}

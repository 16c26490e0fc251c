/*
 * Stage model animation position as three plain floats x, y and z, members 0 to 2.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartStageModelAnimationPositionResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public float x;
		[MsgPack.Serialization.MessagePackMember(1)]
		public float y;
		[MsgPack.Serialization.MessagePackMember(2)]
		public float z;
	}
}

/*
 * Top-level response holding an array of per-stage drop reward entries.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestGetDropRewardsListResponseDto {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestGetDropRewardsListListResponseData[] list;
	}
}

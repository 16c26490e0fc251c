/*
 * Top-level banner response whose single member is an array of banner entries.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestBannerListResponseDto {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestBannerListListResponseData[] list;
	}
}

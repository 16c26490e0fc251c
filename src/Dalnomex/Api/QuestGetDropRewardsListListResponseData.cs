/*
 * Maps one stage id to its drop_rewards RewardDto.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestGetDropRewardsListListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string stage_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public RewardDto drop_rewards;
	}
}

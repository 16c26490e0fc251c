/*
 * Score event totals before and after the quest, plus the reward tiers, each giving a name,
 * rewards and a required score.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndScoreEventResultResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int before_total;
		[MsgPack.Serialization.MessagePackMember(1)]
		public int after_total;
		[MsgPack.Serialization.MessagePackMember(2)]
		public QuestEndScoreEventResultRewardListResponseData[] reward_list;
	}
}

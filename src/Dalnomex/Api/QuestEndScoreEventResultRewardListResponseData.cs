/*
 * One score event reward tier: a name, its RewardDto and the integer score it requires.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndScoreEventResultRewardListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(1)]
		public RewardDto rewards;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int required_score;
	}
}

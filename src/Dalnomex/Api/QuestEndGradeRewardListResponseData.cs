/*
 * One grade reward row: the grade, its RewardDto and an integer priority, listed in
 * QuestEndResponseDto.grade_reward_list.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndGradeRewardListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public GameEnum.QuestStageGrade grade;
		[MsgPack.Serialization.MessagePackMember(1)]
		public RewardDto rewards;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int priority;
	}
}

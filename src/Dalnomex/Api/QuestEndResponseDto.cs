/*
 * Top-level result of ending a quest. It gathers user and per-card experience, per-character
 * intimacy, several RewardDto groups, score event progress, grade rewards, the supporter used, and
 * before-and-after stage grades. Its seventeen members use MessagePack ids 0 to 16 in declaration
 * order.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndResponseDto {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestEndUserResponseData user;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestEndCardResponseData[] card;
		[MsgPack.Serialization.MessagePackMember(2)]
		public QuestEndCharacterResponseData[] character;
		[MsgPack.Serialization.MessagePackMember(3)]
		public string status;
		/// <summary>
		/// Each reward category has its own RewardDto member, so adding a category means a new
		/// member with a new id.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public RewardDto enemy_rewards;
		[MsgPack.Serialization.MessagePackMember(5)]
		public RewardDto luna_rewards;
		[MsgPack.Serialization.MessagePackMember(6)]
		public RewardDto first_time_rewards;
		[MsgPack.Serialization.MessagePackMember(7)]
		public RewardDto intimacy_rewards;
		[MsgPack.Serialization.MessagePackMember(8)]
		public QuestEndScoreEventResultResponseData score_event_result;
		[MsgPack.Serialization.MessagePackMember(9)]
		public QuestEndGradeRewardListResponseData[] grade_reward_list;
		[MsgPack.Serialization.MessagePackMember(10)]
		public QuestEndSupporterResponseData supporter;
		[MsgPack.Serialization.MessagePackMember(11)]
		public GameEnum.SupporterStatus supporter_status;
		[MsgPack.Serialization.MessagePackMember(12)]
		public int score;
		[MsgPack.Serialization.MessagePackMember(13)]
		public int bonus_score;
		/// <summary>
		/// stage_grade and before_stage_grade share the QuestStageGrade enum, so the two can be
		/// compared directly.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(14)]
		public GameEnum.QuestStageGrade stage_grade;
		[MsgPack.Serialization.MessagePackMember(15)]
		public GameEnum.QuestStageGrade before_stage_grade;
		[MsgPack.Serialization.MessagePackMember(16)]
		public QuestEndBeforeDataResponseData before_data;
	}
}

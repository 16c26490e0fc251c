/*
 * Records a quest's earlier result: score, grade, total and maximum boss damage, remaining HP
 * percentage and turn count. QuestEndResponseDto nests it as before_data.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndBeforeDataResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public int score;
		[MsgPack.Serialization.MessagePackMember(1)]
		public GameEnum.QuestStageGrade grade;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int total_damage;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int max_boss_damage;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int hp_remain_percentage;
		[MsgPack.Serialization.MessagePackMember(5)]
		public int turn;
	}
}

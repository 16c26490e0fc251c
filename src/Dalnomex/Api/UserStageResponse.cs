/*
 * Packs a user's stage records. Each stage has a score, a turn count, damage figures, a grade of
 * type GameEnum.QuestStageGrade and a time record with four ulong values.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserStageResponseDto
	{
		[MessagePackMember(0)]
		public UserStageStagesResponseData[] stages;
	}
	[Serializable]
	public class UserStageStagesResponseData
	{
		[MessagePackMember(0)]
		public string stage_id;

		[MessagePackMember(1)]
		public UserStageStagesTimeResponseData time;

		[MessagePackMember(2)]
		public int score;

		[MessagePackMember(3)]
		public int turn;

		[MessagePackMember(4)]
		public int max_boss_damage;

		/// <summary>
		/// remain_hp_percentage is a plain int, and no range is checked here.
		/// </summary>
		[MessagePackMember(5)]
		public int remain_hp_percentage;

		[MessagePackMember(6)]
		public int total_damage;

		[MessagePackMember(7)]
		public GameEnum.QuestStageGrade grade;
	}
	[Serializable]
	public class UserStageStagesTimeResponseData
	{
		[MessagePackMember(0)]
		public ulong create;

		[MessagePackMember(1)]
		public ulong update;

		[MessagePackMember(2)]
		public ulong complete;

		[MessagePackMember(3)]
		public ulong latest_start;
	}
}

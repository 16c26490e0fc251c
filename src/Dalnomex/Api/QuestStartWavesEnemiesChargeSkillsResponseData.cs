/*
 * One enemy charge skill: its id, a display flag, integer charge_turn and use_limit values, and
 * the nested skill object. Enemies hold an array of these in charge_skills.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesEnemiesChargeSkillsResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string enemy_charge_skill_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public bool is_display;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int charge_turn;
		[MsgPack.Serialization.MessagePackMember(3)]
		public int use_limit;
		[MsgPack.Serialization.MessagePackMember(4)]
		public QuestStartWavesEnemiesChargeSkillsSkillResponseData skill;
	}
}

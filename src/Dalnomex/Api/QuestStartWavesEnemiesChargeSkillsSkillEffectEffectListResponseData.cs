/*
 * Describes one effect of an enemy charge skill, decoded by member index 0 to 7. It is an element
 * of effect_list, and the enclosing effect block adds one cooldown for the whole list.
 */
using UnityEngine;

namespace Dalnomex.Api {
	/// <summary>
	/// Probability is sent as an int, so any fraction is lost.
	/// </summary>
	[System.Serializable]
	public class QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string skill_effect_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(2)]
		public int rank;
		/// <summary>
		/// target decodes into an enum, so a number the enum lacks still arrives cast to it.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public GameEnum.SkillEffectTarget target;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int target_num;
		[MsgPack.Serialization.MessagePackMember(5)]
		public int probability;
		/// <summary>
		/// detail is a nested object and stays null when the reply holds nil for it.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListDetailResponseData detail;
		[MsgPack.Serialization.MessagePackMember(7)]
		public bool is_main_group;
	}
}

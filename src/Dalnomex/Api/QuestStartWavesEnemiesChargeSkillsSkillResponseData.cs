/*
 * Describes the skill behind an enemy charge skill entry: ids, display text, two enums, resource
 * ids and max level, decoded by member index 0 to 8. Effects and cooldown sit in the nested effect
 * block.
 */
using UnityEngine;

namespace Dalnomex.Api {
	/// <summary>
	/// The effect block holds the list of effects and the cooldown.
	/// </summary>
	[System.Serializable]
	public class QuestStartWavesEnemiesChargeSkillsSkillResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string skill_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(2)]
		public string description;
		/// <summary>
		/// battle_target and skill_type decode from numbers into enums, so a value the enums lack
		/// arrives cast without error.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public GameEnum.SkillBattleTarget battle_target;
		[MsgPack.Serialization.MessagePackMember(4)]
		public GameEnum.SkillType skill_type;
		[MsgPack.Serialization.MessagePackMember(5)]
		public string resource_id;
		[MsgPack.Serialization.MessagePackMember(6)]
		public string icon_resource_id;
		[MsgPack.Serialization.MessagePackMember(7)]
		public int max_level;
		/// <summary>
		/// effect is the last member, at index 8, so a new field takes index 9.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public QuestStartWavesEnemiesChargeSkillsSkillEffectResponseData effect;
	}
}

/*
 * Describes one enemy in a quest wave. It holds identity and attribute, weak weapon types, AI,
 * level, name and a boss flag, plus parameters, model, regular and charge skills, and inherence
 * strings. It also has exp and luna amounts, reward entries, a shader choice and big boss data,
 * using ids 0 to 16 in declaration order.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartWavesEnemiesResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string enemy_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string attribute;
		/// <summary>
		/// Weapon types are raw integers here rather than an enum, unlike shader below.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int[] weak_weapon_types;
		[MsgPack.Serialization.MessagePackMember(3)]
		public QuestStartWavesEnemiesEnemyAiResponseData enemy_ai;
		[MsgPack.Serialization.MessagePackMember(4)]
		public int level;
		[MsgPack.Serialization.MessagePackMember(5)]
		public string name;
		[MsgPack.Serialization.MessagePackMember(6)]
		public bool is_boss;
		[MsgPack.Serialization.MessagePackMember(7)]
		public QuestStartWavesEnemiesParameterResponseData parameter;
		[MsgPack.Serialization.MessagePackMember(8)]
		public QuestStartWavesEnemiesModelResponseData model;
		[MsgPack.Serialization.MessagePackMember(9)]
		public QuestStartWavesEnemiesSkillsResponseData[] skills;
		[MsgPack.Serialization.MessagePackMember(10)]
		public QuestStartWavesEnemiesChargeSkillsResponseData[] charge_skills;
		[MsgPack.Serialization.MessagePackMember(11)]
		public string[] inherences;
		[MsgPack.Serialization.MessagePackMember(12)]
		public int exp;
		[MsgPack.Serialization.MessagePackMember(13)]
		public int luna;
		[MsgPack.Serialization.MessagePackMember(14)]
		public QuestStartWavesEnemiesRewardsResponseData[] rewards;
		[MsgPack.Serialization.MessagePackMember(15)]
		public GameEnum.EnemyShader shader;
		/// <summary>
		/// A freshly constructed instance holds null here, as in every reference member of this
		/// type.
		/// </summary>
		[MsgPack.Serialization.MessagePackMember(16)]
		public QuestStartWavesEnemiesBigBossResponseData big_boss;
	}
}

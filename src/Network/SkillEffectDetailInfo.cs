/*
 * Holds the detail values of one skill effect. Three response record types pass their same-named
 * fields to one private constructor: plain skill effects, and the skills and charge skills of
 * quest-start wave enemies. That constructor converts the effect type with Convert and copies
 * every other value, so no reference to the source record is kept.
 */
using UnityEngine;

using Dalnomex.Api;

namespace Network
{
	public class SkillEffectDetailInfo
	{
		private SkillEffectDetailInfo(GameEnum.SkillEffectEffectType effectType, int value, int value2, GameEnum.SkillEffectValueType valueType, int valueCap, GameEnum.SkillEffectValueCapType valueCapType, int turn, int effectCount, GameEnum.SkillTargetSkillEffectType targetSkillEffectType)
		{
			// Only effectType is stored as a Game.AttachEffect.AttachEffectType rather than the
			// response enum; the other enums are kept as received.
			this.effectType = effectType.Convert();

			this.value = value;
			this.value2 = value2;
			this.valueType = valueType;
			this.valueCap = valueCap;
			this.valueCapType = valueCapType;
			this.turn = turn;
			this.effectCount = effectCount;
			this.targetSkillEffectType = targetSkillEffectType;
		}

		/// <summary>
		/// To support another record type, add a constructor that forwards the same nine fields in
		/// this order.
		/// </summary>
		public SkillEffectDetailInfo(SkillEffectDetailResponseData dto)
			: this(dto.effect_type, dto.value, dto.value2, dto.value_type, dto.value_cap, dto.value_cap_type, dto.turn, dto.effect_count, dto.target_skill_effect_type)
		{
		}
		
		public SkillEffectDetailInfo(QuestStartWavesEnemiesSkillsEffectEffectListDetailResponseData dto)
			: this(dto.effect_type, dto.value, dto.value2, dto.value_type, dto.value_cap, dto.value_cap_type, dto.turn, dto.effect_count, dto.target_skill_effect_type)
		{
		}

		public SkillEffectDetailInfo(QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListDetailResponseData dto)
			: this(dto.effect_type, dto.value, dto.value2, dto.value_type, dto.value_cap, dto.value_cap_type, dto.turn, dto.effect_count, dto.target_skill_effect_type)
		{
		}
		
		public Game.AttachEffect.AttachEffectType effectType { get; private set; }
		public int value { get; private set; }
		public int value2 { get; private set; }
		public GameEnum.SkillEffectValueType valueType { get; private set; }
		public int valueCap { get; private set; }
		public GameEnum.SkillEffectValueCapType valueCapType { get; private set; }
		public int turn { get; private set; }
		public int effectCount { get; private set; }
		public GameEnum.SkillTargetSkillEffectType targetSkillEffectType { get; private set; }
	}



}

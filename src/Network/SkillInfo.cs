/*
 * Builds one skill record from the skill master or from either quest-start enemy skill shape. All
 * constructors share Initialize, which converts the type and target and creates an empty level
 * list. Master data then appends every level in order, while the enemy shapes append at most their
 * single effect as level 1.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// スキル情報。スキルマスター、またはクエスト開始時に届く敵スキル（レベル1のみ）から作る。
	/// </summary>
	public class SkillInfo
	{
		public SkillInfo(SkillMasterResponseData dto)
		{
			Initialize(dto.skill_id, dto.name, dto.description, dto.skill_type, dto.battle_target, dto.resource_id, dto.icon_resource_id, dto.max_level);
			// A null level list leaves the list empty, and GetEffectByLevel then returns null for
			// every level.
			if (dto.skill_level_list != null) {
				foreach (var level in dto.skill_level_list) {
					this.skillLevelList.Add(new SkillLevelEffectInfo(level));
				}
			}
		}

		public SkillInfo(QuestStartWavesEnemiesSkillsResponseData dto)
		{
			// Initialize must run first because it creates skillLevelList; adding to the list
			// before that would throw.
			Initialize(dto.skill_id, dto.name, dto.description, dto.skill_type, dto.battle_target, dto.resource_id, dto.icon_resource_id, dto.max_level);
			if (dto.effect != null) {
				this.skillLevelList.Add(new SkillLevelEffectInfo(dto.effect));
			}
		}

		public SkillInfo(QuestStartWavesEnemiesChargeSkillsSkillResponseData dto)
		{
			Initialize(dto.skill_id, dto.name, dto.description, dto.skill_type, dto.battle_target, dto.resource_id, dto.icon_resource_id, dto.max_level);
			if (dto.effect != null) {
				this.skillLevelList.Add(new SkillLevelEffectInfo(dto.effect));
			}
		}

		private void Initialize(string skillId, string name, string description, GameEnum.SkillType skillType, GameEnum.SkillBattleTarget battleTarget, string resourceId, string iconResourceId, int maxLevel)
		{
			this.skillId = skillId;
			this.name = name;
			this.description = description;
			this.skillType = skillType.Convert();
			this.battleTarget = battleTarget.Convert();
			this.resourceId = resourceId;
			this.iconResourceId = iconResourceId;
			this.maxLevel = maxLevel;
			this.skillLevelList = new List<SkillLevelEffectInfo>();
		}

		public string skillId { get; private set; }
		public string name { get; private set; }
		public string description { get; private set; }
		public GameEnum.BattleSkillType skillType { get; private set; }
		public GameEnum.BattleTargetGroup battleTarget { get; private set; }
		public string resourceId { get; private set; }
		public string iconResourceId { get; private set; }
		public int maxLevel { get; private set; }

		/// <summary>
		/// レベル1から順のレベル情報。レベル n は [n - 1]。
		/// </summary>
		public List<SkillLevelEffectInfo> skillLevelList { get; private set; }

		/// <summary>
		/// 指定レベルの情報。そのレベルが無ければ null。
		/// </summary>
		public SkillLevelEffectInfo GetEffectByLevel(int level)
		{
			// Checks against the list size, not maxLevel. With three levels, level 3 reads [2]
			// while 0 or 4 gives null; an enemy skill with one entry gives null from level 2 on.
			if (level < 1 || this.skillLevelList.Count < level) {
				return null;
			}
			return this.skillLevelList[level - 1];
		}
	}
}

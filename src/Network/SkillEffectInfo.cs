/*
 * Builds one skill effect record from any of three response shapes: the master data or two
 * quest-start enemy forms. Each constructor passes the same fields to Initialize, which converts
 * the target and stores everything in properties that are read-only from outside.
 */
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// スキル効果情報。マスターとクエスト開始時の敵スキル、いずれの形からも同じ形にまとめる。
	/// </summary>
	public class SkillEffectInfo
	{
		public SkillEffectInfo(SkillEffectMasterResponseData dto)
		{
			// dto is dereferenced directly, so a null dto throws NullReferenceException; each call
			// also wraps the detail in a new SkillEffectDetailInfo.
			Initialize(dto.skill_effect_id, dto.name, dto.rank, dto.target, dto.target_num, dto.is_main_group, dto.probability, new SkillEffectDetailInfo(dto.detail));
		}

		public SkillEffectInfo(QuestStartWavesEnemiesSkillsEffectEffectListResponseData dto)
		{
			Initialize(dto.skill_effect_id, dto.name, dto.rank, dto.target, dto.target_num, dto.is_main_group, dto.probability, new SkillEffectDetailInfo(dto.detail));
		}

		public SkillEffectInfo(QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListResponseData dto)
		{
			Initialize(dto.skill_effect_id, dto.name, dto.rank, dto.target, dto.target_num, dto.is_main_group, dto.probability, new SkillEffectDetailInfo(dto.detail));
		}

		private void Initialize(string skillEffectId, string name, int rank, GameEnum.SkillEffectTarget target, int targetNum, bool isMainGroup, int probability, SkillEffectDetailInfo detail)
		{
			this.skillEffectId = skillEffectId;
			this.name = name;
			this.rank = rank;
			// The only field changed on the way in: Convert turns the response target type into
			// the battle target type.
			this.target = target.Convert();
			this.targetNum = targetNum;
			this.isMainGroup = isMainGroup;
			this.probability = probability;
			this.detail = detail;
		}

		public string skillEffectId { get; private set; }
		public string name { get; private set; }
		public int rank { get; private set; }
		/// <summary>
		/// 効果の対象（バトル用に変換済み）
		/// </summary>
		public GameEnum.BattleTargetType target { get; private set; }
		public int targetNum { get; private set; }
		public bool isMainGroup { get; private set; }
		public int probability { get; private set; }
		public SkillEffectDetailInfo detail { get; private set; }
	}
}

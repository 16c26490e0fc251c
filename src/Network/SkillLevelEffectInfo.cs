/*
 * Holds one level of a skill: its cooldown, level-up description and effect list. The master-data
 * constructor keeps only the effect ids and turns them into SkillEffectInfo on the first read of
 * effectList, then caches the result. The two quest constructors build the list at once from the
 * effects in the answer.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// スキルの1レベル分の情報（チャージ、レベルアップ説明、効果リスト）。
	/// </summary>
	public class SkillLevelEffectInfo
	{
		/// <summary>
		/// Set only by the master constructor; on the quest paths it stays null and _effectList is
		/// filled instead.
		/// </summary>
		private string[] _effectIds;
		private List<SkillEffectInfo> _effectList;

		/// <summary>
		/// マスターのレベル情報。効果はIDで持ち、スキル効果マスターはスキルマスターより後に読まれるので、初めて読んだ時に引く。
		/// </summary>
		public SkillLevelEffectInfo(SkillSkillLevelListResponseData dto)
		{
			this._effectIds = dto.effect_list;
			this.cooldown = dto.cool_down;
			this.levelUpDescription = dto.level_up_description;
		}

		public SkillLevelEffectInfo(QuestStartWavesEnemiesSkillsEffectResponseData dto)
		{
			this._effectList = new List<SkillEffectInfo>();
			if (dto.effect_list != null) {
				foreach (var effect in dto.effect_list) {
					// A null entry stays null rather than being dropped, so positions in the list
					// match the answer's.
					this._effectList.Add(effect == null ? null : new SkillEffectInfo(effect));
				}
			}
			// levelUpDescription keeps its default value on this path.
			this.cooldown = dto.cool_down;
		}

		public SkillLevelEffectInfo(QuestStartWavesEnemiesChargeSkillsSkillEffectResponseData dto)
		{
			this._effectList = new List<SkillEffectInfo>();
			if (dto.effect_list != null) {
				foreach (var effect in dto.effect_list) {
					this._effectList.Add(effect == null ? null : new SkillEffectInfo(effect));
				}
			}
			this.cooldown = dto.cool_down;
		}

		/// <summary>
		/// 再使用に必要なターン数
		/// </summary>
		public int cooldown { get; private set; }

		public GameEnum.SkillLevelUpDescription levelUpDescription { get; private set; }

		/// <summary>
		/// 効果リスト。マスターに無い効果IDは null で入る。
		/// </summary>
		public List<SkillEffectInfo> effectList
		{
			get {
				// Runs only once: a null or empty id array caches an empty list, and every later
				// read returns that same list object.
				if (this._effectList == null) {
					var list = new List<SkillEffectInfo>();
					if (this._effectIds != null) {
						foreach (var id in this._effectIds) {
							list.Add(DalnomexDataManager.GetMaster().GetSkillEffectInfo(id));
						}
					}
					this._effectList = list;
				}
				return this._effectList;
			}
		}
	}
}

/*
 * Wraps a card's skill ids and looks each one up in the master data when asked. Each Info property
 * queries the master on every access and returns null for a missing or empty id. The list methods
 * build new four-entry lists in the order leader, skill1, skill2, skill3. skill0 has no lookup
 * here.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// カードのスキル構成。skill0 はレベル1固定の基本スキル、skill1〜3 はレベルを上げられるスキル、leader はリーダースキル。
	/// リスト系は [0]=リーダー、[1]〜[3]=skill1〜3 の並び（ユーザーカードのスキルレベルのリストと揃える）。
	/// </summary>
	public class SkillsInfo
	{
		public SkillsInfo(CharacterSkillsDto dto)
		{
			this.dto = dto;
		}

		private CharacterSkillsDto dto { get; set; }

		public string skill0 { get { return dto.skill0; } }
		public string skill1 { get { return dto.skill1; } }
		public string skill2 { get { return dto.skill2; } }
		public string skill3 { get { return dto.skill3; } }
		public string leader { get { return dto.leader; } }

		/// <summary>
		/// Not cached: each read calls _GetSkillInfo again.
		/// </summary>
		public SkillInfo skill1Info { get { return _GetSkillInfo(skill1); } }
		public SkillInfo skill2Info { get { return _GetSkillInfo(skill2); } }
		public SkillInfo skill3Info { get { return _GetSkillInfo(skill3); } }
		public SkillInfo leaderInfo { get { return _GetSkillInfo(leader); } }

		/// <summary>
		/// [リーダー, skill1, skill2, skill3]。無いスキルは null で入る。
		/// </summary>
		public List<SkillInfo> GetSkillList()
		{
			return new List<SkillInfo> { leaderInfo, skill1Info, skill2Info, skill3Info };
		}

		/// <summary>
		/// 各スキルの最大レベル。リーダーは1、無いスキルは0。
		/// </summary>
		public List<int> GetMaxSkillLevelList()
		{
			// For example, a card that has only skill1, with max level 5, gives [1, 5, 0, 0].
			return new List<int> { 1, _GetMaxLevel(skill1Info), _GetMaxLevel(skill2Info), _GetMaxLevel(skill3Info) };
		}

		/// <summary>
		/// 入手時のスキルレベル。あるスキルは1、無いスキルは0。
		/// </summary>
		public List<int> GetFirstSkillLevelList()
		{
			return new List<int> { 1, skill1Info != null ? 1 : 0, skill2Info != null ? 1 : 0, skill3Info != null ? 1 : 0 };
		}

		private static int _GetMaxLevel(SkillInfo info)
		{
			return info != null ? info.maxLevel : 0;
		}

		private static SkillInfo _GetSkillInfo(string skillId)
		{
			// An empty id skips the master lookup and yields null, which the list methods turn
			// into 0.
			if (string.IsNullOrEmpty(skillId)) {
				return null;
			}
			return DalnomexDataManager.GetMaster().GetSkillInfo(skillId);
		}
	}
}

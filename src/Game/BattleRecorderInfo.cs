/*
 * Keeps a rolling record of skill uses. Each record exists both as data in
 * BattleRecorderData.skillRecords and as a BattleSkillRecordInfo in a parallel list. The two lists
 * are added to and trimmed together, so their positions match. Each record stores the skill id, a
 * one-based wave number and the side of the target.
 */
using System.Collections.Generic;

namespace Game
{
	public class BattleRecorderInfo
	{
		private BattleRecorderData _data;

		private List<BattleSkillRecordInfo> _skillRecords;

		public BattleRecorderInfo(BattleRecorderData _data)
		{
			this._data = _data;
			this._skillRecords = Utility.ConvertList<BattleSkillRecordData, BattleSkillRecordInfo>(_data.skillRecords, (BattleSkillRecordData rec) => new BattleSkillRecordInfo(rec), true, true);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleSkillRecordInfo> skillRecords
		{
			get
			{
				return this._skillRecords.AsReadOnly();
			}
		}

		public int skillRecordCount
		{
			get
			{
				return this._skillRecords.Count;
			}
		}

		/// <summary>
		/// A null skill makes _CreateSkillRecord return null, so an error is logged and nothing is
		/// stored. Otherwise the record is appended to both lists, then the oldest entries are
		/// removed from the front until at most RECORD_COUNT remain. For example, if the lists
		/// already hold RECORD_COUNT entries, one add leaves RECORD_COUNT + 1, and one pass of the
		/// loop removes index 0 from each list.
		/// </summary>
		public void AddSkillRecord(int currentWaveIdex, BattleCharacterSkillInfo skill, BattleCharacterInfo actor, BattleCharacterInfo target)
		{
			BattleSkillRecordData battleSkillRecordData = this._CreateSkillRecord(currentWaveIdex, skill, actor, target);
			if (battleSkillRecordData == null)
			{
				UnityEngine.Debug.LogError("AddSkillRecord: skillRecord == null");
				return;
			}
			BattleSkillRecordInfo item = new BattleSkillRecordInfo(battleSkillRecordData);
			this._skillRecords.Add(item);
			this._data.skillRecords.Add(battleSkillRecordData);
			while (this._skillRecords.Count > BattleDefine.BattleRecordDefine.RECORD_COUNT)
			{
				this._skillRecords.RemoveAt(0);
				this._data.skillRecords.RemoveAt(0);
			}
		}

		private BattleSkillRecordData _CreateSkillRecord(int currentWaveIndex, BattleCharacterSkillInfo skill, BattleCharacterInfo actor, BattleCharacterInfo target)
		{
			if (skill == null)
			{
				return null;
			}
			BattleSkillRecordData battleSkillRecordData = new BattleSkillRecordData();
			battleSkillRecordData.skillId = skill.skillId;
			// The stored wave is one-based: wave index 0 is recorded as 1.
			battleSkillRecordData.wave = currentWaveIndex + 1;
			// With a null target, targetCategory keeps its default value. Boss is checked first,
			// so a boss target is recorded as BOSS even if isUser is true. Otherwise non-user
			// targets become ENEMY and user targets become PLAYER.
			if (target != null)
			{
				if (target.isBoss)
				{
					battleSkillRecordData.targetCategory = BattleDefine.BattleRecordDefine.BOSS;
				}
				else if (!target.isUser)
				{
					battleSkillRecordData.targetCategory = BattleDefine.BattleRecordDefine.ENEMY;
				}
				else
				{
					battleSkillRecordData.targetCategory = BattleDefine.BattleRecordDefine.PLAYER;
				}
			}
			return battleSkillRecordData;
		}
	}
}

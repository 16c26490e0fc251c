/*
 * Serializable log of skill records, each holding a skill id, a wave number and a target category
 * number. The recorder starts with an empty list.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	[Serializable]
	public class BattleRecorderData
	{
		public List<BattleSkillRecordData> skillRecords;

		public BattleRecorderData()
		{
			this.skillRecords = new List<BattleSkillRecordData>();
		}
	}

	[Serializable]
	public class BattleSkillRecordData
	{
		public string skillId;

		public int wave;

		public int targetCategory;
	}
}

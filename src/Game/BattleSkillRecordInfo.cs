
/*
 * Read-only wrapper over one skill record. It exposes the skill id, the one-based wave and the
 * target category that BattleRecorderInfo sets.
 */
namespace Game
{
	public class BattleSkillRecordInfo
	{
		private BattleSkillRecordData _data;

		public BattleSkillRecordInfo(BattleSkillRecordData _data)
		{
			this._data = _data;
		}

		public string skillId
		{
			get
			{
				return this._data.skillId;
			}
		}

		public int wave
		{
			get
			{
				return this._data.wave;
			}
		}

		public int targetCategory
		{
			get
			{
				return this._data.targetCategory;
			}
		}
	}
}

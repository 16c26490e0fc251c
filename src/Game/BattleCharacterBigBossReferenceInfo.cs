/*
 * Read-only view of a character's big boss reference: the boss index, this character's mode index
 * and the mode count. BattleCharacterInfo compares these to decide boss break and death.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterBigBossReferenceInfo
	{
		private BattleCharacterBigBossReferenceData _data;

		public BattleCharacterBigBossReferenceInfo( BattleCharacterBigBossReferenceData data )
		{
			this._data = data;
		}

		public int bigBossIndex
		{
			get { return this._data.bigBossIndex; }
		}

		public int bigBossModeIndex
		{
			get { return this._data.bigBossModeIndex; }
		}

		public int bigBossModeCount
		{
			get { return this._data.bigBossModeCount; }
		}
	}
}

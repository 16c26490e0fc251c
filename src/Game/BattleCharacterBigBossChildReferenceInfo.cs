/*
 * Read-only view of which big boss child a character refers to, along with its target phase index
 * and count.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterBigBossChildReferenceInfo
	{
		private BattleCharacterBigBossChildReferenceData _data;

		public BattleCharacterBigBossChildReferenceInfo( BattleCharacterBigBossChildReferenceData data )
		{
			this._data = data;
		}

		public int bigBossChildIndex
		{
			get { return this._data.bigBossChildIndex; }
		}

		/// <summary>
		/// Reads the data's bigBossTargetPhaseIndex and bigBossTargetPhaseCount fields under
		/// child-prefixed names.
		/// </summary>
		public int bigBossChildTargetPhaseIndex
		{
			get { return this._data.bigBossTargetPhaseIndex; }
		}

		public int bigBossChildTargetPhaseCount
		{
			get { return this._data.bigBossTargetPhaseCount; }
		}
	}
}

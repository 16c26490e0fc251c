/*
 * Read-only view of BattleBigBossChildModeData. BattleBigBossChildInfo matches targetBigBossPhase
 * against the boss's currentModeIndex to choose which statusIndex applies.
 */
using UnityEngine;

namespace Game
{
	public class BattleBigBossChildModeInfo
	{
		private BattleBigBossChildModeData _data;

		public BattleBigBossChildModeInfo(BattleBigBossChildModeData data)
		{
			_data = data;
		}
		//--------------------------------
		//	status info
		//--------------------------------

		public int statusIndex				{ get { return _data.statusIndex; } }
		public int targetBigBossPhase		{ get { return _data.targetBigBossPhase; } }
	}
}

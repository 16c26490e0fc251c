/*
 * Serializable big boss state: an ordered mode list and the active mode's index.
 */
using System.Collections.Generic; // List
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class BattleBigBossData
	{
		public int bigBossIndex;
		public List<BattleBigBossModeData> modeList;
		public int currentModeIndex;
	}
}

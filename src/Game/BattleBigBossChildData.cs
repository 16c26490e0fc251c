/*
 * Serializable input for BattleBigBossChildInfo: a child index and its list of modes, one per boss
 * phase.
 */
using System.Collections.Generic; // List
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class BattleBigBossChildData
	{
		public int bigBossChildIndex;
		public List<BattleBigBossChildModeData> modeList;
	}
}

/*
 * Wraps a BattleBigBossChildData for a unit tied to a big boss. The constructor wraps each mode
 * entry in a BattleBigBossChildModeInfo. currentMode picks the entry whose targetBigBossPhase
 * equals the boss's currentModeIndex, so the child's mode follows the boss as the boss's index
 * advances.
 */
using System.Collections.Generic; // List
using UnityEngine;

namespace Game
{
	public class BattleBigBossChildInfo
	{
		private BattleBigBossChildData _data;

		public BattleBigBossChildInfo(BattleBigBossChildData data, BattleBigBossInfo targetBigBoss)
		{
			_data = data;
			this.targetBigBoss = targetBigBoss;
			modeList = Utility.ConvertList(data.modeList, mode =>
				new BattleBigBossChildModeInfo(mode)
			);
		}

		//--------------------------------
		//	meta info
		//--------------------------------
		public BattleBigBossInfo targetBigBoss								{ get; private set; }
		public int bigBossChildIndex										{ get { return _data.bigBossChildIndex; } }

		//--------------------------------
		//	mode
		//--------------------------------
		public List<BattleBigBossChildModeInfo> modeList					{ get; private set; }
		public BattleBigBossChildModeInfo currentMode
		{
			get
			{
				// Without a boss there is no phase to match, so an error is logged and null is
				// returned.
				if (targetBigBoss == null)
				{
					Debug.LogError("BattleBigBossChildInfo.targetBigBoss == null");
					return null;
				}
				return FindCurrentModeByBossPhase(targetBigBoss.currentModeIndex);
			}
		}

		public BattleBigBossChildModeInfo FindCurrentModeByBossPhase(int bossPhase)
		{
			// Find returns the first entry for the phase, or null when no entry names it.
			return modeList.Find(mode => mode.targetBigBossPhase == bossPhase);
		}
	}
}

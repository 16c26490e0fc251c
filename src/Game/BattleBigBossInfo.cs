/*
 * Tracks a big boss's progress through an ordered list of modes. currentModeIndex is stored in the
 * wrapped data, and StepBigBossModeIndex increments it in place. Because of that, currentMode,
 * nextMode, isDownMode and any BattleBigBossChildInfo reading this boss all move together.
 * Non-DOWN modes after the current one make up the remaining HP stock.
 */
using System.Collections.Generic; // List
using UnityEngine;

namespace Game
{
	public class BattleBigBossInfo
	{
		private BattleBigBossData _data;

		public BattleBigBossInfo(BattleBigBossData data)
		{
			_data = data;
			modeList = Utility.ConvertList(data.modeList, mode =>
				new BattleBigBossModeInfo(mode)
			);
		}

		//--------------------------------
		//	meta info
		//--------------------------------
		public int bigBossIndex																			{ get { return _data.bigBossIndex; } }

		//--------------------------------
		//	mode
		//--------------------------------
		public int currentModeIndex																		{ get { return _data.currentModeIndex; } }
		public BattleBigBossModeInfo currentMode														{ get { return modeList.GetSafe(currentModeIndex); } }
		public BattleBigBossModeInfo nextMode															{ get { return modeList.GetSafe(currentModeIndex + 1); } }
		public List<BattleBigBossModeInfo> modeList														{ get; private set; }
		/// <summary>
		/// A null currentMode reads as not down.
		/// </summary>
		public bool isDownMode																			{ get { return currentMode == null ? false : currentMode.mode == BigBossMode.DOWN; } }

		//--------------------------------
		//	method
		//--------------------------------
		public void StepBigBossModeIndex()																{ _data.currentModeIndex++; }
		/// <summary>
		/// Counts the non-DOWN modes, minus one for the first, floored at zero. For example, modes
		/// [NORMAL, NORMAL, DOWN, NORMAL] give 3 - 1 = 2 stocks, and a list with only DOWN modes
		/// gives 0.
		/// </summary>
		public int GetMaxHpStock()																		{ return Mathf.Max(modeList.FindAll(mode => mode.mode != BigBossMode.DOWN).Count - 1, 0); }
		public int GetRemainHpStock()
		{
			int remainCount = 0;
			// Counts non-DOWN modes strictly after the current one. With the list above, index 0
			// scans indices 1 to 3 and returns 2, matching the maximum. Index 3 leaves the loop
			// empty and returns 0.
			for (int index = currentModeIndex + 1; index < modeList.Count; ++index)
			{
				BattleBigBossModeInfo mode = modeList.GetSafe(index);
				if (mode != null && mode.mode != BigBossMode.DOWN)
				{
					++remainCount;
				}
			}
			return remainCount;
		}

		//--------------------------------
		//	for debug
		//--------------------------------
		public override string ToString()																
		{
			return string.Format("[BattleBigBossInfo: bigBossIndex={0}, currentModeIndex={1}, currentMode={2}, nextMode={3}, modeList={4}]", bigBossIndex, currentModeIndex, currentMode, nextMode, modeList);
		}

		public override bool Equals(System.Object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != typeof(BattleBigBossInfo))
			{
				return false;
			}

			BattleBigBossInfo target = (BattleBigBossInfo)obj;
			// Compares the index fields, the mode list element by element through
			// Utility.ListEquals, and the derived members.
			return (this.bigBossIndex == target.bigBossIndex) &&
					(this.currentModeIndex == target.currentModeIndex) &&
					(this.currentMode == target.currentMode) &&
					(this.nextMode == target.nextMode) &&
					(Utility.ListEquals(this.modeList, target.modeList)) &&
					(this.isDownMode == target.isDownMode);
		}
		public override int GetHashCode()
		{
			int hash = this.bigBossIndex;
			return	hash.GetHashCode() ^
					this.currentModeIndex.GetHashCode() ^
					(currentMode == null ? 0 : currentMode.GetHashCode()) ^
					(nextMode == null ? 0 : nextMode.GetHashCode()) ^
					(modeList == null ? 0 : modeList.GetHashCode()) ^
					isDownMode.GetHashCode();
		}
	}
}

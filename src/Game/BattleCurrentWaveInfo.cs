/*
 * Tracks progress through a battle's waves. The wave index, the turn within that wave and the wave
 * state live in the shared data object, while the total wave count is fixed when the object is
 * built.
 */
using UnityEngine;

namespace Game
{
	public class BattleCurrentWaveInfo
	{
		private BattleCurrentWaveData _data;

		public BattleCurrentWaveInfo(BattleCurrentWaveData data, int allWaveCount)
		{
			this._data = data;
			this.allWaveCount = allWaveCount;
		}

		public GameEnum.BattleState waveState
		{
			get
			{
				return this._data.waveState;
			}
		}

		public int waveCount
		{
			get
			{
				return this._data.currentWave;
			}
		}

		public int allWaveCount { get; private set; }

		public int turnInWave
		{
			get
			{
				return this._data.turnInWave;
			}
		}

		public bool IsBattleEnd()
		{
			// waveCount is zero-based. With allWaveCount 3, wave 2 gives 2 + 1 >= 3, so this is
			// already true during the final wave, not only after it.
			return this.waveCount + 1 >= this.allWaveCount;
		}

		public bool IsFirstWave()
		{
			return this.waveCount == 0;
		}

		/// <summary>
		/// Turn 0 is the value after ResetTurnCount and before the first CountUpTurn.
		/// </summary>
		public bool IsPreStartTurn()
		{
			return this.turnInWave == 0;
		}

		public void SetWaveState(GameEnum.BattleState state)
		{
			this._data.waveState = state;
		}

		public void CountUpTurn()
		{
			this._data.turnInWave++;
		}

		public void ResetTurnCount()
		{
			this._data.turnInWave = 0;
		}
	}
}

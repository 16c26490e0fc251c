/*
 * Serializable wave progress for a battle: the wave state, the current wave number and the turn
 * within the wave, which start at START, 0 and 0.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class BattleCurrentWaveData
	{
		public GameEnum.BattleState waveState;
		public int currentWave;
		public int turnInWave;

		public BattleCurrentWaveData()
		{
			this.waveState = GameEnum.BattleState.START;
			this.currentWave = 0;
			this.turnInWave = 0;
		}
	}
}

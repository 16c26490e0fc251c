/*
 * Supplies world positions and rotations for a wave's characters. Initialize must run first. It
 * chooses the ally tables by whether the wave has a big boss, then replaces them with the wave's
 * own ally coordinates when it has any. Enemy positions come from the default tables, with a row
 * picked by enemy count and then a slot within that row.
 */
using UnityEngine;

namespace Game
{
	public class BattleWaveCharacterCoordinate
	{
		private Vector3[] _allyPositions { get; set; }
		private Quaternion[] _allyRotations { get; set; }

		private bool _hasBigBoss;

		public Vector3[] GetAllyPositions()
		{
			return _allyPositions;
		}
		public Vector3 GetAllyPosition(int index)
		{
			return _allyPositions.GetSafe(index);
		}

		public Quaternion[] GetAllyRotations()
		{
			return _allyRotations;
		}
		public Quaternion GetAllyRotation(int index)
		{
			return _allyRotations.GetSafe(index);
		}

		public Vector3[] GetEnemyPositions(int enemyCount)
		{
			if (_hasBigBoss == true)
			{
				// NGUIMath.ClampIndex keeps enemyCount within the table's rows; with four rows, a
				// count of 6 uses the last row.
				return BattleDefine.WAVE_ENEMY_DEFAULT_POSITIONS_BIGBOSS[NGUIMath.ClampIndex(enemyCount, BattleDefine.WAVE_ENEMY_DEFAULT_POSITIONS_BIGBOSS.Length)];
			}
			else
			{
				return BattleDefine.WAVE_ENEMY_DEFAULT_POSITIONS[NGUIMath.ClampIndex(enemyCount, BattleDefine.WAVE_ENEMY_DEFAULT_POSITIONS.Length)];
			}

		}
		public Vector3 GetEnemyPosition(int index, int enemyCount, Vector3 offset)
		{
			var positions = GetEnemyPositions(enemyCount);
			// The slot index is clamped to the row's length, then the model's offset is added.
			return positions.GetSafe(NGUIMath.ClampIndex(index, positions.Length)) + offset;
		}

		public void Initialize(BattleWaveInfo waveInfo)
		{
			_hasBigBoss = waveInfo.hasBigBoss;
			_allyPositions = (!waveInfo.hasBigBoss) ? BattleDefine.WAVE_ALLY_DEFAULT_POSITIONS : BattleDefine.WAVE_ALLY_DEFAULT_POSITIONS_BIGBOSS;
			_allyRotations = (!waveInfo.hasBigBoss) ? BattleDefine.WAVE_ALLY_DEFAULT_ROTATIONS : BattleDefine.WAVE_ALLY_DEFAULT_ROTATIONS_BIGBOSS;

			if (waveInfo.hasAllyCoordinate == true)
			{
				// Custom ally coordinates replace both tables, whatever the big boss setting.
				_allyPositions = waveInfo.allyCoordinate.positions;
				_allyRotations = waveInfo.allyCoordinate.rotations;
			}
		}
	}
}

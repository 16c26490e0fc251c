/*
 * Builds the info objects for one wave from BattleWaveData: big boss infos, big boss children,
 * enemy wrappers, a flat list of enemy characters and the ally placement. The order in the
 * constructor matters. Big bosses are wrapped first because each child is tied to the first big
 * boss. Both lists exist before the enemies, so every enemy character can be given them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class BattleWaveInfo
	{
		private BattleWaveData _data;

		public BattleWaveInfo(BattleWaveData data)
		{
			this._data = data;
			this.bigBossInfos = Utility.ConvertList<BattleBigBossData, BattleBigBossInfo>(data.bigBosses, (BattleBigBossData boss) => new BattleBigBossInfo(boss), true, true).AsReadOnly();
			// Each child gets element 0 of bigBossInfos through GetSafe. The lambda reads the
			// property, which the line above has already set.
			this.bigBossChildren = Utility.ConvertList<BattleBigBossChildData, BattleBigBossChildInfo>(data.bigBossChildren, (BattleBigBossChildData child) => new BattleBigBossChildInfo(child, Utility.GetSafe<BattleBigBossInfo>(this.bigBossInfos, 0)), true, true).AsReadOnly();
			List<BattleWaveEnemyInfo> list = new List<BattleWaveEnemyInfo>();
			for (int i = 0; i < this._data.enemies.Count; i++)
			{
				BattleWaveEnemyData battleWaveEnemyData = this._data.enemies[i];
				// Rewards and the boss flag are copied onto the character data before Setup.
				// Enemies are numbered from 10 upward, so enemy i gets i + 10.
				battleWaveEnemyData.character.rewards = battleWaveEnemyData.rewards;
				battleWaveEnemyData.character.isBoss = battleWaveEnemyData.isBoss;
				battleWaveEnemyData.character.Setup(i + 10);
				list.Add(new BattleWaveEnemyInfo(battleWaveEnemyData, this.bigBossInfos, this.bigBossChildren));
			}
			this.enemies = list.AsReadOnly();
			// enemyInfos holds the same character objects as enemies[i].character, in the same
			// order.
			this.enemyInfos = Utility.ConvertList<BattleWaveEnemyInfo, BattleCharacterInfo>(list, delegate(BattleWaveEnemyInfo enemy)
			{
				enemy.character.SupplyBigBossInfo(this.bigBossInfos, this.bigBossChildren);
				return enemy.character;
			}, true, true).AsReadOnly();
			this.allyCoordinate = data.allyCoordinate;
		}

		public string bgmId
		{
			get
			{
				return this._data.bgmId;
			}
		}

		public bool hasBgm
		{
			get
			{
				return !string.IsNullOrEmpty(this._data.bgmId);
			}
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleWaveEnemyInfo> enemies { get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleCharacterInfo> enemyInfos { get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleBigBossInfo> bigBossInfos { get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleBigBossChildInfo> bigBossChildren { get; private set; }

		public BattleWaveAllyCoordinate allyCoordinate { get; private set; }

		public bool hasBoss
		{
			get
			{
				if (this.enemies == null)
				{
					return false;
				}
				// Any big boss makes this a boss wave before single enemies are checked.
				if (this.hasBigBoss)
				{
					return true;
				}
				for (int i = 0; i < this.enemies.Count; i++)
				{
					if (this.enemies[i].isBoss)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool hasBigBoss
		{
			get
			{
				return this.bigBossInfos != null && this.bigBossInfos.Count > 0;
			}
		}

		public string bigBossBgm
		{
			get
			{
				if (this.bigBossInfos == null || this.bigBossInfos.Count == 0)
				{
					return null;
				}
				// Returns the bgm of the first big boss, in list order, whose current mode names
				// one. If none does, it returns null.
				foreach (BattleBigBossInfo battleBigBossInfo in this.bigBossInfos)
				{
					if (!string.IsNullOrEmpty(battleBigBossInfo.currentMode.bgm))
					{
						return battleBigBossInfo.currentMode.bgm;
					}
				}
				return null;
			}
		}

		public bool hasAllyCoordinate
		{
			get
			{
				// Coordinates count only when both arrays exist and their lengths match the
				// default ally position and rotation arrays.
				return this.allyCoordinate != null && this.allyCoordinate.positions != null && this.allyCoordinate.rotations != null && this.allyCoordinate.positions.Length == BattleDefine.WAVE_ALLY_DEFAULT_POSITIONS.Length && this.allyCoordinate.rotations.Length == BattleDefine.WAVE_ALLY_DEFAULT_ROTATIONS.Length;
			}
		}
	}
}

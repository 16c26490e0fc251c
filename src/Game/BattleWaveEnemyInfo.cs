/*
 * Wraps one enemy of a wave. It builds the enemy's BattleCharacterInfo, gives it the wave's big
 * boss and big boss child lists, and converts its rewards into BattleRewardInfo objects.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public class BattleWaveEnemyInfo
	{
		private BattleWaveEnemyData _data;

		public BattleWaveEnemyInfo(BattleWaveEnemyData data, IEnumerable<BattleBigBossInfo> bigBosses, IEnumerable<BattleBigBossChildInfo> bigBossChildren)
		{
			this._data = data;
			this.character = new BattleCharacterInfo(data.character);
			// The character must exist before it can be given the big boss lists, so this follows
			// its construction.
			this.character.SupplyBigBossInfo(bigBosses, bigBossChildren);
			this.rewards = Utility.ConvertList<BattleRewardData, BattleRewardInfo>(data.rewards, (BattleRewardData reward) => new BattleRewardInfo(reward), true, true);
		}

		public string enemyId
		{
			get
			{
				return this._data.enemyId;
			}
		}

		public BattleCharacterInfo character { get; private set; }

		public List<BattleRewardInfo> rewards { get; private set; }

		public bool isBoss
		{
			get
			{
				// An enemy counts as a boss if its data says so or if its character sits at a big
				// boss index.
				return this._data.isBoss || this.isBigBoss;
			}
		}

		public bool isBigBoss
		{
			get
			{
				return BattleUtility.IsBigBossIndex(this.character);
			}
		}
	}
}

/*
 * Holds the mutable state of a running battle: random seed, battle state, characters, rewards,
 * bosses and play statistics, tied to the battle's token. The token constructor hashes the token
 * plus TOKEN_SECRET with MD5 and keeps the first four bytes as an int; CheckToken recomputes that
 * int and compares it. The checksum manager registers the play statistics and every non-null
 * character, so RebuildCheckSumManager has to run again after the characters list changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class BattleExecuteData : SG2.IChecksumable, TalsaRa.ILocalSavable
	{
		public static readonly string TOKEN_SECRET = "TOKEN_SECRET_PLACEHOLDER";

		public BattleRecorderData recorder;
		public int dataHash;
		public BattleApiCacheData apiCache;
		public int turnSeed;
		public GameEnum.BattleState battleState;
		public BattleUserPlayingData userPlayingData;
		public BattleCurrentWaveData currentWave;
		public List<BattleCharacterData> characters;
		public BattleUnstableAttachEffectsData unstableAttachEffectData;
		public List<BattleRewardData> foundRewards;
		public List<BattleBigBossData> bigBosses;
		public List<BattleBigBossChildData> bigBossChildren;
		public int turnCount;
		private readonly SG2.ChecksumableManager _checksumManager = new SG2.ChecksumableManager();

		/// <summary>
		/// The parameterless constructor leaves dataHash at zero, and characters and currentWave
		/// null.
		/// </summary>
		public BattleExecuteData()
		{
			this.UpdateTurnSeed();
			this.recorder = new BattleRecorderData();
			this.apiCache = new BattleApiCacheData();
			this.battleState = GameEnum.BattleState.START;
			this.userPlayingData = new BattleUserPlayingData();
			this.unstableAttachEffectData = new BattleUnstableAttachEffectsData();
			this.foundRewards = new List<BattleRewardData>();
			this.bigBosses = new List<BattleBigBossData>();
			this.bigBossChildren = new List<BattleBigBossChildData>();
		}

		public BattleExecuteData(BattleFixedData fixedData)
		{
			this.UpdateTurnSeed();
			this.recorder = new BattleRecorderData();
			this.apiCache = new BattleApiCacheData();
			this.battleState = GameEnum.BattleState.START;
			this.userPlayingData = new BattleUserPlayingData();
			this.unstableAttachEffectData = new BattleUnstableAttachEffectsData();
			this.foundRewards = new List<BattleRewardData>();
			this.bigBosses = new List<BattleBigBossData>();
			this.bigBossChildren = new List<BattleBigBossChildData>();
			// BitConverter turns the first four of the sixteen MD5 bytes into the stored int, in
			// the machine's byte order.
			byte[] hash = BattleDataUtility.GetHash(fixedData.token + BattleExecuteData.TOKEN_SECRET, BattleDataUtility.HashType.MD5);
			this.dataHash = BitConverter.ToInt32(hash, 0);
		}

		public bool CheckToken(string token)
		{
			// Repeats the constructor's derivation and compares only the resulting int with
			// dataHash.
			byte[] hash = BattleDataUtility.GetHash(token + BattleExecuteData.TOKEN_SECRET, BattleDataUtility.HashType.MD5);
			int num = BitConverter.ToInt32(hash, 0);
			return num == this.dataHash;
		}

		public void UpdateTurnSeed()
		{
			// Unity's integer Range excludes its upper bound, so the seed is never int.MaxValue.
			this.turnSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
		}

		public void ApplyTurnSeed()
		{
			// Seeds Unity's global generator, so random draws after this call repeat for the same
			// stored seed.
			UnityEngine.Random.seed = this.turnSeed;
		}

		public void RebuildCheckSumManager()
		{
			this._checksumManager.Clear();
			// The play statistics are registered even when there are no characters.
			this._checksumManager.Add(this.userPlayingData);

			if (this.characters == null)
			{
				return;
			}

			foreach (BattleCharacterData current in this.characters)
			{
				// Null entries are skipped; each remaining character builds its own inner manager
				// before it is registered here.
				if (!(current == null))
				{
					current.BuildCheckSumManager();
					this._checksumManager.Add(current);
				}
			}
		}

		public bool isMarked()
		{
			return this._checksumManager.hasError;
		}

		public bool CheckSum()
		{
			return this._checksumManager.CheckSum();
		}

		public void UpdateCheckSum()
		{
			this._checksumManager.UpdateCheckSum();
		}
	}

	[Serializable]
	public class BattleApiCacheData
	{
		public string reviveCacheKey;

		public string battleEndCacheKey;
	}
}

/*
 * Builds the wrapper objects for a battle's fixed setup from one BattleFixedData: character infos,
 * wave infos, a situation and a background. All wrappers are created once in the constructor. The
 * characters collection is a new list filled at that moment, so characters added to the data list
 * later do not appear in it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class BattleFixedInfo
	{
		private BattleFixedData _data;

		public BattleFixedInfo(BattleFixedData data)
		{
			this._data = data;
			// Each character gets Setup(i) with its list position before it is wrapped, so these
			// characters are numbered 0 upward. BattleWaveInfo numbers enemies from 10 upward.
			List<BattleCharacterInfo> list = new List<BattleCharacterInfo>();
			for (int i = 0; i < this._data.characters.Count; i++)
			{
				BattleCharacterData battleCharacterData = this._data.characters[i];
				battleCharacterData.Setup(i);
				list.Add(new BattleCharacterInfo(battleCharacterData));
			}
			this.characters = list.AsReadOnly();
			this.waves = Utility.ConvertList<BattleWaveData, BattleWaveInfo>(this._data.waves, (BattleWaveData w) => new BattleWaveInfo(w), true, true).AsReadOnly();
			this.situation = new BattleSituationInfo(data.situation);
			this.background = new BattleBackgroundInfo(data.background);
		}

		public string stageId
		{
			get
			{
				return this._data.stageId;
			}
		}

		public string token
		{
			get
			{
				return this._data.token;
			}
		}

		public string arenaToken
		{
			get
			{
				return this._data.arenaToken;
			}
		}

		public string questToken
		{
			get
			{
				return this._data.questToken;
			}
		}

		public ulong loginTime
		{
			get
			{
				return this._data.loginTime;
			}
		}

		public ulong nextLoginTime
		{
			get
			{
				return this._data.nextLoginTime;
			}
		}

		public BattleSituationInfo situation { get; private set; }

		public BattleBackgroundInfo background { get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleCharacterInfo> characters { get; private set; }

		public System.Collections.ObjectModel.ReadOnlyCollection<BattleWaveInfo> waves { get; private set; }

		/// <summary>
		/// Scans the waves in order and stops at the first one with a big boss. A null waves
		/// collection gives false.
		/// </summary>
		public bool HasBigBoss()
		{
			if (this.waves != null)
			{
				for (int i = 0; i < this.waves.Count; i++)
				{
					if (this.waves[i].hasBigBoss)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}

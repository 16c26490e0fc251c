/*
 * Holds the fixed setup of a battle: stage, token, login times, situation, background, waves and
 * characters. Two properties expose the token as an arena token or a quest token, depending on the
 * battle type. The constructor creates empty lists and default objects, and copies login times
 * from DalnomexDataManager when its time info exists. The checksum manager covers the player-side
 * characters and the non-null enemy characters in the waves. BattleCharacterBaseData checks both
 * its parameters and how many of them there are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SG2;

namespace Game
{
	[Serializable]
	public class BattleFixedData : IChecksumable, TalsaRa.ILocalSavable
	{
		public bool isInitialized;
		public string stageId;
		public string token;
		public ulong loginTime;
		public ulong nextLoginTime;
		public BattleSituationData situation;
		public BattleBackgroundData background;
		public List<BattleWaveData> waves;
		public List<BattleCharacterData> characters;
		public List<BattleCharacterBaseData> characterBases;
		private readonly ChecksumableManager _checksumManager = new ChecksumableManager();

		public string arenaToken
		{
			get
			{
				// Null when the situation is missing or the battle is not ARENA, so at most one of
				// arenaToken and questToken is non-null.
				if (this.situation == null || this.situation.battleType != GameEnum.BattleType.ARENA)
				{
					return null;
				}

				return this.token;
			}
		}

		public string questToken
		{
			get
			{
				// Like arenaToken, this gives null when there is no situation, so in that case
				// neither token is returned.
				if (this.situation != null && this.situation.battleType != GameEnum.BattleType.ARENA)
				{
					return this.token;
				}

				return null;
			}
		}

		public BattleFixedData()
		{
			this.waves = new List<BattleWaveData>();
			this.characters = new List<BattleCharacterData>();
			this.characterBases = new List<BattleCharacterBaseData>();
			this.situation = new BattleSituationData();
			this.background = new BattleBackgroundData();
			// When GetTimeInfo returns null, both login times stay at zero.
			this.loginTime = ((DalnomexDataManager.GetTimeInfo() == null) ? 0uL : DalnomexDataManager.GetTimeInfo().LoginTime);
			this.nextLoginTime = ((DalnomexDataManager.GetTimeInfo() == null) ? 0uL : DalnomexDataManager.GetTimeInfo().NextLoginTime);
		}

		public void RebuildCheckSumManager()
		{
			// Clearing first means each rebuild registers the current characters and enemies once.
			this._checksumManager.Clear();

			if (this.characters != null)
			{
				foreach (BattleCharacterData current in this.characters)
				{
					if (!(current == null))
					{
						current.BuildCheckSumManager();
						this._checksumManager.Add(current);
					}
				}
			}

			if (this.waves == null)
			{
				return;
			}

			// Enemy characters are registered after the player-side ones, wave by wave. Null
			// waves, null enemy lists, null enemies and enemies without a character are skipped.
			using (List<BattleWaveData>.Enumerator enumerator2 = this.waves.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					BattleWaveData current2 = enumerator2.Current;

					if (current2 != null && current2.enemies != null)
					{
						using (List<BattleWaveEnemyData>.Enumerator enumerator3 = current2.enemies.GetEnumerator())
						{
							while (enumerator3.MoveNext())
							{
								BattleWaveEnemyData current3 = enumerator3.Current;

								if (current3 != null && current3.character != null)
								{
									current3.character.BuildCheckSumManager();
									this._checksumManager.Add(current3.character);
								}
							}
						}
					}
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
	public class BattleSituationData
	{
		public GameEnum.BattleType battleType;
		public bool isTurnCountBattle;
		public int turnLimit;
		public string title;
		public string subTitle;
		public int continueLimit;
		public bool canAutoMode;
		public int returnStamina;

		/// <summary>
		/// Defaults to a STORY battle with a turn limit of zero; the other fields keep their type
		/// defaults.
		/// </summary>
		public BattleSituationData()
		{
			this.battleType = GameEnum.BattleType.STORY;
			this.turnLimit = 0;
		}
	}

	[Serializable]
	public class BattleBackgroundData
	{
		public string backgroundResourceId;
		public float centerPositionX;
		public float centerPositionY;
		public float centerPositionZ;
		public float angleX;
		public float angleY;
		public float angleZ;
		public float motionPositionX;
		public float motionPositionY;
		public float motionPositionZ;
		public float motionAngleX;
		public float motionAngleY;
		public float motionAngleZ;
	}

	[Serializable]
	public class BattleWaveData
	{
		public string bgmId;
		public List<BattleWaveEnemyData> enemies;
		public List<BattleBigBossData> bigBosses;
		public List<BattleBigBossChildData> bigBossChildren;
		public BattleWaveAllyCoordinate allyCoordinate;

		/// <summary>
		/// The three lists start empty, and allyCoordinate stays null until it is set.
		/// </summary>
		public BattleWaveData()
		{
			this.enemies = new List<BattleWaveEnemyData>();
			this.bigBosses = new List<BattleBigBossData>();
			this.bigBossChildren = new List<BattleBigBossChildData>();
		}
	}

	[Serializable]
	public class BattleWaveEnemyData
	{
		public string enemyId;
		public BattleCharacterData character;
		public BattleCharacterBaseData characterBase;
		public List<BattleRewardData> rewards;
		public bool isBoss;
	}

	[Serializable]
	public class BattleWaveAllyCoordinate
	{
		public Vector3[] positions;

		public Quaternion[] rotations;
	}

	[Serializable]
	public class BattleRewardData
	{
		public string rewardId;
		public GameEnum.GiftOpenedType type;
		public int quantity;
		public int rarity;

		/// <summary>
		/// MemberwiseClone copies every field, and all of them are value types or strings, so the
		/// copy shares no mutable state with the original.
		/// </summary>
		public BattleRewardData Clone()
		{
			return (BattleRewardData)base.MemberwiseClone();
		}
	}

	[Serializable]
	public class BattleCharacterBaseData : IChecksumable
	{
		public int characterIndex;
		public BattleCharacterParameterData mainParameter;
		public List<BattleCharacterParameterData> subParameters;
		/// <summary>
		/// Parameter slot count recorded by the last UpdateCheckSum. CheckSum compares against it
		/// to notice parameters that were added or removed.
		/// </summary>
		private int _parameterCount;

		/// <summary>
		/// Builds a base snapshot of a character from its index, a clone of its main parameter and
		/// clones of its non-null sub-parameters in order. Null sub-parameters are dropped, so [a,
		/// null, b] yields clones of a and b only.
		/// </summary>
		public static BattleCharacterBaseData CreateFromCharacterData(BattleCharacterData source)
		{
			List<BattleCharacterParameterData> list = new List<BattleCharacterParameterData>();

			if (source.subParameters != null)
			{
				for (int i = 0; i < source.subParameters.Count; i++)
				{
					if (source.subParameters[i] != null)
					{
						list.Add(source.subParameters[i].Clone());
					}
				}
			}

			BattleCharacterBaseData result = new BattleCharacterBaseData();
			result.characterIndex = source.index;
			result.mainParameter = source.mainParameter.Clone();
			result.subParameters = list;

			return result;
		}

		/// <summary>
		/// Fails on the first parameter whose own checksum fails, then on a changed slot count.
		/// Null sub-parameters count as slots but are not checked, so a main parameter plus [a,
		/// null] gives a count of 3.
		/// </summary>
		public bool CheckSum()
		{
			int num = 0;

			if (this.mainParameter != null)
			{
				num++;

				if (!this.mainParameter.CheckSum())
				{
					return false;
				}
			}

			if (this.subParameters != null)
			{
				num += this.subParameters.Count;

				for (int i = 0; i < this.subParameters.Count; i++)
				{
					if (this.subParameters[i] != null && !this.subParameters[i].CheckSum())
					{
						return false;
					}
				}
			}

			return num == this._parameterCount;
		}

		/// <summary>
		/// Refreshes each non-null parameter's checksum and records the slot count that CheckSum
		/// expects. If parameters are later added or removed without calling this again, CheckSum
		/// returns false.
		/// </summary>
		public void UpdateCheckSum()
		{
			int num = 0;

			if (this.mainParameter != null)
			{
				num++;
				this.mainParameter.UpdateCheckSum();
			}

			if (this.subParameters != null)
			{
				num += this.subParameters.Count;

				for (int i = 0; i < this.subParameters.Count; i++)
				{
					if (this.subParameters[i] != null)
					{
						this.subParameters[i].UpdateCheckSum();
					}
				}
			}

			this._parameterCount = num;
		}
	}
}

/*
 * Pairs a battle's fixed data with its changing execute data, builds the info wrappers for both,
 * and offers save, turn-seed and checksum calls over the pair. Both constructors use the same
 * order: wrappers first, then ApplyTurnSeed, then a rebuild of each checksum manager. This way the
 * checksums are set up on data that already has the seed applied. The first constructor makes new
 * execute data from the fixed data; the second resumes from execute data it is given.
 */
using SG2;
using UnityEngine;

namespace Game
{
	public class BattleInfo : IChecksumable
	{
		private BattleFixedData _fixedData;

		private BattleExecuteData _executeData;

		public BattleInfo(BattleFixedData fixedData)
		{
			this._fixedData = fixedData;
			this.fixedInfo = new BattleFixedInfo(this._fixedData);
			this._executeData = new BattleExecuteData(this._fixedData);
			this.executeInfo = new BattleExecuteInfo(this._executeData, this._fixedData);
			this._executeData.ApplyTurnSeed();
			this._fixedData.RebuildCheckSumManager();
			this._executeData.RebuildCheckSumManager();
		}

		public BattleInfo(BattleFixedData fixedData, BattleExecuteData executeData)
		{
			this._fixedData = fixedData;
			this.fixedInfo = new BattleFixedInfo(this._fixedData);
			this._executeData = executeData;
			this.executeInfo = new BattleExecuteInfo(this._executeData, this._fixedData);
			this._executeData.ApplyTurnSeed();
			this._fixedData.RebuildCheckSumManager();
			this._executeData.RebuildCheckSumManager();
		}

		public BattleExecuteInfo executeInfo { get; private set; }

		public BattleFixedInfo fixedInfo { get; private set; }

		/// <summary>
		/// Returns false without saving when there is no execute data. Otherwise it returns the
		/// data manager's result.
		/// </summary>
		public bool SaveExecuteData()
		{
			return this._executeData != null && DalnomexDataManager.SaveBattleExecuteData(this._executeData);
		}

		public void UpdateTurnSeed()
		{
			if (this._executeData == null)
			{
				return;
			}
			this._executeData.UpdateTurnSeed();
		}

		public void ApplyTurnSeed()
		{
			if (this._executeData == null)
			{
				return;
			}
			this._executeData.ApplyTurnSeed();
		}

		public bool SaveFixedData()
		{
			return this._fixedData != null && DalnomexDataManager.SaveBattleFixedData(this._fixedData);
		}

		/// <summary>
		/// The marked flags are read before any checking. The &amp;&amp; stops at the fixed data
		/// when its checksum fails, so the execute data's CheckSum is then not called. On failure,
		/// when user playing data exists, AddAtkPoint always runs, but AddStone runs only if
		/// neither object was marked.
		/// </summary>
		public bool CheckSum()
		{
			bool flag = this._fixedData.isMarked() || this._executeData.isMarked();
			bool flag2 = this._fixedData.CheckSum() && this._executeData.CheckSum();
			if (!flag2 && this._executeData.userPlayingData != null)
			{
				if (!flag)
				{
					this._executeData.userPlayingData.AddStone();
				}
				this._executeData.userPlayingData.AddAtkPoint();
			}
			return flag2;
		}

		public void UpdateCheckSum()
		{
			this._fixedData.UpdateCheckSum();
			this._executeData.UpdateCheckSum();
		}

		/// <summary>
		/// Puts the fixed and execute data into one ChecksumScope and returns whatever Start()
		/// gives back.
		/// </summary>
		public ChecksumScope StartCheckSumUpdate()
		{
			return new ChecksumScope
			{
				Targets = 
				{
					this._fixedData,
					this._executeData
				}
			}.Start();
		}

		public string FixedDataToJson()
		{
			return string.Empty;
		}

		public string ExecuteDataToJson()
		{
			return string.Empty;
		}
	}
}

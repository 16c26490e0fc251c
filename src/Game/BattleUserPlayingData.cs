/*
 * Counts a player's actions and damage during a battle and puts eight of those counters under a
 * checksum. The Checksumable created in the constructor calls back into OnChecksumUpdate, which
 * passes those counters to Check in a fixed order.
 */
using System;
using UnityEngine;
using SG2;

namespace Game
{
	[Serializable]
	public class BattleUserPlayingData : IChecksumable
	{
		private readonly Checksumable _checksumable;

		public int autoAttackCount;
		public int zkStone;
		public int atkPoint;
		public int continueCount;
		public int skipSkillAnimationCount;
		public int damageMax;
		public int damageCount;
		public int damageSum;
		public int bossDamageMax;
		public int bigBossDamageSum;
		public int playerCommandCount;

		public BattleUserPlayingData()
		{
			this._checksumable = new Checksumable(new Checksumable.OnChecksumableHandler(this.OnChecksumUpdate), base.GetType().Name);
		}

		/// <summary>
		/// This method and AddAtkPoint change counters that OnChecksumUpdate feeds into the
		/// checksum.
		/// </summary>
		public void AddStone()
		{
			this.zkStone++;
		}

		public void AddAtkPoint()
		{
			this.atkPoint++;
		}

		public bool CheckSum()
		{
			return this._checksumable.CheckSum();
		}

		public void UpdateCheckSum()
		{
			this._checksumable.UpdateCheckSum();
		}

		/// <summary>
		/// autoAttackCount, continueCount and skipSkillAnimationCount are not passed to Check, so
		/// this callback ignores changes to them.
		/// </summary>
		protected void OnChecksumUpdate(Checksumable checksumable)
		{
			checksumable.Check(this.zkStone);
			checksumable.Check(this.atkPoint);
			checksumable.Check(this.damageMax);
			checksumable.Check(this.damageCount);
			checksumable.Check(this.damageSum);
			checksumable.Check(this.bossDamageMax);
			checksumable.Check(this.bigBossDamageSum);
			checksumable.Check(this.playerCommandCount);
		}
	}
}

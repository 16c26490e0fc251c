/*
 * Wraps BattleUserPlayingData with counters and statistics gathered while the player fights:
 * continues, commands, auto attacks, skipped animations and damage figures. Several flags are true
 * once a counter is positive. The boss damage methods log their inputs through the TalsaRa logger
 * inside a StartEncrypt scope.
 */
using UnityEngine;

namespace Game
{
	public class BattleUserPlayingInfo
	{
		private BattleUserPlayingData _data;

		public BattleUserPlayingInfo(BattleUserPlayingData data)
		{
			this._data = data;
		}

		public bool useAutoMode
		{
			get
			{
				// True once AutoAttack has been called at least once. This class has no way to
				// count it back down.
				return this._data.autoAttackCount > 0;
			}
		}

		public bool skipSkillAnimation
		{
			get
			{
				return this._data.skipSkillAnimationCount > 0;
			}
		}

		public int continueCount
		{
			get
			{
				return this._data.continueCount;
			}
		}

		public int damageMax
		{
			get
			{
				return this._data.damageMax;
			}
		}

		public int damageCount
		{
			get
			{
				return this._data.damageCount;
			}
		}

		public int bossDamageMax
		{
			get
			{
				return this._data.bossDamageMax;
			}
		}

		/// <summary>
		/// Reads bigBossDamageSum, the total built up by AddBigBossDamage.
		/// </summary>
		public int bossDamageSum
		{
			get
			{
				return this._data.bigBossDamageSum;
			}
		}

		public int playerCommandCount
		{
			get
			{
				return this._data.playerCommandCount;
			}
		}

		/// <summary>
		/// Integer division of the summed damage by damageCount; returns 0 when no player attacks
		/// were recorded, avoiding division by zero.
		/// </summary>
		public int damageAverage
		{
			get
			{
				return (this.damageCount != 0) ? (this._data.damageSum / this.damageCount) : 0;
			}
		}

		public void CountUpContinue()
		{
			this._data.continueCount++;
		}

		public void CountUpSkipSkillAnimation()
		{
			this._data.skipSkillAnimationCount++;
		}

		public void CountUpPlayerCommandCount()
		{
			this._data.playerCommandCount++;
		}

		/// <summary>
		/// Keeps the largest single hit and the sum of all hits, and counts every hit, including
		/// zero or negative damage.
		/// </summary>
		public void AddPlayerAttackDamage(int damage)
		{
			this._data.damageMax = Mathf.Max(this._data.damageMax, damage);
			this._data.damageSum += damage;
			this._data.damageCount++;
		}

		public void AddBossDamage(int damage)
		{
			using (TalsaRa.LoggerManager.StartEncrypt())
			{
				TalsaRa.LoggerManager.logger.LogFormat(LogType.Log, "AddBossDamage: max({0}, {1})", new object[]
				{
					this._data.bossDamageMax,
					damage
				});
				// Keeps only the largest boss hit; nothing is summed or counted here.
				this._data.bossDamageMax = Mathf.Max(this._data.bossDamageMax, damage);
			}
		}

		public void AddBigBossDamage(int damage)
		{
			using (TalsaRa.LoggerManager.StartEncrypt())
			{
				// After any continue, big boss damage is logged as continued and no longer added.
				if (this.continueCount > 0)
				{
					TalsaRa.LoggerManager.logger.Log("AddBigBossDamage: Continued");
				}
				else
				{
					TalsaRa.LoggerManager.logger.LogFormat(LogType.Log, "AddBigBossDamage: {0} + {1}", new object[]
					{
						this._data.bigBossDamageSum,
						damage
					});
					// Negative damage is clamped to 0, so the sum never decreases. For example,
					// adding 100 and then -20 leaves 100.
					this._data.bigBossDamageSum += Mathf.Max(0, damage);
				}
			}
		}

		public void AutoAttack()
		{
			this._data.autoAttackCount++;
		}

		/// <summary>
		/// Picks by priority: a positive zkStone, then a positive atkPoint, then a negative
		/// zkStone, then a negative atkPoint, otherwise 0. For example, zkStone -3 with atkPoint 5
		/// returns 5.
		/// </summary>
		public int GetZkStonePoint()
		{
			if (this._data.zkStone > 0)
			{
				return this._data.zkStone;
			}
			if (this._data.atkPoint > 0)
			{
				return this._data.atkPoint;
			}
			if (this._data.zkStone < 0)
			{
				return this._data.zkStone;
			}
			if (this._data.atkPoint < 0)
			{
				return this._data.atkPoint;
			}
			return 0;
		}
	}
}

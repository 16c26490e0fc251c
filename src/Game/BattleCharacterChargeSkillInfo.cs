/*
 * Wraps one charge skill's stored data together with a skill info built for a character. Every
 * counter lives in the data object, so reads and increments go straight to it. A skill counts as
 * charged once its charge count reaches the limit, unless it is expired.
 */
namespace Game
{
	public class BattleCharacterChargeSkillInfo
	{
		private BattleCharacterChargeSkillData _data;

		public BattleCharacterSkillInfo skill
		{
			get;
			private set;
		}

		public int chargeLimit
		{
			get
			{
				return this._data.chargeLimit;
			}
		}

		public int useLimit
		{
			get
			{
				return this._data.useLimit;
			}
		}

		public bool isDisplay
		{
			get
			{
				return this._data.isDisplay;
			}
		}

		public int initialIndex
		{
			get
			{
				return this._data.initialIndex;
			}
		}

		public int usedCount
		{
			get
			{
				return this._data.usedCount;
			}
		}

		public int chargeCount
		{
			get
			{
				return this._data.chargeCount;
			}
		}

		public bool isCharged
		{
			get
			{
				if (this._data.isExpired)
				{
					return false;
				}

				return this._data.chargeCount >= this._data.chargeLimit;
			}
		}

		public float chargeProgress
		{
			get
			{
				// A zero limit reads as full progress (1) rather than dividing by zero. With count
				// 3 and limit 4 the result is 0.75.
				return ((this._data.chargeLimit == 0) ? 1f : ((float)this._data.chargeCount / (float)this._data.chargeLimit));
			}
		}

		public bool isExpired
		{
			get
			{
				return this._data.isExpired;
			}
		}

		public bool isProgress
		{
			get
			{
				return !this.isCharged && !this.isExpired;
			}
		}

		public BattleCharacterChargeSkillInfo(BattleCharacterChargeSkillData chargeSkill, BattleCharacterInfo character)
		{
			this._data = chargeSkill;
			this.skill = new BattleCharacterSkillInfo(chargeSkill.skillData, character);
		}

		/// <summary>
		/// Adds one charge only while the skill is neither charged nor expired. With limit 3 and
		/// count 2, a call raises the count to 3 and returns true; the next call returns false.
		/// </summary>
		public bool CountUpChargeCount()
		{
			if (this.isCharged)
			{
				return false;
			}

			if (this.isExpired)
			{
				return false;
			}

			this._data.chargeCount++;

			return true;
		}

		/// <summary>
		/// Only the charge count is zeroed; usedCount and expiry stay as they are.
		/// </summary>
		public void ResetTurnCount()
		{
			this._data.chargeCount = 0;
		}

		public void CountUpUseCount()
		{
			this._data.usedCount++;
		}
	}
}

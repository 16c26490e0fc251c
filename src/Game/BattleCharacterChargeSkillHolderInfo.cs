/*
 * Tracks which of a character's charge skills is current, and keeps that index in the shared data
 * object so it stays with the data. CountUpSkillCharge advances the current skill's charge, and
 * HasChargedSkill reports whether that charge is full. SwitchSkill moves to the next unexpired
 * skill, then zeroes every charge and calls CoolDownImmediate on each skill. CancelChargeSkill
 * zeroes the current charge and arms a flag that the next CountUpSkillCharge consumes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Game
{
	public class BattleCharacterChargeSkillHolderInfo
	{
		private BattleCharacterChargeSkillHolderData _data;
		private bool _cancelChargeSkill;

		public ReadOnlyCollection<BattleCharacterChargeSkillInfo> chargeSkills
		{
			get
			{
				return this._chargeSkills.AsReadOnly();
			}
		}

		public ReadOnlyCollection<BattleCharacterChargeSkillInfo> displayChargeSkills
		{
			get
			{
				// FindAll builds a new list on each access, so the result is a snapshot of the
				// skills marked for display at that moment.
				return this._chargeSkills.FindAll((BattleCharacterChargeSkillInfo cs) => cs.isDisplay).AsReadOnly();
			}
		}

		public int currentIndex
		{
			get
			{
				return this._data.currentIndex;
			}

			set
			{
				this._data.currentIndex = value;
			}
		}

		public BattleCharacterChargeSkillInfo currentChargeSkill
		{
			get
			{
				// Gives null instead of throwing when the list is missing or the index is out of
				// range, such as -1 after SwitchSkill finds nothing.
				if (this._chargeSkills == null || this.currentIndex < 0 || this._chargeSkills.Count <= this.currentIndex)
				{
					return null;
				}

				return this._chargeSkills[this.currentIndex];
			}
		}

		public bool hasUsableChargeSkill
		{
			get
			{
				if (this._chargeSkills == null || this._chargeSkills.Count == 0)
				{
					return false;
				}

				return this._chargeSkills.Exists((BattleCharacterChargeSkillInfo s) => !s.isExpired);
			}
		}

		public List<BattleCharacterChargeSkillInfo> _chargeSkills
		{
			get;
			private set;
		}

		public BattleCharacterChargeSkillHolderInfo(BattleCharacterChargeSkillHolderData data, BattleCharacterInfo character)
		{
			this._data = data;
			this._chargeSkills = Utility.ConvertList<BattleCharacterChargeSkillData, BattleCharacterChargeSkillInfo>(
				data.chargeSkills, s => new BattleCharacterChargeSkillInfo(s, character), true, true);
		}

		/// <summary>
		/// Does nothing when no skill is usable. Otherwise it zeroes the charge of all skills,
		/// expired ones included.
		/// </summary>
		public void ResetTurnCounts()
		{
			if (!this.hasUsableChargeSkill)
			{
				return;
			}

			this._chargeSkills.ForEach(delegate(BattleCharacterChargeSkillInfo s)
			{
				s.ResetTurnCount();
				s.skill.CoolDownImmediate();
			});
		}

		public void SwitchSkill()
		{
			// The index is stored even when it is -1, and turn counts are reset only when a usable
			// skill was found.
			this.currentIndex = this._FindNextUsableSkillIndex();

			if (this.currentIndex < 0)
			{
				return;
			}

			this.ResetTurnCounts();
		}

		public bool ContainsSkill(BattleCharacterSkillInfo skill)
		{
			return this._chargeSkills != null && this._chargeSkills.Exists((BattleCharacterChargeSkillInfo cs) => skill.Equals(cs.skill));
		}

		public void CancelChargeSkill()
		{
			this.currentChargeSkill.ResetTurnCount();
			this._cancelChargeSkill = true;
		}

		public bool CountUpSkillCharge()
		{
			if (!this.hasUsableChargeSkill)
			{
				return false;
			}

			// A pending cancel is cleared and reported as true, and nothing is charged on this
			// call.
			if (this._cancelChargeSkill)
			{
				this._cancelChargeSkill = false;

				return true;
			}

			return this.currentChargeSkill.CountUpChargeCount();
		}

		public bool HasChargedSkill()
		{
			if (!this.hasUsableChargeSkill)
			{
				return false;
			}

			return this.currentChargeSkill.isCharged;
		}

		/// <summary>
		/// Searches from just after the current index to the end, then wraps from 0 up to and
		/// including the current index. With four skills, current index 2 and skill 3 expired, it
		/// checks 3 and then 0, and returns 0.
		/// </summary>
		private int _FindNextUsableSkillIndex()
		{
			if (!this.hasUsableChargeSkill)
			{
				return -1;
			}

			for (int i = this.currentIndex + 1; i < this._chargeSkills.Count; i++)
			{
				if (!this._chargeSkills[i].isExpired)
				{
					return i;
				}
			}

			for (int i = 0; i < this.currentIndex + 1; i++)
			{
				if (!this._chargeSkills[i].isExpired)
				{
					return i;
				}
			}

			return -1;
		}
	}
}

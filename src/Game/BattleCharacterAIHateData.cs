/*
 * Holds serializable integer weights for the battle AI, some keyed to a target's condition or
 * attribute and some to card type. Nothing in this file reads them, and the constructor gives each
 * one a default.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class BattleCharacterAIHateData
	{
		public int weakeningCharacterHate;
		public int dangerHealthCharacterHate;
		public int advantageAttributeCharacterHate;
		public int halfHealthCharacterHate;
		public int sleepingCharacterHate;
		public int disadvantageAttributeChracterHate;
		public int cardTypeHateAttack;
		public int cardTypeHateDefense;
		public int cardTypeHateHealth;
		public int cardTypeHateSupport;

		/// <summary>
		/// A new instance starts with these fixed defaults. Because the fields are public, callers
		/// can overwrite any of them afterwards.
		/// </summary>
		public BattleCharacterAIHateData()
		{
			this.weakeningCharacterHate = 10;
			this.dangerHealthCharacterHate = 9;
			this.advantageAttributeCharacterHate = 9;
			this.halfHealthCharacterHate = 7;
			this.sleepingCharacterHate = 1;
			this.disadvantageAttributeChracterHate = 5;
			this.cardTypeHateAttack = 9;
			this.cardTypeHateDefense = 10;
			this.cardTypeHateHealth = 7;
			this.cardTypeHateSupport = 7;
		}
	}
}

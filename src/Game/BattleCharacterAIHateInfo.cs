/*
 * Wraps a BattleCharacterAIHateData and passes each hate value through unchanged as a read-only
 * int. GetCardTypeHate uses a switch on CardType to return one of the four card-type values.
 */
using UnityEngine;

namespace Game
{
	public class BattleCharacterAIHateInfo
	{
		private BattleCharacterAIHateData _data;

		public BattleCharacterAIHateInfo( BattleCharacterAIHateData data )
		{
			this._data = data;
		}

		public int weakeningCharacterHate
		{
			get { return this._data.weakeningCharacterHate; }
		}

		public int dangerHealthCharacterHate
		{
			get { return this._data.dangerHealthCharacterHate; }
		}

		public int advantageAttributeCharacterHate
		{
			get { return this._data.advantageAttributeCharacterHate; }
		}

		public int halfHealthCharacterHate
		{
			get { return this._data.halfHealthCharacterHate; }
		}

		public int sleepingCharacterHate
		{
			get { return this._data.sleepingCharacterHate; }
		}

		public int disadvantageAttributeChracterHate
		{
			get { return this._data.disadvantageAttributeChracterHate; }
		}

		public int cardTypeHateAttack
		{
			get { return this._data.cardTypeHateAttack; }
		}

		public int cardTypeHateDefense
		{
			get { return this._data.cardTypeHateDefense; }
		}

		public int cardTypeHateHealth
		{
			get { return this._data.cardTypeHateHealth; }
		}

		public int cardTypeHateSupport
		{
			get { return this._data.cardTypeHateSupport; }
		}

		public int GetCardTypeHate( GameEnum.CardType cardType )
		{
			switch ( cardType )
			{
				case GameEnum.CardType.ATTACK:
					return this.cardTypeHateAttack;
				case GameEnum.CardType.DEFENSE:
					return this.cardTypeHateDefense;
				case GameEnum.CardType.HEALTH:
					return this.cardTypeHateHealth;
				case GameEnum.CardType.SUPPORT:
					return this.cardTypeHateSupport;
				// Any card type other than ATTACK, DEFENSE, HEALTH or SUPPORT logs an error and
				// returns 0 instead of throwing. A caller adding these weights therefore gets no
				// hate from an unknown card type.
				default:
					Debug.LogError( "GetCardTypeHate " + cardType );
					return 0;
			}
		}
	}
}

/*
 * Read-only view of one parameter set, backed by a BattleCharacterParameterData.
 * BattleCharacterInfo wraps its main set and each sub set in one of these and sums their health,
 * attack and defense.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// パラメーター情報
	/// </summary>
	public class BattleCharacterParameterInfo
	{
		private BattleCharacterParameterData _data;

		public BattleCharacterParameterInfo( BattleCharacterParameterData data )
		{
			this._data = data;
		}

		public GameEnum.Attribute attribute
		{
			get { return this._data.attribute; }
		}

		public GameEnum.WeaponType weapon
		{
			get { return this._data.weapon; }
		}

		public int health
		{
			get { return this._data.health; }
		}

		public int attack
		{
			get { return this._data.attack; }
		}

		public int defense
		{
			get { return this._data.defense; }
		}

		public int speed
		{
			get { return this._data.speed; }
		}

		public int dexterity
		{
			get { return this._data.dexterity; }
		}

		public int evasion
		{
			get { return this._data.evasion; }
		}

		public float criticalProbability
		{
			get { return this._data.criticalProbability; }
		}

		//-----------------------------------------

		public void ExtendHealth( int upValue )
		{
			// Writes into the shared data object, so other readers of it see the raised health.
			// BattleCharacterInfo.totalHealth is not recomputed by this call.
			this._data.health += upValue;
		}
	}
}

/*
 * Keeps a changeable copy of one BattleCharacterParameterInfo so battle effects can alter stats
 * without touching the source. Setters for attack, defense, speed, dexterity, evasion and
 * criticalProbability raise onChangeParameter only when the stored value actually differs. Setters
 * for attribute, weapon and health never raise it. TempStatus hooks that callback to mark its
 * cached totals stale.
 */
using System;
using TalsaRa.InvokeExtension;
using GameEnum;

namespace Game.AttachEffect {
	/// <summary>
	/// パラメータの一時格納クラス
	/// </summary>
	public class TempParameter {
		public TempParameter(BattleCharacterParameterInfo parameter) {
			this._attribute = parameter.attribute;
			this._weapon = parameter.weapon;
			this._health = parameter.health;
			this._attack = parameter.attack;
			this._defense = parameter.defense;
			this._speed = parameter.speed;
			this._dexterity = parameter.dexterity;
			this._evasion = parameter.evasion;
			this._criticalProbability = parameter.criticalProbability;

			// onChangeParameter cannot have been assigned yet at this point, since callers can
			// only set it after the constructor returns.
			this._InvokeChangedCallback( true );
		}

		private GameEnum.Attribute _attribute;
		public GameEnum.Attribute attribute {
			get { return this._attribute; }
			set { this._attribute = value; }
		}

		private GameEnum.WeaponType _weapon;
		public GameEnum.WeaponType weapon {
			get { return this._weapon; }
			set { this._weapon = value; }
		}

		private int _health;
		public int health {
			get { return this._health; }
			set { this._health = value; }
		}

		private int _attack;
		public int attack {
			get { return this._attack; }
			set {
				// The comparison is made before storing, so assigning 50 over an existing 50 skips
				// the callback.
				bool isChanged = ( this._attack != value );
				this._attack = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		private int _defense;
		public int defense {
			get { return this._defense; }
			set {
				bool isChanged = ( this._defense != value );
				this._defense = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		private int _speed;
		public int speed {
			get { return this._speed; }
			set {
				bool isChanged = ( this._speed != value );
				this._speed = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		private int _dexterity;
		public int dexterity {
			get { return this._dexterity; }
			set {
				bool isChanged = ( this._dexterity != value );
				this._dexterity = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		private int _evasion;
		public int evasion {
			get { return this._evasion; }
			set {
				bool isChanged = ( this._evasion != value );
				this._evasion = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		private float _criticalProbability;
		public float criticalProbability {
			get { return this._criticalProbability; }
			set {
				// Uses exact float inequality, so any difference in value, however small, counts
				// as a change.
				bool isChanged = ( this._criticalProbability != value );
				this._criticalProbability = value;
				this._InvokeChangedCallback( isChanged );
			}
		}

		/// <summary>
		/// TempStatus assigns this with =, replacing any handler set earlier.
		/// </summary>
		public Action onChangeParameter;

		/// <summary>
		/// Shared gate for all notifying setters; InvokeSafe is called only when isChanged is true.
		/// </summary>
		private void _InvokeChangedCallback( bool isChanged ) {
			if ( isChanged ) {
				this.onChangeParameter.InvokeSafe();
			}
		}
	}
}

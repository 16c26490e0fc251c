/*
 * Turns one BattleCharacterInfo into a battle-time snapshot: its attack gauge, a TempSpeciality
 * copy, and TempParameter copies of the main set and each sub set. mainAndSubParameters holds the
 * main entry first, then the subs. Each parameter's change callback sets a dirty flag, and the
 * total and main-stat getters recompute the attack and defense sums only when that flag is set.
 * The critical roll runs once at construction from character.mainCriticalProbability, not from the
 * copied parameter, and is never redone when that copy changes. Attack-up percents are stored per
 * AttackUpRateType and combined by attackUpRate.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Game.AttachEffect {
	/// <summary>
	/// バトルキャラ用、効果付与インスタンスに渡すステータス情報格納クラス
	/// バトル開始時に効果の一時適用用にキャラクター情報のステータスとは別に参照する
	/// 全ステータスに紐づくコンテキスト情報も格納を担う
	/// </summary>
	public class TempStatus {
		public TempStatus( BattleCharacterInfo character ) {
			this.baseCharacter = character;
			this.attackGauge = character.attackGauge;
			// The speciality is passed on even when null; TempSpeciality then logs an error and
			// stays all zero.
			this.speciality = new TempSpeciality( character.speciality );

			this.mainAndSubParameters = new List<TempParameter>();
			this.mainParameter = new TempParameter( character.mainParameter );
			this.mainAndSubParameters.Add( this.mainParameter );
			this.subParameters = new List<TempParameter>();
			// A null sub-parameter list leaves subParameters empty and mainAndSubParameters
			// holding only the main entry.
			if ( character.subParameters != null ) {
				foreach ( var item in character.subParameters ) {
					var tempParam = new TempParameter( item );
					this.subParameters.Add( tempParam );
				}
				this.mainAndSubParameters.AddRange( this.subParameters );
			}
			// Replaces each parameter's onChangeParameter with a handler that only marks the
			// totals stale; because _dirty starts false, the constructor then forces the first
			// computation itself.
			this.mainAndSubParameters.ForEach(
				p => p.onChangeParameter = () => {
					this._dirty = true;
				} );

			// マスタからパラメータ放り込んだら抽選まで行っちゃう
			this.canCritical = BattleUtility.RandomCheck( character.mainCriticalProbability, 100f );

			// 強制計算ウェイク
			this._WakeUpdateTotalStatus( true );
		}

		/// <summary>
		/// 元のキャラクター情報
		/// </summary>
		public BattleCharacterInfo baseCharacter { get; set; }

		/// <summary>
		/// 攻撃側がクリティカル可能状態であるかを返します
		/// 攻撃側がクリティカルであることは、被攻撃側が必ずクリティカルのけぞりを
		/// 受けることを意味しません。
		/// 連続クリティカル,クリティカル不可状態などの関係で避け・防御が勝つことは可能
		/// </summary>
		public bool canCritical { get; set; }

		/// <summary>
		/// ヒット保証か否かを指す
		/// </summary>
		public bool alwaysHit { get; set; }

		/// <summary>
		/// クリティカルオアミス
		///</summary>
		public bool criticalOrMiss { get; set; }

		/// <summary>
		/// キャラの攻撃ゲージ初期値
		/// 0で開始か100で開始かの話。数値量自体には意味がない。
		/// </summary>
		public int attackGauge { get; set; }

		/// <summary>
		/// 自分のメインのパラメータ
		/// </summary>
		public TempParameter mainParameter { get; set; }

		/// <summary>
		/// サブパラメータ
		/// </summary>
		public List<TempParameter> subParameters { get; set; }

		/// <summary>
		/// メインとサブのパラメータ一覧
		/// </summary>
		public List<TempParameter> mainAndSubParameters { get; private set; }

		/// <summary>
		/// Reads 100 when no CURRENT_HP entry exists; a set stores the value, which attackUpRate
		/// then folds in.
		/// </summary>
		public int attackUpRateByCurrentHp {
			get{ return this.GetAttackUpRate( AttackUpRateType.CURRENT_HP ); }
			set{ this.SetAttackUpRate( AttackUpRateType.CURRENT_HP, value);}
		}

		public int attackUpRateBySelfAttack {
			get{ return this.GetAttackUpRate( AttackUpRateType.SELF_ATTACK ); }
			set{ this.SetAttackUpRate( AttackUpRateType.SELF_ATTACK, value);}
		}

		public int attackUpRate {
			get
			{
				// Starts at 100 and applies each stored rate as a percent, rounding up after every
				// step, with rates below 1 raised to 1. Example: 150 and 120 give
				// ceil(100*1.5)=150, then ceil(150*1.2)=180. Because of the per-step rounding, the
				// Dictionary's iteration order can shift the result by a point.
				int rate = 100;
				foreach( var ableRate in this.attackUpRateMap.Values )
				{
					rate = Mathf.CeilToInt( ( rate * Mathf.Max(ableRate,1f) / 100.0f ) );
				}
				return rate;
			}
		}

		private int _totalHealth;
		public int totalHealth {
			get {
				// Health is summed on every read and bypasses the dirty-flag cache, because health
				// setters never raise the change callback.
				this._totalHealth = BattleUtility.SumOf(
					this.mainAndSubParameters,
					p => p.health );
				return this._totalHealth;
			}
		}

		private int _totalAttack;
		public int totalAttack {
			get {
				// Recomputes the attack and defense sums first if any parameter reported a change
				// since the last refresh.
				this._WakeUpdateTotalStatus();
				return this._totalAttack;
			}
		}

		private int _totalDefense;
		public int totalDefense {
			get {
				this._WakeUpdateTotalStatus();
				return this._totalDefense;
			}
		}

		public int mainSpeed {
			get {
				this._WakeUpdateTotalStatus();
				// The refresh only updates the attack and defense totals; main speed, dexterity
				// and evasion are read directly from the main parameter.
				return this.mainParameter.speed;
			}
		}

		public int mainDexterity {
			get {
				this._WakeUpdateTotalStatus();
				return this.mainParameter.dexterity;
			}
		}

		public int mainEvasion {
			get {
				this._WakeUpdateTotalStatus();
				return this.mainParameter.evasion;
			}
		}

		/// <summary>
		/// 個性
		/// </summary>
		public TempSpeciality speciality { get; set; }

		private bool _dirty;
		private void _WakeUpdateTotalStatus( bool forceUpdate = false)
		{
			// Skips work unless a parameter changed since the last refresh or the caller forces
			// it.
			if ( !this._dirty && !forceUpdate )
			{
				return;
			}
			this._dirty = false;

			this._totalAttack = BattleUtility.SumOf( this.mainAndSubParameters, p => p.attack );
			this._totalDefense = BattleUtility.SumOf( this.mainAndSubParameters, p => p.defense );
		}

		public enum AttackUpRateType {
			STATE_ABNORMAL,
			CURRENT_HP,
			SELF_ATTACK,
		}

		private Dictionary<AttackUpRateType,int> attackUpRateMap = new Dictionary<AttackUpRateType,int>();

		public int GetAttackUpRate( AttackUpRateType type )
		{
			int rate = 0;
			// A type that was never set yields 100, the neutral percent, while an explicitly
			// stored 0 is returned as 0.
			if( attackUpRateMap.TryGetValue( type, out rate ) )
			{
				return rate;
			}
			return 100;
		}

		public void SetAttackUpRate(AttackUpRateType type, int rate)
		{
			// Overwrites rather than stacks, so setting the same type twice keeps only the last
			// rate.
			attackUpRateMap[type] = rate;
		}
	}
}

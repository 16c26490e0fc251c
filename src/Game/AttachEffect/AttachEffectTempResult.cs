using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa;
using GameEnum;

namespace Game.AttachEffect {
	/// <summary>
	/// AttachEffectの効き目
	/// 敵または味方
	/// </summary>
	public class AttachEffectTempResult {
		private readonly List<AttachEffectBase> _successEffectList = new List<AttachEffectBase>();
		private readonly List<AttachEffectBase> _missEffectList    = new List<AttachEffectBase>();

		public AttachEffectTempResult( TempStatus runCharacter, TempStatus targetCharacter ) {
			this.runCharacter    = runCharacter;
			this.targetCharacter = targetCharacter;

			// Neutral defaults: rank 1, and an attack rate of 100 percent, meaning no change.
			this.attackAttributeRank       = 1;
			this.attackUpRateByStateAbnormal = 100;
		}

		/// <summary>
		/// 実行キャラクターの情報を格納したものです。
		/// Tempのままなので注意
		/// </summary>
		public TempStatus runCharacter { get; set; }

		/// <summary>
		/// 被攻撃対象キャラクター情報を格納したものです。
		/// Tempのままなので注意
		/// </summary>
		public TempStatus targetCharacter { get; set; }

		/// <summary>
		/// 戦闘時の実行キャラクターです。
		/// </summary>
		public BattleCharacterInfo baseRunCharacter
		{
			get{ return this.runCharacter == null ? null : this.runCharacter.baseCharacter; }
		}

		/// <summary>
		/// 戦闘時のターゲットのキャラクターです。
		/// </summary>
		public BattleCharacterInfo baseTargetCharacter
		{
			get { return this.targetCharacter == null ? null : this.targetCharacter.baseCharacter; }
		}

		/// <summary>
		/// このターンで攻撃対象に命中した回数
		/// </summary>
		public int attackNormalHitCount { get; set; }

		/// <summary>
		/// このターンで攻撃対象に回避された回数
		/// </summary>
		public int attackMissHitCount { get; set; }

		/// <summary>
		/// このターンで攻撃対象にクリティカルした回数
		/// </summary>
		public int attackCriticalHitCount { get; set; }

		/// <summary>
		/// 防御された回数
		/// </summary>
		public int blockedCount { get; set; }

		/// <summary>
		/// この攻撃で与えたダメージの合計
		/// </summary>
		public int sumOfAttackedDamage { get; set; }

		/// <summary>
		/// HP回復量合計
		/// </summary>
		public int sumOfHeal { get; set; }

		/// <summary>
		/// 復活が発動したかどうか
		/// </summary>
		public bool isResurrected { get; set; }

		/// <summary>
		/// 先制攻撃が発動しているかどうかの識別
		/// </summary>
		public bool isPreemptive { get; set; }

		/// <summary>
		/// バフにより攻撃力が上昇したかどうか
		/// </summary>
		public bool attackRateUpByBuff { get; set; }

		/// <summary>
		/// デバフにより攻撃力が上昇したかどうか
		/// </summary>
		/// <value><c>true</c> if attack rate up by de buff; otherwise, <c>false</c>.</value>
		public bool attackRateUpByDebuff { get; set; }

		/// <summary>
		/// 状態異常により攻撃力が上昇したかどうか
		/// </summary>
		public bool attackRateUpByAilment { get; set; }

		/// <summary>
		/// 状態異常による攻撃上昇率（％）
		/// </summary>
		/// <value>攻撃アップ</value>
		public int attackUpRateByStateAbnormal { get; set; }

		/// <summary>
		/// 自身の攻撃により攻撃が上昇している場合
		/// </summary>
		/// <value><c>true</c> if attack rate up by self attack; otherwise, <c>false</c>.</value>
		public bool attackRateUpBySelfAttack { get; set; }

		/// <summary>
		/// 相性を出すために渡す攻撃属性
		/// 攻撃者のメイン属性。
		/// </summary>
		/// <value>The attack attribute.</value>
		public GameEnum.Attribute attackAttribute
		{
			// Reads the attacker's main attribute on every access. It needs runCharacter and its
			// base character to be set.
			get{ return this.runCharacter.baseCharacter.mainAttribute;}
		}

		/// <summary>
		/// 攻撃者の「相性ランク」です
		/// </summary>
		public int attackAttributeRank { get; set; }

		/// <summary>
		/// 属性ごとの防御ランク
		/// </summary>
		/// <value>The impregnable rank.</value>
		public Dictionary<Attribute, int> impregnableRanks { get; set; }

		/// <summary>
		/// 属性を持たない防御ランク
		/// </summary>
		/// <value>The none attribute impregnable rank.</value>
		public int noneAttributeImpregnableRank { get; set; }

		/// <summary>
		/// 最も高い防御ランクとその属性
		/// </summary>
		/// <value>The max impregrable status.</value>
		public Tuple<Attribute?, int> maxAttributeImpregrableRank
		{ get {
				// With no ranks, returns a null attribute and rank 0.
				if ( this.impregnableRanks == null || this.impregnableRanks.Count == 0 ) {
					return new Tuple<Attribute?, int>( null, 0 );
				}

				Attribute? attribute = null;
				int count = 0;
				foreach ( var pair in this.impregnableRanks ) {
					// The comparison is strictly greater, so ties keep the first pair found. Ranks
					// of 0 or less are never chosen, which leaves the attribute null.
					if ( pair.Value > count ) {
						count     = pair.Value;
						attribute = pair.Key;
					}
				}
				return new Tuple<Attribute?, int>( attribute, count );
			} }

		/// <summary>
		/// 毒ダメージの合計
		/// </summary>
		/// <value>The poison damage.</value>
		public int sumOfPoisonDamage { get; set; }

		/// <summary>
		/// 毒のランク
		/// </summary>
		/// <value>The poison rank.</value>
		public int maxPoisonRank { get; set; }

		/// <summary>
		/// 毒のダメージがあるかどうか
		/// </summary>
		/// <value><c>true</c> if has poison damage; otherwise, <c>false</c>.</value>
		public bool hasPoisonDamage
		{
			get { return this.sumOfPoisonDamage > 0; }
		}

		/// <summary>
		/// 命中したかどうか。
		/// </summary>
		/// <value><c>true</c> if has normal hit; otherwise, <c>false</c>.</value>
		public bool hasNormalHit
		{
			get { return this.attackNormalHitCount > 0; }
		}

		/// <summary>
		/// ブロックが働いているかどうか。
		/// </summary>
		/// <value><c>true</c> if has block; otherwise, <c>false</c>.</value>
		public bool hasBlock
		{
			get { return this.blockedCount > 0; }
		}

		/// <summary>
		/// 攻撃が回避されていたかどうかを指します。
		/// </summary>
		/// <value><c>true</c> if has attack miss; otherwise, <c>false</c>.</value>
		public bool hasAttackMiss
		{
			get { return this.attackMissHitCount > 0; }
		}

		/// <summary>
		/// クリティカルしたかどうかです。
		/// </summary>
		/// <value><c>true</c> if has critical; otherwise, <c>false</c>.</value>
		public bool hasCritical
		{
			get { return this.attackCriticalHitCount > 0; }
		}

		/// <summary>
		/// 命中・クリティカル・回避・防御のいずれかが発生したかどうか
		/// </summary>
		public bool isAttacked
		{
			// True if any attack outcome was recorded, even when every attack missed or was
			// blocked.
			get{ return this.hasNormalHit || this.hasCritical || this.hasAttackMiss || this.hasBlock ; }
		}

		/// <summary>
		/// キャラ同士の相性
		/// </summary>
		/// <value>The compatibility.</value>
		public GameEnum.Compatibility compatibility
		{
			// Reads the battle type from the BattleManager singleton rather than from this result,
			// so that manager must exist when this is read.
			get{ return BattleUtility.GetCompatibility( TalsaRa.MonoBehaviourExtendSingleton<BattleManager>.Instance.battleType, this.runCharacter, this.targetCharacter ); }
		}

		/// <summary>
		/// 攻撃が成功した時の全種類
		/// </summary>
		/// <value>The success effects.</value>
		public ReadOnlyCollection<AttachEffectBase> successEffects
		{
			// A read-only view over the live list, so effects added later show up through it.
			get { return this._successEffectList.AsReadOnly(); }
		}

		/// <summary>
		/// 攻撃が失敗した時の全種類
		/// </summary>
		/// <value>The miss effects.</value>
		public ReadOnlyCollection<AttachEffectBase> missEffects
		{
			get { return this._missEffectList.AsReadOnly(); }
		}

		/// <summary>
		/// 成功した効果があるかどうか
		/// </summary>
		/// <value><c>true</c> if has success effect; otherwise, <c>false</c>.</value>
		public bool hasSuccessEffect
		{
			get { return !this._successEffectList.IsNullOrEmpty(); }
		}

		/// <summary>
		/// 失敗した効果があるかどうか
		/// </summary>
		/// <value><c>true</c> if has miss effect; otherwise, <c>false</c>.</value>
		public bool hasMissEffect
		{
			get { return !this._missEffectList.IsNullOrEmpty(); }
		}

		/// <summary>
		/// 耐性により効果が防がれたかどうか
		/// </summary>
		/// <value><c>true</c> if has anti effect; otherwise, <c>false</c>.</value>
		public bool hasResistEffect { get; set; }

		/// <summary>
		/// イミューンによりバフ効果が防がれたかどうか
		/// </summary>
		/// <value><c>true</c> if has immune buff effect; otherwise, <c>false</c>.</value>
		public bool hasImmunityBuffEffect { get; set; }

		/// <summary>
		/// イミューンによりデバフ効果が防がれたかどうか
		/// </summary>
		/// <value><c>true</c> if has immune debuff effect; otherwise, <c>false</c>.</value>
		public bool hasImmunityDebuffEffect { get; set; }

		/// <summary>
		/// 何らかの効果が含まれてるフラグ
		/// </summary>
		public bool hasAnyEffect
		{
			get { return this.hasSuccessEffect || this.hasMissEffect; }
		}

		/// <summary>
		/// 相手に対してよくない効果があるかどうかを返す
		/// </summary>
		/// <value><c>true</c> if has any negative effect; otherwise, <c>false</c>.</value>
		public bool hasAnyNegativeEffect
		{
			get
			{
				// Negative effects are looked for in both the success list and the miss list.
				foreach ( var effect in this._successEffectList ) {
					if ( effect.isNegative ) {
						return true;
					}
				}
				foreach ( var effect in this._missEffectList ) {
					if ( effect.isNegative ) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// 攻撃の結果に成功時の効果を追加する
		/// </summary>
		/// <param name="attachEffect">Attach effect.</param>
		public void AddSuccessEffect(AttachEffectBase attachEffect)
		{
			this._successEffectList.Add( attachEffect );
		}

		/// <summary>
		/// 攻撃の結果に失敗時の効果を追加する。
		/// </summary>
		/// <param name="attachEffect">Attach effect.</param>
		public void AddMissEffect(AttachEffectBase attachEffect)
		{
			this._missEffectList.Add( attachEffect );
		}
	}
}

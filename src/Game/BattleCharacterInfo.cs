/*
 * Battle-time state of one character, built on a BattleCharacterData that it keeps and writes back
 * into. HP, the attack gauge and the attach effect data list change on that shared object. The
 * constructor wraps each sub-section in its info class, gives skills and the charge skill holder a
 * back reference to this character, instantiates attach effects, and computes the totals last. Big
 * boss links stay empty until SupplyBigBossInfo runs, and until then isDie skips its mode checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.AttachEffect;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// バトル内で表示するキャラクターの情報
	/// </summary>
	public class BattleCharacterInfo
	{
		/// <summary>
		/// Shared with the caller; the combat methods below mutate it directly instead of keeping
		/// copies.
		/// </summary>
		private BattleCharacterData _data;
		private bool _cancelChargeSkill;
		private BattleCharacterChargeSkillHolderInfo _chargeSkill;
		private ReadOnlyCollection<BattleCharacterSkillInfo> _skills;
		private ReadOnlyCollection<BattleCharacterSkillInfo> _passiveSkills;
		private ReadOnlyCollection<BattleCharacterSkillInfo> _leaderSkills;
		/// <summary>
		/// Must stay index-aligned with _data.attachEffects, because RemoveExpiredAttachEffects
		/// removes the same index from both lists. AddAttachEffect stores null here when no
		/// instance can be created, so the positions still match.
		/// </summary>
		private List<AttachEffectBase> _attachEffects;

		public BattleCharacterInfo( BattleCharacterData data )
		{
			this._data = data;
			this.modelPartsInfo = new BattleCharacterModelPartsInfo( data.modelPartsData );
			this.specialModelPartsInfo = new BattleCharacterModelPartsInfo( data.specialModelPartsData );
			this.mainParameter = new BattleCharacterParameterInfo( data.mainParameter );
			this.subParameters = Utility.ConvertList( data.subParameters, ( BattleCharacterParameterData p ) => { return new BattleCharacterParameterInfo( p ); }, true, true ).AsReadOnly();
			// Each skill info is created with this character as its owner.
			this._skills = Utility.ConvertList( data.skills, ( BattleCharacterSkillData s ) => { return new BattleCharacterSkillInfo( s, this ); }, true, true ).AsReadOnly();
			this._passiveSkills = Utility.ConvertList( data.passiveSkills, ( BattleCharacterSkillData ps ) => { return new BattleCharacterSkillInfo( ps, this ); }, true, true ).AsReadOnly();
			this._leaderSkills = Utility.ConvertList( data.leaderSkills, ( BattleCharacterSkillData ls ) => { return new BattleCharacterSkillInfo( ls, this ); }, true, true ).AsReadOnly();
			this._chargeSkill = new BattleCharacterChargeSkillHolderInfo( this._data.chargeSkillHolder, this );
			// A type with no instance maps to null; a created instance is initialized from its
			// data before it is used.
			this._attachEffects = Utility.ConvertList( data.attachEffects, ( AttachEffectData eff ) => {
				var effect = AttachEffectManager.CreateAttachEffectInstance( eff.type );
				if ( effect == null )
				{
					return null;
				}
				AttachEffectManager.InitializeAttachEffect( eff, effect );
				return effect;
			}, true, true );
			this.speciality = new BattleCharacterSpecialityInfo( this._data.speciality );
			// A card's character comes with no AI data (QuestStartHelper.CreateBattleCharacterDataBase): it gets the data's default.
			this.ai = new BattleCharacterAIInfo( data.ai ?? new BattleCharacterAIData() );
			this.voice = new BattleCharacterVoiceListInfo( data.voices );
			this.bigBossReference = new BattleCharacterBigBossReferenceInfo( data.bigBossReference );
			this.bigBossChildReference = new BattleCharacterBigBossChildReferenceInfo( data.bigBossChildReference );
			this._rewards = Utility.ConvertList( data.rewards, ( BattleRewardData reward ) => { return new BattleRewardInfo( reward ); }, true, true );

			// Must run after mainParameter and subParameters are assigned. The totals are computed
			// only here, so a later parameter change such as ExtendHealth does not update them.
			this._InitializeTotalParameter();
		}

		//=========================================================================================
		#region スタティック
		public static bool IsUserCharacter( int characterIndex )
		{
			return BattleCharacterInfo.GetPlayerIndex( characterIndex ) == 0;
		}

		/// <summary>
		/// Splits an index by tens and caps the result at 1. For example, 7 gives player 0 (the
		/// user), 14 gives 1, and 25 gives min(2, 1) = 1.
		/// </summary>
		public static int GetPlayerIndex( int characterIndex )
		{
			return Mathf.Min( characterIndex / 10, 1 );
		}
		#endregion
		//=========================================================================================
		#region 外部情報
		public int index
		{
			get { return this._data.index; }
		}

		public int positionIndex
		{
			get { return this._data.positionIndex; }
		}

		public ReadOnlyCollection<string> GetModelPartIds()
		{
			// Returns null when the data had no resource ids, because the parts info assigns
			// resourceIds only for a non-empty list.
			if ( this.modelPartsInfo != null )
			{
				return this.modelPartsInfo.resourceIds;
			}
			return null;
		}

		public ReadOnlyCollection<string> GetSpecialSkillModelPartIds()
		{
			if ( this.specialModelPartsInfo != null )
			{
				return this.specialModelPartsInfo.resourceIds;
			}
			return null;
		}

		public string resourceIcon
		{
			get { return this._data.resourceIcon; }
		}

		public string characterSetId
		{
			get { return this._data.characterSetId; }
		}

		public string characterFaceId
		{
			get { return this._data.characterFaceId; }
		}

		public string motionSetId
		{
			get { return this._data.motionSetId; }
		}

		public string name
		{
			get { return this._data.name; }
		}

		public int height
		{
			get { return this._data.height; }
		}

		public string firstName
		{
			get
			{
				// Returns the second space-separated piece, so "Family Given" gives "Given". A
				// name without a space is returned whole, and any pieces after the second are
				// dropped.
				var splitted = this._data.name.Split( ' ' );
				if ( splitted.Length >= 2 )
				{
					return splitted[ 1 ]; // 名
				}
				return this._data.name;
			}
		}

		public GameEnum.WeaponType weaponType
		{
			get { return this._data.weaponType; }
		}

		public GameEnum.CardType cardType
		{
			get { return this._data.cardType; }
		}

		public int rarity
		{
			get { return this._data.rarity; }
		}

		public int playerIndex
		{
			get { return BattleCharacterInfo.GetPlayerIndex( this.index ); }
		}

		public int indexEachPlayer
		{
			// The slot within the player's party is the index's last digit, so 13 gives 3.
			// isLeader is therefore true for indices 0, 10, 20 and so on.
			get { return this.index % 10; }
		}

		/// <summary>
		/// パーティの先頭キャラ
		/// </summary>
		public bool isLeader
		{
			get { return this.indexEachPlayer == 0; }
		}

		/// <summary>
		/// ユーザープレイヤーのキャラならtrue
		/// </summary>
		public bool isUser
		{
			get { return BattleCharacterInfo.IsUserCharacter( this.index ); }
		}

		public int level
		{
			get { return this._data.level; }
		}

		public BattleCharacterModelPartsInfo modelPartsInfo
		{
			get;
			private set;
		}

		public int modelIndex
		{
			get { return this.modelPartsInfo.modelIndex; }
		}

		public BattleCharacterModelPartsInfo specialModelPartsInfo
		{
			get;
			private set;
		}

		public BattleCharacterParameterInfo mainParameter
		{
			get;
			private set;
		}

		public ReadOnlyCollection<BattleCharacterParameterInfo> subParameters
		{
			get;
			private set;
		}

		public GameEnum.Attribute mainAttribute
		{
			get { return this._data.mainAttribute; }
		}

		/// <summary>
		/// Set once as the main value plus the sub-parameter values. This is separate from the
		/// data's own totalHealth, which Damage, Heal and Resurrection clamp against.
		/// </summary>
		public int totalHealth
		{
			get;
			private set;
		}

		public int totalAttack
		{
			get;
			private set;
		}

		public int totalDefense
		{
			get;
			private set;
		}

		/// <summary>
		/// Speed, dexterity, evasion and critical probability come from the main parameter only.
		/// Sub-parameters are not added here as they are for the totals.
		/// </summary>
		public int mainSpeed
		{
			get { return this._data.mainParameter.speed; }
		}

		public int mainDexterity
		{
			get { return this._data.mainParameter.dexterity; }
		}

		public int mainEvasion
		{
			get { return this._data.mainParameter.evasion; }
		}

		public float mainCriticalProbability
		{
			get { return this._data.mainParameter.criticalProbability; }
		}

		public int attackGauge
		{
			get { return this._data.attackGauge; }
		}

		public BattleCharacterSpecialityInfo speciality
		{
			get;
			private set;
		}

		public BattleCharacterAIInfo ai
		{
			get;
			private set;
		}

		public BattleCharacterVoiceListInfo voice
		{
			get;
			private set;
		}

		private List<BattleRewardInfo> _rewards
		{
			get;
			set;
		}

		public ReadOnlyCollection<BattleRewardInfo> rewards
		{
			// Wraps the live list, so a collection obtained before DropRewards appears empty
			// afterwards.
			get { return this._rewards.AsReadOnly(); }
		}

		private Dictionary<GameEnum.WeaponType, float> _weaponCoefficients
		{
			get;
			set;
		}

		public Dictionary<GameEnum.WeaponType, float> weaponCoefficients
		{
			// Built from the data's list on the first read, then cached, so later changes to the
			// data are not picked up. If a weapon type appears twice, the first value is kept and
			// a warning is logged. A null list gives an empty dictionary, and the returned
			// dictionary is the cached, writable one.
			get
			{
				if ( this._weaponCoefficients == null )
				{
					this._weaponCoefficients = new Dictionary<GameEnum.WeaponType, float>();
					if ( this._data.weaponCoefficients != null )
					{
						foreach ( var v in this._data.weaponCoefficients )
						{
							if ( !this._weaponCoefficients.ContainsKey( v.type ) )
							{
								this._weaponCoefficients.Add( v.type, v.value );
							}
							else
							{
								Debug.LogWarning( string.Format( "同じ弱点武器が設定されています name:{0} weapon:{1}", this._data.name, v.type ) );
							}
						}
					}
				}
				return this._weaponCoefficients;
			}
		}
		#endregion
		//=========================================================================================
		#region ビッグボス
		/// <summary>
		/// ビッグボスキャラならtrue
		/// </summary>
		public bool isBoss
		{
			get { return this._data.isBoss; }
		}

		/// <summary>
		/// ビッグボスの参照情報
		/// </summary>
		public BattleCharacterBigBossReferenceInfo bigBossReference
		{
			get;
			private set;
		}

		/// <summary>
		/// ビッグボス子キャラの参照情報
		/// </summary>
		public BattleCharacterBigBossChildReferenceInfo bigBossChildReference
		{
			get;
			private set;
		}

		public bool isBigBoss
		{
			get { return BattleUtility.IsBigBossIndex( this ); }
		}

		public bool isBigBossChild
		{
			get { return BattleUtility.IsBigBossChildIndex( this ); }
		}

		/// <summary>
		/// ビッグボスの情報
		/// </summary>
		public BattleBigBossInfo bigBossInfo
		{
			// Assigned only by CatchBigBossInfo, so it stays null until that call finds a match.
			get;
			private set;
		}

		/// <summary>
		/// ビッグボス子キャラの情報
		/// </summary>
		public BattleBigBossChildInfo bigBossChildInfo
		{
			get;
			private set;
		}

		public BattleBigBossModeInfo bigBossModeInfo
		{
			// Null until bigBossInfo is supplied. After that, it is the entry in the boss's mode
			// list at this character's own mode index, read through Utility.GetSafe.
			get { return this.bigBossInfo == null ? null : Utility.GetSafe( this.bigBossInfo.modeList, this.bigBossReference.bigBossModeIndex ); }
		}
		#endregion
		//=========================================================================================
		#region 戦闘用パラメータ
		// ドロップする報酬
		public List<BattleRewardInfo> DropRewards()
		{
			// Copies the pending rewards, then empties the list, so a second call returns an empty
			// list.
			var rewards = new List<BattleRewardInfo>( this._rewards );
			this._rewards.Clear();
			this._data.DropReward();
			return rewards;
		}

		/// <summary>
		/// 攻撃ゲージ増減
		/// </summary>
		public void ChargeAttackGauge( int charge )
		{
			// Adds charge as given, so a negative value lowers the gauge; no bound is applied.
			this._data.attackGauge += charge;
		}

		/// <summary>
		/// 攻撃ゲージのリセット
		/// </summary>
		public void ResetAttackGauge()
		{
			this._data.attackGauge = 0;
		}

		public int currentHp
		{
			get { return this._data.currentHp; }
		}

		public float currentHpRate
		{
			get
			{
				// Avoids dividing by a zero totalHealth. Otherwise, 300 HP out of 1200 gives 0.25.
				// It divides by the computed totalHealth, not the data's.
				if ( Mathf.Approximately( this.totalHealth, 0.0f ) )
				{
					return 0.0f;
				}
				return ( 1.0f * this.currentHp ) / this.totalHealth;
			}
		}

		public bool isDie
		{
			get
			{
				// The checks run in this order. A mode with forceContinue is never dead. A mode
				// index below the boss's current mode index is dead whatever its HP. A boss break
				// keeps a 0-HP big boss alive. Otherwise the character is dead when HP is at or
				// below 0.
				if ( this.bigBossModeInfo != null )
				{
					if ( this.bigBossModeInfo.forceContinue )
					{
						return false;
					}
					if ( this.bigBossReference.bigBossModeIndex < this.bigBossInfo.currentModeIndex )
					{
						return true;
					}
				}

				if ( this.isBossBreaked )
				{
					return false;
				}
				return this.isEmptyHp;
			}
		}

		// ボスブレイク
		public bool isBossBreaked
		{
			get
			{
				// A break needs a big boss with empty HP and a later mode still left. With a mode
				// count of 3, mode index 1 breaks because 1+1 < 3, but index 2 does not because 3
				// < 3 is false.
				if ( !BattleUtility.IsBigBossIndex( this ) )
				{
					return false;
				}

				if ( !this.isEmptyHp )
				{
					return false;
				}
				return ( this.bigBossReference.bigBossModeIndex + 1 ) < this.bigBossReference.bigBossModeCount;
			}
		}

		/// <summary>
		/// HPには残ってない
		/// </summary>
		public bool isEmptyHp
		{
			get { return this.currentHp <= 0; }
		}

		public bool isAlive
		{
			get { return !this.isDie; }
		}

		public void Damage( int damage )
		{
			// Clamps HP to the range 0 to the data's totalHealth, so 50 HP taking 80 damage ends
			// at 0. It does not check isDie.
			this._data.currentHp = Mathf.Clamp( this._data.currentHp - damage, 0, this._data.totalHealth );
		}

		public bool Heal( int heal )
		{
			// Refused while isDie is true. A broken big boss at 0 HP is not dead, though, so it
			// can still be healed. The result is capped at the data's totalHealth.
			if ( this.isDie )
			{
				return false;
			}

			this._data.currentHp += heal;
			if ( this._data.currentHp >= this._data.totalHealth )
			{
				this._data.currentHp = this._data.totalHealth;
			}
			return true;
		}

		public bool Resurrection( int heal )
		{
			if ( this.isAlive )
			{
				return false;
			}
			// Clamps the larger of heal and HP plus heal. For example, 0 HP with a heal of 100 and
			// a cap of 80 gives 80. Afterwards the charge skill turn counts restart.
			this._data.currentHp = Mathf.Clamp( Mathf.Max( heal, this._data.currentHp + heal ), 0, this._data.totalHealth );

			// 蘇生したのでスキルカウントをリセット
			if ( this._chargeSkill != null )
			{
				this._chargeSkill.ResetTurnCounts();
			}
			return true;
		}

		private int _prevHp;
		/// <summary>
		/// Holds the HP snapshot taken by CopyCurrentHp; it is 0 until the first call.
		/// </summary>
		public int prevHp
		{
			get { return this._prevHp; }
		}

		public void CopyCurrentHp()
		{
			this._prevHp = this._data.currentHp;
		}

		public BattleCharacterChargeSkillInfo currentChargeSkill
		{
			get { return this._chargeSkill == null ? null : this._chargeSkill.currentChargeSkill; }
		}

		/// <summary>
		/// 表示可能な溜め技を持ってたらtrue
		/// </summary>
		public bool hasDisplayChargeSkill
		{
			get { return this.currentChargeSkill != null && this.currentChargeSkill.isDisplay; }
		}
		#endregion
		//=========================================================================================
		#region スキル
		public ReadOnlyCollection<BattleCharacterSkillInfo> skills
		{
			get { return this._skills; }
		}

		public BattleCharacterChargeSkillHolderInfo chargeSkillHolder
		{
			get { return this._chargeSkill; }
		}

		public string GetSkillName( int skillIndex )
		{
			// Indices at or past the active skill count refer to the charged skill. With 3 skills,
			// index 3 returns the current charge skill's name, or an empty string if no skill is
			// charged.
			if ( skillIndex >= this._skills.Count )
			{
				if ( this.HasChargedSkill() )
				{
					return this.currentChargeSkill.skill.name;
				}
				return string.Empty;
			}
			return this._skills[ skillIndex ].name;
		}

		public ReadOnlyCollection<BattleCharacterSkillInfo> passiveSkills
		{
			get { return this._passiveSkills; }
		}

		public ReadOnlyCollection<BattleCharacterSkillInfo> leaderSkills
		{
			get { return this._leaderSkills; }
		}

		public BattleCharacterSkillInfo defaultActiveSkill
		{
			// The first active skill, or null when there are none.
			get { return this.skills.Count <= 0 ? null : this.skills[ 0 ]; }
		}

		public ReadOnlyCollection<BattleCharacterInherenceData> inherences
		{
			get { return this._data.inherences.AsReadOnly(); }
		}

		public bool IsDefaultActiveSkill( BattleCharacterSkillInfo skill )
		{
			if ( skill == null )
			{
				return false;
			}
			return skill == this.defaultActiveSkill;
		}

		public bool IsOwnSkill( BattleCharacterSkillInfo skill )
		{
			if ( skill == null )
			{
				return false;
			}

			// Searches active, passive, leader and then charge skills, skipping any list that is
			// null.
			if ( this._skills != null && this._skills.Contains( skill ) )
			{
				return true;
			}
			if ( this._passiveSkills != null && this._passiveSkills.Contains( skill ) )
			{
				return true;
			}
			if ( this._leaderSkills != null && this._leaderSkills.Contains( skill ) )
			{
				return true;
			}
			if ( this._chargeSkill != null && this._chargeSkill.ContainsSkill( skill ) )
			{
				return true;
			}
			return false;
		}
		#endregion
		//=========================================================================================
		#region エンチャント
		public ReadOnlyCollection<AttachEffectBase> attachEffects
		{
			get
			{
				// 解除済みのエンチャントを除外
				var list = new List<AttachEffectBase>();
				if ( this._attachEffects != null )
				{
					for ( int i = 0; i < this._attachEffects.Count; ++i )
					{
						if ( this._attachEffects[ i ] != null && !this._attachEffects[ i ].destroyed )
						{
							list.Add( this._attachEffects[ i ] );
						}
					}
				}
				// 優先度順にソート
				list.Sort( AttachEffectBase.ExecutionSorter );
				return list.AsReadOnly();
			}
		}
		#endregion
		//=========================================================================================
		#region 継承継続
		public void CoolDownSkills()
		{
			if ( this._skills != null )
			{
				// Only active skills cool down, by 1 on each call.
				foreach ( var v in this._skills )
				{
					v.CoolDown( 1 );
				}
			}
		}
		#endregion
		//=========================================================================================
		#region 内部
		/// <summary>
		/// 継承を持っているかどうか
		/// </summary>
		public bool HasInherence( AttachEffectType type, bool? isPositive = null )
		{
			// Only the first inherence of the given type decides. isPositive true needs a value of
			// 0 or more, false needs a value below 0, and null accepts any value.
			foreach ( var ih in this.inherences )
			{
				if ( ih.type == type )
				{
					if ( isPositive.HasValue )
					{
						return isPositive.Value ? ( ih.value >= 0 ) : ( ih.value < 0 );
					}
					return true;
				}
			}
			return false;
		}

		//-----------------------------------------
		// チャージ技のキャンセル
		public void CancelChargeSkill()
		{
			// These four forward to the charge skill holder, which the constructor always creates.
			this._chargeSkill.CancelChargeSkill();
		}

		// チャージ技切り替え
		public void SwitchChargeSkill()
		{
			this._chargeSkill.SwitchSkill();
		}

		// ターンのカウントアップ　最大ターンに達すると新しく切り替わる
		public bool CountUpSkillCharge()
		{
			return this._chargeSkill.CountUpSkillCharge();
		}

		// チャージスキル持ってるかどうか
		public bool HasChargedSkill()
		{
			return this._chargeSkill.HasChargedSkill();
		}

		//-----------------------------------------
		// 全Attach効果の禁止フラグを返す
		public AttachEffectBase.EffectFlag GetTotalDisallowFlag()
		{
			// Includes effects that are marked destroyed but have not yet been purged.
			var flag = AttachEffectBase.EffectFlag.NONE;
			foreach( var att in this._attachEffects )
			{
				if ( att != null )
				{
					flag |= att.disallowFlag;
				}
			}
			return flag;
		}

		//-----------------------------------------
		// もう効果を失ったエンチャントを除去
		public void RemoveExpiredAttachEffects()
		{
			if ( this._attachEffects == null )
			{
				return;
			}

			// i advances only when nothing was removed, so the element that shifts into slot i is
			// checked next.
			for ( int i = 0; i < this._attachEffects.Count; )
			{
				var effect = this._attachEffects[i];
				if ( effect != null && effect.destroyed )
				{
					this._attachEffects.RemoveAt( i );
					this._data.attachEffects.RemoveAt( i );
				}
				else
				{
					++i;
				}
			}
		}

		// ブレイク時に特殊効果を解除する(低下などはブレイク時に解除されないので、このタイミングで解除されるようにする
		public void RemoveNonPermanentAttachEffects()
		{
			// Marks each non-permanent effect as destroyed, then purges them from both lists.
			foreach ( var eff in this._attachEffects )
			{
				if ( eff != null && !eff.isPermanent )
				{
					eff.MarkDestroy( false );
				}
			}
			this.RemoveExpiredAttachEffects();
		}

		// エンチャント統合
		private void _MergeAttachEffects( AttachEffectBase newer )
		{
			if ( newer == null )
			{
				return;
			}

			//-------------------------------------
			var effType = newer.GetType();

			// 同じ岩盤を見つける
			var sameEffects = AttachEffectManager.FindAttachEffectByType( this._attachEffects, effType, true, true );

			// 同じ強化/弱体のみ選択
			sameEffects = sameEffects.FindAll( ( AttachEffectBase effect ) => { return effect.isNegative == newer.isNegative; } );

			// (MEMO: 効果の順序によって効果が異なるので注意！)

			// ターンの回復
			if ( newer.recoverTurnBySameEffect )
			{
				sameEffects.ForEach( ( sameEffect ) =>
				{
					if ( newer.unsignedRank >= sameEffect.unsignedRank )
					{
						sameEffect.RecoverTurn( newer.remainTurn );
					}
				} );
			}

			// 残りターン短い方を消す
			if ( newer.rejectSameEffect )
			{
				sameEffects.ForEach( ( sameEffect ) =>
				{
					if ( sameEffect.unsignedRank < newer.unsignedRank )
					{
						sameEffect.MarkDestroy( false );
					}
					else if ( newer.unsignedRank < sameEffect.unsignedRank )
					{
						newer.MarkDestroy( false );
					}
					else if ( sameEffect.remainTurn <= newer.remainTurn )
					{
						sameEffect.MarkDestroy( false );
					}
					else
					{
						newer.MarkDestroy( false );
					}
				} );
			}

			// 加算して統合
			this._attachEffects.Add( newer );
		}

		public void AddAttachEffect( AttachEffectData effectData, AttachEffectBase effect )
		{
			// Appends exactly one entry to each list, using a null placeholder when no instance
			// can be created, so the lists stay aligned. An effect passed in already built is used
			// as it is.
			if ( effectData == null )
			{
				return;
			}
			if ( this._data.attachEffects == null )
			{
				this._data.attachEffects = new List<AttachEffectData>();
			}
			this._data.attachEffects.Add( effectData );

			if ( this._attachEffects == null )
			{
				this._attachEffects = new List<AttachEffectBase>();
			}
			if ( effect == null )
			{
				effect = AttachEffectManager.CreateAttachEffectInstance( effectData.type );
				if ( effect == null )
				{
					this._attachEffects.Add( null );
					return;
				}
				AttachEffectManager.InitializeAttachEffect( effectData, effect );
			}
			this._MergeAttachEffects( effect );
		}
		#endregion
		//-----------------------------------------
		#region ビッグボス
		public void SupplyBigBossInfo( IEnumerable<BattleBigBossInfo> bigBosses, IEnumerable<BattleBigBossChildInfo> children )
		{
			// Must be called after construction for the big boss links to exist. Each half returns
			// early on null input or when this character is not of that kind.
			this.CatchBigBossInfo( bigBosses );
			this.CatchBigBossChildInfo( children );
		}

		public void CatchBigBossInfo( IEnumerable<BattleBigBossInfo> bigBosses )
		{
			if ( bigBosses == null )
			{
				return;
			}
			if ( !this.isBigBoss )
			{
				return;
			}

			// The first matching index wins; if nothing matches, the current value is left
			// unchanged.
			foreach ( var boss in bigBosses )
			{
				if ( boss.bigBossIndex == this.bigBossReference.bigBossIndex )
				{
					this.bigBossInfo = boss;
					break;
				}
			}
		}

		public void CatchBigBossChildInfo( IEnumerable<BattleBigBossChildInfo> children )
		{
			if ( children == null )
			{
				return;
			}
			if ( !this.isBigBossChild )
			{
				return;
			}

			foreach ( var child in children )
			{
				if ( child.bigBossChildIndex == this.bigBossChildReference.bigBossChildIndex )
				{
					this.bigBossChildInfo = child;
					break;
				}
			}
		}

		#endregion
		//-----------------------------------------

		private void _InitializeTotalParameter()
		{
			// Each total is the main parameter's value plus BattleUtility.SumOf over the
			// sub-parameters.
			this.totalHealth = this.mainParameter.health + BattleUtility.SumOf( this.subParameters, sub => sub.health );
			this.totalAttack = this.mainParameter.attack + BattleUtility.SumOf( this.subParameters, sub => sub.attack );
			this.totalDefense = this.mainParameter.defense + BattleUtility.SumOf( this.subParameters, sub => sub.defense );
		}
	}
}

/*
 * Holds the state an attached effect works with during one battle action: the battle type, acting
 * and targeted TempStatus snapshots, ally and enemy lists, and an AttachEffectTempResult built
 * from the same two snapshots. Constructors that take a BattleCharacterInfo wrap it in a new
 * TempStatus, so the snapshots are separate from the live character. Effect queries reach through
 * each snapshot's baseCharacter to its live attachEffects collection. They return null or false
 * when a snapshot or its base is missing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game.AttachEffect {
	/// <summary>
	/// バトル中に効果付与が一時的に使用するデータを格納するクラス
	/// </summary>
	public class AttachEffectTempData {
		/// <summary>
		/// With one character, run and target are two distinct TempStatus objects built from it, so
		/// a change to one snapshot does not show in the other; isTurnCharacter is still true
		/// because both share the base index.
		/// </summary>
		public AttachEffectTempData( GameEnum.BattleType battleType, BattleCharacterInfo run ) : this( battleType, new TempStatus( run ), new TempStatus( run ) ) { }
		public AttachEffectTempData(GameEnum.BattleType battleType, BattleCharacterInfo run, BattleCharacterInfo target) : this(battleType, new TempStatus(run), new TempStatus(target)) { }
		public AttachEffectTempData(GameEnum.BattleType battleType, TempStatus run, BattleCharacterInfo target) : this(battleType, run, new TempStatus(target)) { }
		/// <summary>
		/// Every other constructor ends here; result receives the same two TempStatus references,
		/// so replacing runCharacter or targetCharacter on this object later does not change
		/// result's own properties.
		/// </summary>
		public AttachEffectTempData(GameEnum.BattleType battleType, TempStatus run, TempStatus target) {
			this.battleType = battleType;
			this.runCharacter = run;
			this.targetCharacter = target;

			this.result = new AttachEffectTempResult( runCharacter, targetCharacter );
		}

		/// <summary>
		/// バトルタイプ
		/// </summary>
		public GameEnum.BattleType battleType { get; private set; }

		/// <summary>
		/// 誰がこのメソッドを呼んだかを示す
		/// </summary>
		public TempStatus runCharacter { get; set; }

		/// <summary>
		/// 誰に対して呼ばれたかを示す
		/// </summary>
		public TempStatus targetCharacter { get; set; }

		/// <summary>
		/// runCharacterとtargetCharacterが一緒かを返します
		/// </summary>
		/// <value>ステータスクラス自体に一致判定がないため、元キャラクターのindexで比較する</value>
		public bool isTurnCharacter
		{
			// Compares by base character index rather than by reference, since two snapshots of
			// one character are different objects; reading this with a null snapshot or base
			// throws NullReferenceException.
			get{ return this.runCharacter.baseCharacter.index == this.targetCharacter.baseCharacter.index; }
		}

		/// <summary>
		/// 味方のリスト
		/// </summary>
		private List<BattleCharacterInfo> _allies;

		/// <summary>
		/// 味方の情報
		/// </summary>
		public List<BattleCharacterInfo> allies
		{
			// While unset, each read returns a new empty list, so items added to it are lost; once
			// set, the stored copy itself is returned and callers can change it.
			get { return this._allies == null ? new List<BattleCharacterInfo>() : this._allies; }
			// Copies the incoming list, so later edits to the caller's list do not reach this
			// object; a null value makes the List constructor throw ArgumentNullException.
			set{ this._allies = new List<BattleCharacterInfo>( value ); }
		}

		/// <summary>
		/// 敵のリスト
		/// </summary>
		private List<BattleCharacterInfo> _enemies;

		/// <summary>
		/// 敵の情報
		/// </summary>
		/// <value>The enemies.</value>
		public List<BattleCharacterInfo> enemies
		{
			// Same rules as allies: a fresh empty list while unset, otherwise the stored copy.
			get { return this._enemies == null ? new List<BattleCharacterInfo>() : this._enemies; }
			set { this._enemies = new List<BattleCharacterInfo>( value ); }
		}

		/// <summary>
		/// 攻撃結果を保持するClass
		/// </summary>
		public AttachEffectTempResult result { get; set; }

		/// <summary>
		/// 実行キャラクターの現在影響下にある効果一覧
		/// 入るはずの情報が存在しなかった時はnullを返すように変更
		/// </summary>
		/// <value>The run character effects.</value>
		public ReadOnlyCollection<AttachEffectBase> runCharacterEffects
		{
			get{ 
				// Null here means the snapshot or its base is absent, which callers can tell apart
				// from a character that has an empty effect collection.
				if ( this.runCharacter == null ||  this.runCharacter.baseCharacter == null ) {
					return null;
				}
				return this.runCharacter.baseCharacter.attachEffects; }
		}

		/// <summary>
		/// ターゲットキャラクターの現在影響下にある効果一覧
		/// 入るはずの情報が存在しなかった時はnullを返すように変更
		/// </summary>
		/// <value>The target character effects.</value>
		public ReadOnlyCollection<AttachEffectBase> targetCharacterEffects
		{
			get { 
				if ( this.targetCharacter == null ||  this.targetCharacter.baseCharacter == null ) {
					return null;
				}
				return this.targetCharacter.baseCharacter.attachEffects; }
		}

		/// <summary>
		/// 実行キャラクターが特定の効果を所持しているか
		/// </summary>
		/// <returns><c>true</c>, if run character effect was hased, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public bool HasRunCharacterEffect(AttachEffectType type)
		{
			// A missing character is treated as not having the effect rather than as an error.
			if ( this.runCharacterEffects == null )
			{
				return false;
			}

			foreach ( var effectInstance in this.runCharacterEffects )
			{
				// Linear scan that returns on the first effect whose sourceType matches, so
				// duplicate effects of one type change nothing.
				if ( effectInstance.sourceType == type )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 対象キャラクターが特定の効果を所持しているか
		/// </summary>
		/// <returns><c>true</c>, if target character effect was hased, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public bool HasTargetCharacterEffect(AttachEffectType type)
		{
			// Mirror of HasRunCharacterEffect for the target side, with the same null handling.
			if ( this.targetCharacterEffects == null )
			{
				return false;
			}

			foreach ( var effectInstance in this.targetCharacterEffects )
			{
				if ( effectInstance.sourceType == type )
				{
					return true;
				}
			}
			return false;
		}
	}
}

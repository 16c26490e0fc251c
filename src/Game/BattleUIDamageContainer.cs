/*
 * Collects one target's battle results (damage, heals, effect results, and miss, resist and
 * immunity flags) and, on Play, turns them into BattleUIDamage popups taken from a pool. Callers
 * register data and set flags, then call Play. Play shows the summed damage and heal numbers at
 * once, stacked by height, schedules resist, immunity and effect-result popups through
 * DelayCaller, and finally clears all registered data. Each popup comes back through
 * _CollectDamageInstance, which queues it again and deactivates the container once nothing is
 * playing. While the container is active, Update moves it to basePositionGetter's result when a
 * getter is set.
 */
using TalsaRa;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class BattleUIDamageContainer : MonoBehaviour
	{
		#region property

		/// <summary>マネージャから指定される座標のゲッタ</summary>
		public Vector3 basePosition
		{
			get
			{
				// Unity's overloaded equality makes this true after destruction, so the getter
				// returns zero and the setter does nothing.
				if (this == null) return Vector3.zero;
				return transform.position;
			}
			// z is always forced to 0.
			set { if (this != null) { transform.position = new Vector3(value.x, value.y, 0f); } }
		}

		/// <summary>マネージャから指定される座標のゲッタ(基本は指定しない)</summary>
		public Func<Vector3> basePositionGetter { get; set; }

		/// <summary>回避が発生しているか</summary>
		public bool HasMiss { get; set; }

		/// <summary>レジストが発生しているか</summary>
		public bool HasResist { get; set; }

		/// <summary>デバフ耐性が発生しているか</summary>
		public bool HasImmunityBuff { get; set; }

		/// <summary>バフ耐性が発生しているか</summary>
		public bool HasImmunityDebuff { get; set; }

		/// <summary>耐性が発生しているか</summary>
		/// <returns>
		/// true:発生中 false:発生していない
		/// </returns>
		public bool HasImmunity
		{
			get
			{
				return HasImmunityBuff || HasImmunityDebuff;
			}
		}

		/// <summary>ダメージカットが発生しているか</summary>
		public bool HasDamageCut { get; set; }
		#endregion // property

		/// <summary>
		/// When this is unassigned, Play discards the registered data and _ReusableInstance returns
		/// null.
		/// </summary>
		[SerializeField]
		private BattleUIDamage _damagePrefab;

		/// <summary>
		/// Set on quit so OnDisable leaves the instances alone during shutdown.
		/// </summary>
		private bool _exited;
		
		/// <summary>
		/// Idle instances ready for reuse; entries may have been destroyed, and _ReusableInstance
		/// skips those.
		/// </summary>
		private readonly Queue<BattleUIDamage> _damageCaching = new Queue<BattleUIDamage>();

		/// <summary>
		/// Instances handed out and not yet collected; IsPlaying reports whether this set is
		/// non-empty.
		/// </summary>
		private readonly HashSet<BattleUIDamage> _playingDamage = new HashSet<BattleUIDamage>();

		/// <summary>
		/// Each entry holds amount, critical flag, compatibility and colour type.
		/// </summary>
		private readonly List<Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>> _damageData
			= new List<Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>>();

		/// <summary>
		/// Heal entries always carry NORMAL compatibility and the heal colour.
		/// </summary>
		private readonly List<Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>> _healData
			= new List<Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>>();

		/// <summary>
		/// Each entry holds effect type, value and rank, passed unchanged to ShowAttachResult.
		/// </summary>
		private readonly List<Tuple<AttachEffect.AttachEffectType, int, int>> _attachResultData
			= new List<Tuple<AttachEffect.AttachEffectType, int, int>>();

		/// <summary>
		/// Ids of pending delayed show calls, kept so CancelDelay can cancel them.
		/// </summary>
		private readonly HashSet<int?> _showResultCallIds = new HashSet<int?>();

		/// <summary>
		/// Instances taken from the pool for a delayed popup that has not been shown yet.
		/// </summary>
		private readonly HashSet<BattleUIDamage> _reservedInstances = new HashSet<BattleUIDamage>();

		/// <summary>
		/// Extra delay after the numbers, and the gap between consecutive effect results.
		/// </summary>
		private readonly float _resultDelayTime = 1f;
		

		#region 初期化＆破棄
		public static float DurationAdjust(float duration)
		{
			var thresholdTimeScale = 1.3f;
			// Above a time scale of 1.3, durations are multiplied by timeScale / 1.3, e.g. 0.6 at
			// 2.6 becomes 1.2; at 1.3 or below they are unchanged.
			if (Time.timeScale > 1.0f && Time.timeScale > thresholdTimeScale)
			{
				return duration * Time.timeScale / thresholdTimeScale;
			}
			return duration;
		}

		private void	Awake()
		{
			// The container starts hidden; Play activates it.
			gameObject.SetActive(false);
		}

		private void Update()
		{
			UpdatePosition();
		}

		public void CancelDelay()
		{
			if (!DelayCaller.HasInstance)
			{
				return;
			}
			foreach (var callId in _showResultCallIds)
			{
				DelayCaller.CancelCall(callId);
			}
			_showResultCallIds.Clear();
		}

		private void	OnDisable()
		{
			if (_exited)
			{
				return;
			}

			// Hides every in-flight instance and returns it to the pool; reserved instances are
			// already in _playingDamage, so they are returned too.
			foreach (var damageInstance in _playingDamage)
			{
				damageInstance.gameObject.SetActive(false);
				_damageCaching.Enqueue(damageInstance);
			}

			_playingDamage.Clear();
			_reservedInstances.Clear();
		}

		private void OnApplicationQuit()
		{
			_exited = true;
		}
		#endregion // 初期化＆破棄

		/// <summary>BasePositionを更新する</summary>
		public void UpdatePosition()
		{
			if (basePositionGetter != null)
			{
				basePosition = basePositionGetter();
			}
		}

		/// <summary>事前にいくつかの演出用インスタンスをプールに確保しておく</summary>
		public void	Prepare(int count)
		{
			// Tops the pool up to count in total: with 2 cached and count 5, three instances are
			// created.
			for (int i = _damageCaching.Count; i < count; i++)
			{
				var instance = Instantiate(_damagePrefab);
				instance.MoveParentWithLocalTransform(gameObject);
				_damageCaching.Enqueue(instance);
			}
		}

		/// <summary>再生開始条件を満たしているか</summary>
		/// <returns>true:満たしている false:満たしていない</returns>
		public bool IsPlayable()
		{
			// Resist or immunity flags alone do not make the container playable.
			if (HasMiss)
				return true;
			if (_damageData.Count>0)
				return true;
			if (_attachResultData.Count>0)
				return true;
			if (_healData.Count>0)
				return true;					
			return false;			
		}

		/// <summary>現在の表示が終了しているか</summary>
		/// <returns>
		/// true: 再生中
		/// false: 再生終了
		/// </returns>
		public bool IsPlaying()
		{
			return (this != null && _playingDamage.Count > 0);
		}

		/// <summary>指定された情報を元に演出を決定して開始する</summary>
		public void	Play()
		{
			if (_damagePrefab == null)
			{
				UnregisterAll();
				return;
			}
			// Activated before any popup starts.
			gameObject.SetActive(true);

			float offset = 0f;
		    float	totalDelayTime = 0f;

			// Damage goes first at offset 0; heal is stacked above it by the damage popup's
			// height.
			offset += _PlayNumberLabel(true, _damageData, offset);
			offset += _PlayNumberLabel(false, _healData, offset);
			// When a number was shown, the delayed popups wait one extra _resultDelayTime.
			if (offset > 0)
			{ 
				totalDelayTime += _resultDelayTime;
			}

			BattleUIDamage instance = null;
			// Miss is skipped under immunity, and under resist it appears only when damage was
			// also registered; it stacks above the numbers.
			if (HasMiss && !HasImmunity)
			{
				if (!HasResist || (_damageData != null && _damageData.Count > 0))
				{
					instance = _ReusableInstance(offset);
					instance.ShowMiss(_CollectDamageInstance);
					offset += instance.ContentsHeight;
				}
			}

			// Resist appears only when there are no effect results and no immunity, at offset 0
			// and after the adjusted delay of 0 or 1.
			if (HasResist
				&& _attachResultData.Count == 0
				&& !HasImmunity)
			{
				var resistDelayTime = DurationAdjust(totalDelayTime);
				var currentInstance = _ReusableInstance(0f);
				// Reserved before scheduling, so an effect-result batch in this same call can
				// reclaim the instance.
				_reservedInstances.Add(currentInstance);
				var resistCallId = DelayCaller.DelayCall(resistDelayTime, () =>
				{
					_reservedInstances.Remove(currentInstance);
					currentInstance.ShowResist(_CollectDamageInstance);
				});
				_showResultCallIds.Add(resistCallId);
				// A second call at the same delay drops the id once the show call has fired.
				DelayCaller.DelayCall(resistDelayTime, () =>
				{
					_showResultCallIds.Remove(resistCallId);
				});
			}

			if (HasImmunity)
			{
				// The flag is copied now because UnregisterAll at the end of Play resets it before
				// the delayed call runs.
				var tempImmunity = HasImmunityBuff;
				var immunityDelayTime = DurationAdjust(totalDelayTime);
				var currentInstance = _ReusableInstance(offset);
				_reservedInstances.Add(currentInstance);
				var resistCallId = DelayCaller.DelayCall(immunityDelayTime, () =>
				{
					_reservedInstances.Remove(currentInstance);
					currentInstance.ShowImmunity(tempImmunity, _CollectDamageInstance);
				});
				_showResultCallIds.Add(resistCallId);
				DelayCaller.DelayCall(immunityDelayTime, () =>
				{
					_showResultCallIds.Remove(resistCallId);
				});
			}

			// Effect results supersede the resist and immunity popups: their reserved instances go
			// back to the pool and their pending calls are cancelled.
			if (_attachResultData.Count > 0)
			{
				if (DelayCaller.HasInstance)
				{
					foreach (var reserved in _reservedInstances)
					{
						if (reserved != null && _playingDamage.Remove(reserved))
						{
							_damageCaching.Enqueue(reserved);
						}
					}
					_reservedInstances.Clear();
				}
				CancelDelay();
				for (int i = 0; i < _attachResultData.Count; i++)
				{
					// A per-iteration local, so each delayed call shows its own entry.
					var data = _attachResultData[i];
					// After numbers, three results show at 1, 2 and 3 seconds before adjustment;
					// without numbers, at 0, 1 and 2.
					var delayTime = DurationAdjust(totalDelayTime + _resultDelayTime * i);
					var currentInstance = _ReusableInstance(0f);
					_reservedInstances.Add(currentInstance);
					var resultCallId = DelayCaller.DelayCall(delayTime, () =>
					{
						_reservedInstances.Remove(currentInstance);
						currentInstance.ShowAttachResult(data.Item1, data.Item2, data.Item3, _CollectDamageInstance);
					});
					_showResultCallIds.Add(resultCallId);
					DelayCaller.DelayCall(delayTime, () =>
					{
						_showResultCallIds.Remove(resultCallId);
					});
				}
			}
			// Clears the registered data and flags; the scheduled calls keep their own copies.
			UnregisterAll();
		}

		/// <summary>数値ラベルを再生する</summary>
		private float _PlayNumberLabel(bool isDamage, List<Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>> numbers, float offset)
		{
			if (numbers == null
				|| numbers.Count == 0)
			{
				return 0f;
			}

			int value = 0;
			bool critial = false;
			bool hasGood = false;
			bool hasBad = false;

			// Values are summed and critical flags are ORed, e.g. 100 critical NORMAL plus 50 GOOD
			// gives 150, critical, GOOD; GOOD wins over BAD.
			for (int i = 0; i < numbers.Count; ++i)
			{
				value += numbers[i].Item1;
				critial |= numbers[i].Item2;
				hasGood |= numbers[i].Item3 == GameEnum.Compatibility.GOOD;
				hasBad |= numbers[i].Item3 == GameEnum.Compatibility.BAD;
			}

			var compatibility = GameEnum.Compatibility.NORMAL;
			if (hasGood)
			{
				compatibility = GameEnum.Compatibility.GOOD;	
			}
			else if (hasBad)
			{
				compatibility = GameEnum.Compatibility.BAD;
			}
			else
			{
				compatibility = GameEnum.Compatibility.NORMAL;
			}

			// The colour comes from the first entry only.
			var colorType = numbers[0].Item4;

			var instance = _ReusableInstance(offset);
			if (isDamage)
			{
				instance.ShowDamage(value, critial, HasMiss, compatibility, colorType, _CollectDamageInstance);
			}
			else
			{
				instance.ShowHeal(value, critial, HasMiss, compatibility, _CollectDamageInstance);
			}

			// Play adds this height to offset to stack the next popup.
			return instance.ContentsHeight;
		}

		/// <summary>表示する数値データを送る</summary>
		public void RegisterDamage(int damage, bool isCritical, GameEnum.Compatibility compatibility, DalnomexLabelColor.ColorType color)
		{
			// Negative damage becomes a heal, e.g. -30 becomes a heal of 30; zero stays damage.
			if (damage < 0)
			{
				RegisterHeal(-damage, isCritical);
				return;
			}
			_damageData.Add(new Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>(damage, isCritical, compatibility, color));
		}

		/// <summary>回復を送る</summary>
		public void RegisterHeal(int heal, bool isCritical)
		{
			// Negative heal becomes NORMAL common damage of the opposite sign.
			if (heal < 0)
			{
				RegisterDamage(-heal, isCritical, GameEnum.Compatibility.NORMAL, DalnomexLabelColor.ColorType.DAMAGE_COMMON);
				return;
			}
			_healData.Add(new Tuple<int, bool, GameEnum.Compatibility, DalnomexLabelColor.ColorType>(heal, isCritical, GameEnum.Compatibility.NORMAL, DalnomexLabelColor.ColorType.DAMAGE_HEAL));
		}

		/// <summary>状態異常のを送る</summary>
		public void RegisterAttachResult(AttachEffect.AttachEffectType type, int value, int rank = 0)
		{
			_attachResultData.Add(new Tuple<AttachEffect.AttachEffectType, int, int>(type, value, rank));
		}

		/// <summary>送った情報を全て破棄する</summary>
		public void	UnregisterAll()
		{
			_damageData.Clear();
			_healData.Clear();
			_attachResultData.Clear();

			HasMiss = false;
			HasResist = false;
			HasDamageCut = false;
			HasImmunityBuff = HasImmunityDebuff = false;
		}

		/// <summary>再利用可能なインスタンスを取得する。
		/// 使い終わったら<see cref="_CollectDamageInstance"/>にて回収して再利用が可能になる。
		/// </summary>
		private BattleUIDamage	_ReusableInstance(float offset)
		{
			if (_damagePrefab == null)
			{
				return null;
			}

			// アクティブなインスタンスがないので、あらたに準備する
			if (_damageCaching.Count == 0)
			{
				// An empty pool grows by one instance.
				Prepare(1);
			}

			var	instance = _damageCaching.Dequeue();
			// Destroyed pooled entries are dropped and the next one is tried.
			if (instance == null)
			{
				return _ReusableInstance(offset);
			}

			_playingDamage.Add(instance);

			// Popups rise from y = -110 by their offset, e.g. -70 above a popup 40 high.
			instance.localPosition = new Vector3(0f, -110f + offset, 0f);	// 下の方から

			return instance;
		}

		/// <summary>表示しているのが終了したら呼ばれる</summary>
		private void _CollectDamageInstance(BattleUIDamage damageInstance)
		{
			if (damageInstance != null)
			{
				_playingDamage.Remove(damageInstance);
				_damageCaching.Enqueue(damageInstance);
				// The container hides only after its last instance returns.
				if (_playingDamage.Count == 0)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}

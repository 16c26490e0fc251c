/*
 * Keeps the instances of one effect in three collections: a pool of idle ones, a list of playing
 * ones, and a list of retained ones that have stopped but must not be reused yet. Play takes an
 * instance from the pool after topping the pool up to at least one. UpdateWorkingList, called by
 * the owner's refresh each frame, returns finished effects to the pool or the retained list and
 * frees retained ones once they are released. HasWorkingEntity tells the owner whether anything is
 * still playing or retained, and Dispose clears Prefab so the owner drops the holder.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// ある種の1エフェクトの再生状況を保持し操作するクラス
/// </summary>
public class CachingEffectHolder : IDisposable
{
	private const float _SETUP_TIMEOUT = 0.1f;

	readonly List<CachingEffect> _playingList = new List<CachingEffect>();
	readonly Queue<CachingEffect> _cachingPool = new Queue<CachingEffect>();
	readonly List<CachingEffect> _retainedList = new List<CachingEffect>();

	public CachingEffectHolder(CachingEffector effector, string effectID, GameObject prefab)
	{
		Effector = effector;
		EffectID = effectID;
		Prefab = prefab;

		PlayingEffects = _playingList.AsReadOnly();
	}

	/// <summary>
	/// エフェクトを管理しているEffector本体
	/// </summary>
	public CachingEffector Effector { get; private set; }

	/// <summary>
	/// 所有するエフェクトのID
	/// </summary>
	public string EffectID { get; private set; }

	/// <summary>
	/// 再生している（できる）エフェクトのプレハブ
	/// </summary>
	public GameObject Prefab { get; private set; }

	/// <summary>
	/// 生きているEffect
	/// </summary>
	public bool HasWorkingEntity { get; private set; }

	/// <summary>
	/// 所有・再生しているエフェクトすべてのキャッシュコスト合計
	/// </summary>
	public int CachingCost
	{
		// Sums the cost of every instance held, whether idle, playing or retained; ForeachIfExists
		// skips null entries.
		get
		{
			int cost = 0;

			CachingEffector.ForeachIfExists(_playingList, effect =>
			{
				cost += effect.CachingCost;
			});
			CachingEffector.ForeachIfExists(_cachingPool, effect =>
			{
				cost += effect.CachingCost;
			});
			CachingEffector.ForeachIfExists(_retainedList, effect =>
			{
				cost += effect.CachingCost;
			});

			return cost;
		}
	}

	/// <summary>
	/// 現在再生中の CachingEffect リストの ReadOnly 版
	/// </summary>
	public ReadOnlyCollection<CachingEffect> PlayingEffects { get; private set; }

	/// <summary>
	/// エフェクトが生成された直後に呼ばれる処理
	/// </summary>
	public CachingEffect.PreInitializeArgs EffectPreInitializeArgs { get; set; }
	/// <summary>
	/// エフェクトが初期化された直後に呼ばれる処理
	/// </summary>
	public CachingEffect.PostInitializeArgs EffectPostInitializeArgs { get; set; }

	/// <summary>
	/// このエフェクトホルダーの管理するエフェクトを再生します。
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public CachingEffect Play(CachingEffect.PlayArgs args)
	{
		if (Effector == null || Prefab == null) return null;

		return _Play(args);
	}

	/// <summary>
	/// このエフェクトホルダーの管理するエフェクトをすべて停止します。
	/// </summary>
	public void StopAll()
	{
		for (int i = _playingList.Count - 1; (-1 < i); --i)
		{
			_End(i);
		}
	}

	/// <summary>
	/// 指定数のエフェクトを前もってキャッシュ(生成)します。
	/// </summary>
	/// <param name="count">生成数</param>
	public void Prepare(int count)
	{
		// Only the shortfall is created: with 2 effects pooled, Prepare(5) starts a coroutine for
		// 3 more, while Prepare(0) or any count at or below the pool size does nothing. Retained
		// effects are not counted.
		int preparingCount = (count - _cachingPool.Count);
		if (preparingCount <= 0) return;

		// Unity runs a coroutine synchronously up to its first yield, so the first new effect has
		// already been collected when this returns; _Play depends on that.
		Effector.StartCoroutine(_PrepareCoroutine(preparingCount));
	}

	private IEnumerator _PrepareCoroutine(int count)
	{
		if (Prefab == null) yield break;

		Queue<CachingEffect> preparingQueue = new Queue<CachingEffect>(count);

		for (int i = 0; (i < count); ++i)
		{
			// Each created effect is collected at once without being deactivated, and the
			// coroutine then waits a frame before creating the next, which spreads the creation
			// cost over frames.
			var effect = CachingEffect.Create(Prefab, EffectPreInitializeArgs, EffectPostInitializeArgs);
			if (effect != null)
			{
				_CollectEffect(effect, false);

				preparingQueue.Enqueue(effect);

				yield return 0;
			}
		}

		// Once all are created, it waits on each in creation order until it reports IsInitialized,
		// or until it becomes null, so a destroyed effect does not stall the coroutine.
		while (preparingQueue.Count > 0)
		{
			var preparing = preparingQueue.Dequeue();

			yield return new WaitUntil(() =>
			{
				const bool KEEP_WAIT = true;

				if (preparing == null) return true;

				return (preparing.IsInitialized == KEEP_WAIT);
			});
		}
	}

	/// <summary>
	/// 動作中のエントリーリストを更新します。
	/// </summary>
	public void UpdateWorkingList()
	{
		// 再生中での調査
		if (0 < _playingList.Count)
		{
			// Indices are pushed in ascending order onto a stack, so popping ends the highest
			// first and RemoveAt never shifts an index that is still waiting. For matches at 1 and
			// 3, index 3 is ended before 1.
			var destroyCandidates = _FindEffectIdsInList(_playingList, (effect) => effect.IsPlaying == false);

			if (destroyCandidates != null)
			{
				while (0 < destroyCandidates.Count)
				{
					_End(destroyCandidates.Pop());
				}

				// Status is recomputed only when something was removed; _End may move an effect
				// into the retained list, which keeps HasWorkingEntity true.
				_UpdateWorkingStatus();
			}
		}

		// 保留中での調査
		if (0 < _retainedList.Count)
		{
			var removeCandidates = _FindEffectIdsInList(_retainedList, (effect) => effect.IsRetained == false);

			if (removeCandidates != null)
			{
				while (0 < removeCandidates.Count)
				{
					_Unretain(removeCandidates.Pop());
				}

				_UpdateWorkingStatus();
			}
		}
	}

	private void _UpdateWorkingStatus()
	{
		HasWorkingEntity = ((_playingList.Count + _retainedList.Count) > 0);
	}

	/// <summary>
	/// 指定した条件でリストから抽出したIDリストを返します。
	/// </summary>
	/// <param name="fromList"></param>
	/// <param name="isMatched"></param>
	/// <returns></returns>
	Stack<int> _FindEffectIdsInList(List<CachingEffect> fromList, Func<CachingEffect, bool> isMatched)
	{
		if ((fromList == null) || (isMatched == null)) return null;

		// Created lazily, so a null result means nothing matched and the caller skips both the
		// removal and the status update.
		Stack<int> machedList = null;

		// ForIfExists passes each element's real list index while skipping nulls, so the pushed
		// indices stay valid for RemoveAt.
		CachingEffector.ForIfExists(fromList, (index, effect) =>
		{
			if (isMatched(effect) == false) return;

			if (machedList == null)
			{
				machedList = new Stack<int>(fromList.Count);
			}

			machedList.Push(index);
		});

		return machedList;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public void Dispose()
	{
		// Clearing Prefab first makes Play refuse and makes the owner's lookup treat this holder
		// as disposed.
		Prefab = null;

		CachingEffector.ForeachIfExists(_playingList, _DestroyEffect);
		CachingEffector.ForeachIfExists(_cachingPool, _DestroyEffect);
		CachingEffector.ForeachIfExists(_retainedList, _DestroyEffect);

		_playingList.Clear();
		_cachingPool.Clear();
		_retainedList.Clear();
	}

	private void _DestroyEffect(CachingEffect effect)
	{
		if (effect != null)
		{
			effect.RequestDestroy();
		}
	}

	private CachingEffect _Play(CachingEffect.PlayArgs args)
	{
		// This guarantees a pooled instance when the pool is empty. A null dequeue therefore means
		// Create failed, the prefab is gone, or the new instance went to the retained list
		// instead.
		this.Prepare(1);

		CachingEffect effect = (_cachingPool.Count > 0) ? _cachingPool.Dequeue() : null;
		if (effect == null)
		{
			Debug.LogError("destroyed");
			return null;
		}

		effect.Play(args);

		_playingList.Add(effect);

		_UpdateWorkingStatus();

		return effect;
	}

	void _End(int indexOfPlayingList)
	{
		if ((indexOfPlayingList < 0) || (_playingList.Count <= indexOfPlayingList))
		{
			Debug.LogError("invalid index indexOfPlayingList:" + indexOfPlayingList);
			return;
		}

		var effect = _playingList[indexOfPlayingList];
		_playingList.RemoveAt(indexOfPlayingList);

		// A null slot is simply dropped from the list.
		if (effect == null) return;

		// The effect is stopped and then collected with deactivation; one still marked retained
		// goes to the retained list and stays counted as working instead of returning to the pool.
		effect.Stop(true);
		_CollectEffect(effect, true);
	}
	void _Unretain(int indexOfRetainedList)
	{
		if ((indexOfRetainedList < 0) || (_retainedList.Count <= indexOfRetainedList))
		{
			Debug.LogError("invalid index indexOfRetainedList");
			return;
		}

		var effect = _retainedList[indexOfRetainedList];
		_retainedList.RemoveAt(indexOfRetainedList);

		if (effect == null) return;

		effect.Stop(true);
		// IsRetained is cleared before collecting; otherwise _CollectEffect would put the effect
		// straight back into the retained list and it would never be reused.
		effect.IsRetained = false;
		_CollectEffect(effect, true);
	}

	void _CollectEffect(CachingEffect effect, bool setDisable)
	{
		if (effect == null) return;

		// Prepared effects arrive with setDisable false and stay active, while effects coming back
		// from playback are deactivated.
		if (setDisable == true)
		{
			effect.gameObject.SetActive(false);
		}

		// Retained effects go to the retained list without being reparented. All others are
		// reparented under the owner's CachingPoolContainer, whose getter creates it when missing,
		// and are queued for reuse.
		if (effect.IsRetained == true)
		{
			// 保留しているのはキャッシング・プールでなく保留リストへ
			_retainedList.Add(effect);
		}
		else
		{
			// プールに再登録
			effect.transform.SetParent(Effector.CachingPoolContainer);
			_cachingPool.Enqueue(effect);
		}
	}
}

/*
 * A singleton component that owns one CachingEffectHolder per effect ID, kept in _holdersMap, and
 * plays, stops and releases effects through those holders. Prepare creates or replaces the holder
 * for a prefab and pre-creates instances; Play looks up the holder, plays from its pool and adds
 * it to _workingHolderList. Every LateUpdate, RefreshPlayingList lets each working holder reclaim
 * finished effects and drops holders with nothing left playing or retained. Lookups discard
 * holders whose Prefab has been cleared, so a released or disposed holder is never returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

public class CachingEffector : MonoBehaviourExtendSingleton<CachingEffector>
{

	/// <summary>
	/// キャッシュコストの上限値(目安値:これ以上の値を使うとアプリが落ちる可能性が発生する)
	/// </summary>
	public const int CACHING_COST_MAX = 128;
	/// <summary>
	/// キャッシュコストが目安値を超えた場合のクリーンアップ値(クリーン値になるように不要なキャッシュを破棄する)
	/// </summary>
	public const int CACHING_COST_CLEAN = 36;

	private Transform _cachingPoolContaner;
	/// <summary>
	/// The getter creates the container when it is missing, so callers get one as long as this
	/// component is alive.
	/// </summary>
	public Transform CachingPoolContainer
	{
		get { _SetupCachingPool(); return _cachingPoolContaner; }
	}

	private readonly Dictionary<string, CachingEffectHolder> _holdersMap = new Dictionary<string, CachingEffectHolder>();
	/// <summary>
	/// 現在のエフェクトホルダID一覧
	/// </summary>
	public HashSet<string> EffectIds { get { return new HashSet<string>(_holdersMap.Keys); } }

	/// <summary>
	/// Holds the holders that have had an effect played and may still have playing or retained
	/// effects; RefreshPlayingList prunes it.
	/// </summary>
	private readonly List<CachingEffectHolder> _workingHolderList = new List<CachingEffectHolder>();

	/// <summary>
	/// 現在再生中のエフェクトリストを取得
	/// </summary>
	/// <returns></returns>
	public List<CachingEffect> FindPlayingEffects()
	{
		// Refreshing first drops effects that have stopped, so the result holds only effects that
		// are still playing.
		RefreshPlayingList();

		var result = new List<CachingEffect>();

		for (int i = 0; (i < _workingHolderList.Count); ++i)
		{
			result.AddRange(_workingHolderList[i].PlayingEffects);
		}

		return result;
	}

	/// <summary>
	/// エフェクトを再生します。
	/// </summary>
	/// <param name="effectID">再生したいエフェクトのエフェクトID</param>
	/// <returns>再生したエフェクトのIF</returns>
	public CachingEffect Play(string effectID)
	{
		// UnityEngine.Object overloads ==, so this is true once the component has been destroyed,
		// and calls through a stale reference then return null.
		if (this == null)
		{
			return null;
		}

		return Play(effectID, null);
	}

	/// <summary>
	/// 指定のプレハブからエフェクトを再生します。
	/// </summary>
	/// <param name="prefab">再生したいエフェクトのプレハブ</param>
	/// <param name="args">再生のためのパラメータ</param>
	/// <returns>再生したエフェクトのIF</returns>
	public CachingEffect Play(GameObject prefab, CachingEffect.PlayArgs args)
	{
		if (prefab == null) return null;
		// A prepare count of 0 only registers or reuses a holder keyed by the prefab's name, and
		// replaces one registered under that name with a different prefab. No instance is created
		// here; the holder's Play creates one if its pool is empty.
		if (Prepare(prefab, 0, null, null) == false) return null;

		return Play(prefab.name, args);
	}

	/// <summary>
	/// エフェクトを再生します。
	/// </summary>
	/// <param name="effectId">再生したいエフェクトのエフェクトID</param>
	/// <param name="args">再生のためのパラメータ</param>
	/// <returns>再生したエフェクトのIF</returns>
	public CachingEffect Play(string effectId, CachingEffect.PlayArgs args)
	{
		if (this == null)
		{
			return null;
		}

		var holder = _GetEffectHolder(effectId);
		if (holder == null) return null;

		var result = holder.Play(args);

		// The holder is marked working even when its Play returned null, and the Contains check
		// keeps it from being listed twice.
		if (_workingHolderList.Contains(holder) == false)
		{
			_workingHolderList.Add(holder);
		}

		return result;
	}

	/// <summary>
	/// エフェクトを停止します。
	/// </summary>
	/// <param name="effectId">停止したいエフェクトのエフェクトID</param>
	public void Stop(string effectId)
	{
		var holder = _GetEffectHolder(effectId);
		if (holder == null) return;

		holder.StopAll();
		// The holder is removed at once instead of waiting for the next refresh.
		_workingHolderList.Remove(holder);
	}

	public void StopAll()
	{
		for (int i = 0; i < _workingHolderList.Count; i--, ++i)
		{
			var holder = _workingHolderList[i];
			holder.StopAll();
			_workingHolderList.Remove(holder);
		}
	}

	/// <summary>
	/// エフェクト準備用
	/// </summary>
	/// <param name="effectPrefab">再生するエフェクトのプレハブ</param>
	/// <param name="prepareCount">再生時に生成されるCachingEffectクラスの数</param>
	/// <param name="preInitialize">エフェクトの初期化時呼ばれる(エフェクトのパラメータの上書きなど)</param>
	/// <param name="postInitialize">エフェクトの初期化直後呼ばれる(エフェクトのパラメータの上書きなど)</param>
	public bool Prepare(GameObject effectPrefab, int prepareCount, CachingEffect.PreInitializeArgs preInitialize, CachingEffect.PostInitializeArgs postInitialize)
	{
		if (effectPrefab == null) return false;

		return Prepare(effectPrefab.name, effectPrefab, prepareCount, preInitialize, postInitialize);
	}

	public bool Prepare(string effectId, GameObject effectPrefab, int prepareCount)
	{
		// The callbacks are read from any existing holder before Prepare runs, so they carry over
		// even when a different prefab causes that holder to be replaced.
		return Prepare(effectId, effectPrefab, prepareCount, GetPreInitializeArgs(effectId), GetPostInitializeArgs(effectId));
	}

	/// <summary>
	/// エフェクト準備用
	/// </summary>
	/// <param name="effectId">再生するエフェクトのエフェクトID</param>
	/// <param name="effectPrefab">再生するエフェクトのプレハブ</param>
	/// <param name="prepareCount">再生時に生成されるCachingEffectクラスの数</param>
	/// <param name="preInitialize">エフェクトの初期化時呼ばれる(エフェクトのパラメータの上書きなど)</param>
	/// <param name="postInitialize">エフェクトの初期化直後呼ばれる(エフェクトのパラメータの上書きなど)</param>
	public bool Prepare(string effectId, GameObject effectPrefab, int prepareCount, CachingEffect.PreInitializeArgs preInitialize, CachingEffect.PostInitializeArgs postInitialize)
	{
		if (effectPrefab == null) return false;

		// This is null both when no holder exists and when the existing one used another prefab
		// and was just disposed; in either case a fresh holder is registered.
		var holder = _GetEffectHolder(effectId, effectPrefab);
		if (holder == null)
		{
			holder = new CachingEffectHolder(this, effectId, effectPrefab);
			_holdersMap[effectId] = holder;
		}

		// Null callbacks leave the ones already set on the holder in place.
		if (preInitialize != null)
		{
			holder.EffectPreInitializeArgs = preInitialize;
		}

		if (postInitialize != null)
		{
			holder.EffectPostInitializeArgs = postInitialize;
		}

		holder.Prepare(prepareCount);

		return true;
	}

	public CachingEffect.PreInitializeArgs GetPreInitializeArgs(string effectId)
	{
		var holder = _GetEffectHolder(effectId);
		return holder == null ? null : holder.EffectPreInitializeArgs;
	}

	public CachingEffect.PostInitializeArgs GetPostInitializeArgs(string effectId)
	{
		var holder = _GetEffectHolder(effectId);
		return holder == null ? null : holder.EffectPostInitializeArgs;
	}

	/// <summary>
	/// 指定したプレハブのエフェクトを破棄します。
	/// 直ちに停止するわけではなく、可能であれば エフェクトの管理は続きます。
	/// </summary>
	/// <param name="prefab"></param>
	public void Release(GameObject prefab)
	{
		if (prefab == null) return;

		Release(prefab.name);
	}

	/// <summary>
	/// 指定エフェクトIDのエフェクトを破棄します。
	/// 直ちに停止するわけではなく、可能であれば エフェクトの管理は続きます。
	/// </summary>
	/// <param name="effectId"></param>
	public void Release(string effectId)
	{
		if (effectId == null) return;

		var holder = _GetEffectHolder(effectId);
		if (holder == null) return;

		// The holder is removed from both collections before disposal, so nothing here refers to
		// it once its effects are asked to be destroyed.
		_workingHolderList.Remove(holder);

		_holdersMap.Remove(effectId);
		holder.Dispose();
	}

	/// <summary>
	/// すべて破棄します。
	/// </summary>
	public void ReleaseAll()
	{
		// Every holder is disposed first, and both collections are cleared only after the loop,
		// because changing a dictionary while enumerating it throws.
		foreach (var elm in _holdersMap)
		{
			if (elm.Value != null)
			{
				elm.Value.Dispose();
			}
		}

		_holdersMap.Clear();
		_workingHolderList.Clear();
	}

	/// <summary>
	/// 指定IDのホルダーを取得
	/// </summary>
	/// <param name="effectId"></param>
	/// <returns></returns>
	CachingEffectHolder _GetEffectHolder(string effectId)
	{
		CachingEffectHolder holder = null;

		// TryGetValue throws for a null key, so callers must pass a non-null ID.
		if (_holdersMap.TryGetValue(effectId, out holder) == false)
		{
			return null;
		}

		// 破棄されちゃった?
		if (holder == null)
		{
			_holdersMap.Remove(effectId);
			return null;
		}

		// プレハブが破棄されちゃった?
		if (holder.Prefab == null)
		{
			_holdersMap.Remove(effectId);
			holder.Dispose();
			return null;
		}

		return holder;
	}

	/// <summary>
	/// 指定IDのホルダーを取得（存在しない場合はnull、引数のと異なるプレハブの場合は警告して_holdersMapより削除してnullを返す）
	/// </summary>
	/// <param name="effectId"></param>
	/// <returns></returns>
	CachingEffectHolder _GetEffectHolder(string effectId, GameObject prefab)
	{
		CachingEffectHolder holder = _GetEffectHolder(effectId);
		if (holder == null)
		{
			return null;
		}

		// プレハブが違う?
		if (holder.Prefab != prefab)
		{
			_holdersMap.Remove(effectId);
			Debug.LogWarning("_holders.TryGetValue (effectId, out oldHolder) :" + holder.EffectID, this);
			holder.Dispose();
			return null;
		}

		return holder;
	}

	#region 初期化・解放処理

	protected override void OnAwake()
	{
		base.OnAwake();

		MonoBehaviourExtend.WeakAddComponent<BishamonCreationQueue>(this);

		_SetupCachingPool();

		if (EffectSwingGroupId.HasInstance == false)
		{
			MonoBehaviourExtend.WeakAddComponent<EffectSwingGroupId>(this);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (_holdersMap != null)
		{
			ForeachIfExists(_holdersMap.Values, (elm) => { elm.Dispose(); });
			_holdersMap.Clear();
		}

		if (_workingHolderList != null)
		{
			_workingHolderList.Clear();
		}
	}

	private void LateUpdate()
	{
		// LateUpdate runs after every Update of the frame, so effects that finished during that
		// frame are reclaimed before the next frame.
		RefreshPlayingList();
	}

	// 内部でエフェクト再生Updateが呼ばれてしまうのを避ける必要があるかもしれないので
	// 外からも呼べるようにしている
	public void RefreshPlayingList()
	{
		// The loop walks backwards so RemoveAt does not skip the next holder. A holder whose last
		// playing and retained effects were just collected leaves the list.
		for (int i = _workingHolderList.Count - 1; -1 < i; --i)
		{
			_workingHolderList[i].UpdateWorkingList();

			if (_workingHolderList[i].HasWorkingEntity == false)
			{
				_workingHolderList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// キャッシングするエフェクトの親コンテナを生成
	/// </summary>
	private void _SetupCachingPool()
	{
		if (this == null) return;

		if (_cachingPoolContaner == null)
		{
			// Pooled effects hang under this child, placed 2000 units along local X with zero
			// scale. Prepared effects are pooled while still active, and the zero scale collapses
			// anything parented here.
			_cachingPoolContaner = new GameObject("CachingPool").transform;
			_cachingPoolContaner.SetParent(transform);
			_cachingPoolContaner.localRotation = Quaternion.identity;
			_cachingPoolContaner.localPosition = Vector3.right * 2000;
			_cachingPoolContaner.localScale = Vector3.zero;
		}
	}

	#endregion

	#region 汎用処理

	/// <summary>
	/// コレクションの値がnull値でないのを確認してから処理を呼び出します。
	/// </summary>
	public static void ForeachIfExists<T>(IEnumerable<T> list, Action<T> action)
	{
		// A null collection or action makes this a no-op, and null elements are skipped.
		if (list == null || action == null) return;

		foreach (var elm in list)
		{
			if (elm == null) continue;

			action(elm);
		}
	}

	/// <summary>
	/// コレクションの値がnull値でないのを確認してから処理を呼び出します。
	/// </summary>
	public static void ForIfExists<T>(IList<T> list, Action<int, T> action)
	{
		if (list == null || action == null) return;

		// Each element is passed with its own index, so indices match list positions even when
		// some entries are null.
		for (int i=0; (i < list.Count); ++i)
		{
			if (list[i] == null) continue;

			action(i, list[i]);
		}
	}

	#endregion

}

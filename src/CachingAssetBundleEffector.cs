/*
 * Loads effect prefabs or EffectDefine assets out of named asset bundles, registers them with
 * CachingEffector under their id, and plays them. Every Play method first runs the matching
 * Prepare, which answers at once from the _defines/_prefabs cache or goes through _LoadBundle and
 * then an async asset load. _LoadBundle keeps one BundleEntry per bundle, so concurrent requests
 * share one AssetLoader and queue in its waiting list. _idToBundle lets the overloads that take no
 * bundle name, and Unload, find which bundle an id came from. Unload and UnloadAll reverse this:
 * each id is released from the caches and from CachingEffector, then the bundle's loader component
 * is destroyed.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

/// <summary>
/// アセットバンドルからエフェクトを読み込み、CachingEffector に登録して再生する。
/// EffectDefineId はエフェクト定義アセット（EffectDefine）の名前、EffectId はエフェクトのプレハブの名前。
/// どちらも CachingEffector へはその名前で登録する。
/// </summary>
public class CachingAssetBundleEffector : MonoBehaviourExtendSingleton<CachingAssetBundleEffector>
{
	/// <summary>
	/// 1バンドル分の読み込み状況
	/// </summary>
	private class BundleEntry
	{
		public AssetLoader loader;
		public bool isLoading;
		public bool isSuccess;
		/// <summary>
		/// Callbacks waiting on a load in progress. The load callback copies and clears this list
		/// before invoking it, so the loop never enumerates a list that a callback could change.
		/// </summary>
		public readonly List<Action<bool>> waiting = new List<Action<bool>>();
		/// <summary>
		/// Ids prepared through this bundle. Unload by id destroys the bundle only when this set
		/// becomes empty.
		/// </summary>
		public readonly HashSet<string> ids = new HashSet<string>();
	}

	private readonly Dictionary<string, BundleEntry> _bundles = new Dictionary<string, BundleEntry>();
	private readonly Dictionary<string, EffectDefine> _defines = new Dictionary<string, EffectDefine>();
	private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Written by _LoadBundle before the load even finishes, so a failed load still leaves the
	/// mapping until Unload.
	/// </summary>
	private readonly Dictionary<string, string> _idToBundle = new Dictionary<string, string>();

	#region 準備

	public void PrepareByEffectDefineId(string assetBundleName, string effectDefineId, Action<bool> onComplete)
	{
		EffectDefine loaded;
		// Cached hit: the define is registered again with CachingEffector and onComplete runs
		// synchronously, before this method returns.
		if (_defines.TryGetValue(effectDefineId, out loaded) && loaded != null) {
			_RegisterDefine(effectDefineId, loaded);
			if (onComplete != null) onComplete(true);
			return;
		}

		_LoadBundle(assetBundleName, effectDefineId, isSuccess => {
			if (!isSuccess) {
				if (onComplete != null) onComplete(false);
				return;
			}
			// Runs only after a successful load, by which point _LoadBundle has created the entry
			// for this bundle name.
			_bundles[assetBundleName].loader.LoadASyncFromAssetBundle<EffectDefine>(effectDefineId, (isLoaded, define) => {
				// A define without a prefab counts as a failure, because _RegisterDefine needs
				// define.prefab.
				if (!isLoaded || define == null || define.prefab == null) {
					Debug.LogWarning("EffectDefine not found: " + effectDefineId);
					if (onComplete != null) onComplete(false);
					return;
				}
				_defines[effectDefineId] = define;
				_RegisterDefine(effectDefineId, define);
				if (onComplete != null) onComplete(true);
			});
		});
	}

	public void PrepareByEffectId(string effectId, Action<bool> onComplete)
	{
		// Assumes the bundle is named the same as the effect.
		PrepareByEffectId(effectId, effectId, onComplete);
	}

	public void PrepareByEffectId(string assetBundleName, string effectId, Action<bool> onComplete = null)
	{
		GameObject loaded;
		if (_prefabs.TryGetValue(effectId, out loaded) && loaded != null) {
			CachingEffector.Instance.Prepare(effectId, loaded, 1);
			if (onComplete != null) onComplete(true);
			return;
		}

		_LoadBundle(assetBundleName, effectId, isSuccess => {
			if (!isSuccess) {
				if (onComplete != null) onComplete(false);
				return;
			}
			_bundles[assetBundleName].loader.LoadASyncFromAssetBundle<GameObject>(effectId, (isLoaded, prefab) => {
				if (!isLoaded || prefab == null) {
					Debug.LogWarning("Effect not found: " + effectId);
					if (onComplete != null) onComplete(false);
					return;
				}
				_prefabs[effectId] = prefab;
				CachingEffector.Instance.Prepare(effectId, prefab, 1);
				if (onComplete != null) onComplete(true);
			});
		});
	}

	/// <summary>
	/// 読み込み済みのエフェクト定義。未読み込みなら null。
	/// </summary>
	public EffectDefine GetLoadedDefine(string effectDefineId)
	{
		EffectDefine define;
		if (effectDefineId != null && _defines.TryGetValue(effectDefineId, out define)) {
			return define;
		}
		return null;
	}

	#endregion

	#region 再生

	public void PlayEffectByEffectDefineId(string assetBundleName, string effectDefineId, CachingEffect.PlayArgs args, Action<CachingEffect> onPlay = null)
	{
		PrepareByEffectDefineId(assetBundleName, effectDefineId, isSuccess => {
			// On failure onPlay still runs, but it receives null.
			CachingEffect effect = isSuccess ? CachingEffector.Instance.Play(effectDefineId, args) : null;
			if (onPlay != null) onPlay(effect);
		});
	}

	public void PlayEffectByEffectDefineId(string assetBundleName, string effectDefineId, Transform parent, Action<CachingEffect> onPlay = null)
	{
		PrepareByEffectDefineId(assetBundleName, effectDefineId, isSuccess => {
			CachingEffect effect = null;
			if (isSuccess) {
				// The play args take the define's position, rotation, scale and scale mode,
				// attached to parent.
				effect = CachingEffector.Instance.Play(effectDefineId, CachingEffectorHelper.CreatePlayArgsFrom(GetLoadedDefine(effectDefineId), parent));
			}
			if (onPlay != null) onPlay(effect);
		});
	}

	/// <summary>
	/// 準備済みのエフェクト定義を再生する（バンドル名は準備した時のもの）
	/// </summary>
	public void PlayEffectByEffectDefineId(string effectDefineId, CachingEffect.PlayArgs args, Action<CachingEffect> onPlay = null)
	{
		// If the id was never prepared, _GetBundleName returns the id itself, so an unknown "fx"
		// is looked for in a bundle named "fx".
		PlayEffectByEffectDefineId(_GetBundleName(effectDefineId), effectDefineId, args, onPlay);
	}

	public void PlayEffectByEffectId(string effectId, Transform parent, Action<CachingEffect> onPlay)
	{
		PlayEffectByEffectId(_GetBundleName(effectId), effectId, parent, onPlay);
	}

	public void PlayEffectByEffectId(string assetBundleName, string effectId, Transform parent, Action<CachingEffect> onPlay = null)
	{
		PrepareByEffectId(assetBundleName, effectId, isSuccess => {
			CachingEffect effect = null;
			if (isSuccess) {
				var args = new CachingEffect.PlayArgs();
				args.targetBoneTransform = parent;
				effect = CachingEffector.Instance.Play(effectId, args);
			}
			if (onPlay != null) onPlay(effect);
		});
	}

	#endregion

	#region 解放

	/// <summary>
	/// エフェクト（ID）またはバンドル（名前）を解放する
	/// </summary>
	public void Unload(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return;
		}

		BundleEntry entry;
		if (_bundles.TryGetValue(name, out entry)) {
			// Iterates over a copy because _ReleaseId removes each id from entry.ids.
			foreach (string id in new List<string>(entry.ids)) {
				_ReleaseId(id);
			}
			_ReleaseBundle(name, entry);
			return;
		}

		string bundleName;
		// The name is not a bundle, so it is treated as an id. For bundle "b" with ids {x, y},
		// Unload("x") keeps b, and a later Unload("y") empties the set and destroys b's loader.
		if (_idToBundle.TryGetValue(name, out bundleName)) {
			_ReleaseId(name);
			if (_bundles.TryGetValue(bundleName, out entry) && entry.ids.Count == 0) {
				_ReleaseBundle(bundleName, entry);
			}
		}
	}

	public void UnloadAll()
	{
		// Ids are released first, while their bundle entries still exist, and then every remaining
		// bundle is destroyed.
		foreach (string id in new List<string>(_idToBundle.Keys)) {
			_ReleaseId(id);
		}
		foreach (var pair in new List<KeyValuePair<string, BundleEntry>>(_bundles)) {
			_ReleaseBundle(pair.Key, pair.Value);
		}
	}

	protected override void OnDestroy()
	{
		UnloadAll();
		base.OnDestroy();
	}

	#endregion

	private void _RegisterDefine(string effectDefineId, EffectDefine define)
	{
		// Registers the define's prefab with the colour hook and the naming hook built from the
		// same define.
		CachingEffector.Instance.Prepare(effectDefineId, define.prefab, 1,
			CachingEffectorHelper.CreateEffectPreInitializeArgsFrom(define),
			CachingEffectorHelper.CreateEffectPostInitializeArgsFrom(define));
	}

	private string _GetBundleName(string id)
	{
		string bundleName;
		return _idToBundle.TryGetValue(id, out bundleName) ? bundleName : id;
	}

	/// <summary>
	/// バンドルを読み込む（読み込み中・読み込み済みなら待つだけ）
	/// </summary>
	private void _LoadBundle(string assetBundleName, string id, Action<bool> onLoaded)
	{
		// An empty name fails synchronously and creates no entry.
		if (string.IsNullOrEmpty(assetBundleName)) {
			onLoaded(false);
			return;
		}

		BundleEntry entry;
		if (!_bundles.TryGetValue(assetBundleName, out entry)) {
			entry = new BundleEntry();
			// Each bundle gets its own AssetLoader component on this GameObject, which
			// _ReleaseBundle destroys.
			entry.loader = gameObject.AddComponent<AssetLoader>();
			entry.isLoading = true;
			_bundles.Add(assetBundleName, entry);
			entry.waiting.Add(onLoaded);
			entry.ids.Add(id);
			_idToBundle[id] = assetBundleName;
			entry.loader.Load(assetBundleName, isSuccess => {
				// A failed result stays in the entry: later requests for this bundle get false
				// immediately, with no retry, until Unload removes the entry.
				entry.isLoading = false;
				entry.isSuccess = isSuccess;
				var waiting = new List<Action<bool>>(entry.waiting);
				entry.waiting.Clear();
				foreach (var each in waiting) {
					each(isSuccess);
				}
			});
			return;
		}

		entry.ids.Add(id);
		_idToBundle[id] = assetBundleName;
		if (entry.isLoading) {
			entry.waiting.Add(onLoaded);
		}
		else {
			// Already loaded: the callback runs synchronously with the stored result.
			onLoaded(entry.isSuccess);
		}
	}

	private void _ReleaseId(string id)
	{
		string bundleName;
		if (_idToBundle.TryGetValue(id, out bundleName)) {
			BundleEntry entry;
			if (_bundles.TryGetValue(bundleName, out entry)) {
				entry.ids.Remove(id);
			}
			_idToBundle.Remove(id);
		}
		// The caches are cleared even when the id had no bundle mapping.
		_defines.Remove(id);
		_prefabs.Remove(id);
		// The release is skipped when no CachingEffector instance exists.
		if (CachingEffector.HasInstance) {
			CachingEffector.Instance.Release(id);
		}
	}

	private void _ReleaseBundle(string bundleName, BundleEntry entry)
	{
		_bundles.Remove(bundleName);
		if (entry.loader != null) {
			Destroy(entry.loader);
		}
	}
}

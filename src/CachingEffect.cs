/*
 * Wraps one instantiated effect and the BishamonEffect components under it, so the same object can
 * be played, stopped and played again. Create instantiates the prefab inactive, runs the
 * pre-initialize hook on the raw object, makes sure a CachingEffect is attached, and then
 * _Initialize collects the Bishamon children and runs the post-initialize hook. Play places the
 * object with PlayArgs, activates it and starts every Bishamon. Stop reverses this and counts each
 * stop of a playing effect in StopCount. The args from the last Play are kept so that Replay can
 * reuse them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalsaRa;
using UnityEngine;

/// <summary>
/// CachingEffector が使い回すエフェクト1個分の実体。
/// プレハブから生成され、再生 → 停止 → プールへ戻る、を繰り返す。
/// </summary>
public class CachingEffect : MonoBehaviourExtend
{
	/// <summary>
	/// エフェクトの生成直後（初期化前）に呼ばれる
	/// </summary>
	public delegate void PreInitializeArgs(GameObject effectObject);

	/// <summary>
	/// エフェクトの初期化直後に呼ばれる
	/// </summary>
	public delegate void PostInitializeArgs(CachingEffect effect);

	/// <summary>
	/// 再生時の配置
	/// </summary>
	public class PlayArgs
	{
		/// <summary>
		/// 追従するオブジェクト。null ならルートに置く。
		/// </summary>
		public GameObject targetBone;

		/// <summary>
		/// localPosition is ignored when the world-position constructor was used.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localRotation = Vector3.zero;
		public Vector3 scale = Vector3.one;
		public EffectDefine.ScaleMode scaleMode = EffectDefine.ScaleMode.CASCADE;

		/// <summary>
		/// Set only by the parameterised constructor, which makes Apply use the world position
		/// instead of localPosition.
		/// </summary>
		private bool _hasWorldPosition;
		private Vector3 _worldPosition;

		public PlayArgs()
		{
		}

		/// <summary>
		/// parent の下の、ワールド座標 position に置く
		/// </summary>
		public PlayArgs(Transform parent, Vector3 position, Vector3 rotation, Vector3 scale, EffectDefine.ScaleMode scaleMode)
		{
			this.targetBone = parent != null ? parent.gameObject : null;
			this._hasWorldPosition = true;
			this._worldPosition = position;
			this.localRotation = rotation;
			this.scale = scale;
			this.scaleMode = scaleMode;
		}

		public Transform targetBoneTransform
		{
			get { return targetBone != null ? targetBone.transform : null; }
			set { targetBone = value != null ? value.gameObject : null; }
		}

		/// <summary>
		/// effect を引数どおりに配置する
		/// </summary>
		public void Apply(Transform effect)
		{
			Transform parent = targetBoneTransform;
			// worldPositionStays false keeps the local values. A null parent moves the effect to
			// the scene root.
			effect.SetParent(parent, false);
			effect.localRotation = Quaternion.Euler(localRotation);
			if (_hasWorldPosition) {
				// Set after parenting, so the effect lands on this world point whatever the
				// parent's transform is.
				effect.position = _worldPosition;
			}
			else {
				effect.localPosition = localPosition;
			}

			// Without a parent, the scale works as if the parent's scale were one.
			Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
			switch (scaleMode) {
			case EffectDefine.ScaleMode.IGNORE_PARENT_SCALE:
				// Dividing by the parent's scale keeps the world size equal to scale: a parent of
				// (2,2,2) with a scale of (1,1,1) gives a local scale of (0.5,0.5,0.5).
				effect.localScale = new Vector3(_Divide(scale.x, parentScale.x), _Divide(scale.y, parentScale.y), _Divide(scale.z, parentScale.z));
				break;
			case EffectDefine.ScaleMode.FIT_MIN:
				// FIT_MIN sets each world axis to scale times the smallest parent axis. A parent
				// of (2,4,1) gives min 1, so a unit scale becomes (0.5,0.25,1) locally and (1,1,1)
				// in the world.
				float min = Mathf.Min(parentScale.x, Mathf.Min(parentScale.y, parentScale.z));
				effect.localScale = new Vector3(_Divide(scale.x * min, parentScale.x), _Divide(scale.y * min, parentScale.y), _Divide(scale.z * min, parentScale.z));
				break;
			case EffectDefine.ScaleMode.FIT_MAX:
				float max = Mathf.Max(parentScale.x, Mathf.Max(parentScale.y, parentScale.z));
				effect.localScale = new Vector3(_Divide(scale.x * max, parentScale.x), _Divide(scale.y * max, parentScale.y), _Divide(scale.z * max, parentScale.z));
				break;
			default:
				effect.localScale = scale;
				break;
			}
		}

		private static float _Divide(float value, float by)
		{
			// A parent axis of zero leaves the value undivided instead of dividing by zero.
			return Mathf.Approximately(by, 0f) ? value : value / by;
		}
	}

	private readonly List<BishamonEffect> _bishamonEntities = new List<BishamonEffect>();
	private bool _isPlaying;
	private PlayArgs _lastArgs;

	/// <summary>
	/// 次の再生時に一度だけ呼ばれる
	/// </summary>
	public event Action<CachingEffect> onPlayOnce;

	public bool IsInitialized { get; private set; }

	/// <summary>
	/// 停止してもプールへ戻さず保留する
	/// </summary>
	public bool IsRetained { get; set; }

	/// <summary>
	/// 停止された回数（使い回されたかの判定用）
	/// </summary>
	public int StopCount { get; private set; }

	/// <summary>
	/// 再生中か。中身（Bishamon）の無いエフェクトは再生した時点で終わっている。
	/// </summary>
	public bool IsPlaying
	{
		// this != null catches an effect that Unity has destroyed. An effect with no Bishamon is
		// never reported as playing.
		get { return _isPlaying && this != null && gameObject.activeInHierarchy && _bishamonEntities.Count > 0; }
	}

	/// <summary>
	/// キャッシュコスト（保持している Bishamon の数、最低1）
	/// </summary>
	public int CachingCost
	{
		// A minimum of 1, so an effect with no Bishamon still costs something.
		get { return Mathf.Max(_bishamonEntities.Count, 1); }
	}

	public ReadOnlyCollection<BishamonEffect> BishamonEntities
	{
		get { return _bishamonEntities.AsReadOnly(); }
	}

	/// <summary>
	/// プレハブからエフェクトを生成する（非アクティブのまま返す）
	/// </summary>
	public static CachingEffect Create(GameObject prefab, PreInitializeArgs preInitialize, PostInitializeArgs postInitialize)
	{
		if (prefab == null) {
			return null;
		}

		GameObject instance = UnityEngine.Object.Instantiate(prefab);
		// Copying the prefab's name keeps the "(Clone)" suffix off the instance.
		instance.name = prefab.name;
		// The object stays inactive until Play activates it.
		instance.SetActive(false);

		if (preInitialize != null) {
			preInitialize(instance);
		}

		// A CachingEffect already on the prefab is reused; otherwise one is added.
		CachingEffect effect = instance.GetComponent<CachingEffect>();
		if (effect == null) {
			effect = instance.AddComponent<CachingEffect>();
		}
		effect._Initialize(postInitialize);
		return effect;
	}

	private void _Initialize(PostInitializeArgs postInitialize)
	{
		_bishamonEntities.Clear();
		// The true argument includes inactive children, since the whole object is inactive at this
		// point.
		_bishamonEntities.AddRange(GetComponentsInChildren<BishamonEffect>(true));
		foreach (BishamonEffect each in _bishamonEntities) {
			BishamonCreationQueue.Instance.Enqueue(each);
		}

		IsInitialized = true;

		if (postInitialize != null) {
			postInitialize(this);
		}
	}

	public void Play(PlayArgs args)
	{
		// Null args mean the scene root, a zero position and a unit scale. The args are kept for
		// Replay.
		_lastArgs = args ?? new PlayArgs();
		_lastArgs.Apply(transform);

		gameObject.SetActive(true);
		foreach (BishamonEffect each in _bishamonEntities) {
			if (each != null) {
				each.StartEffect();
			}
		}
		_isPlaying = true;

		// The handlers are read and cleared before they are invoked, so a handler that subscribes
		// again fires on the next Play, not this one.
		var once = onPlayOnce;
		onPlayOnce = null;
		if (once != null) {
			once(this);
		}
	}

	/// <summary>
	/// 直前と同じ配置で再生し直す
	/// </summary>
	public void Replay()
	{
		// If the effect was never played, _lastArgs is null and Play falls back to default args.
		Stop(true);
		Play(_lastArgs);
	}

	/// <summary>
	/// 停止する。immediately なら表示も即座に消す。
	/// </summary>
	public void Stop(bool immediately)
	{
		if (this == null) {
			return;
		}
		// Only a playing-to-stopped change counts, so repeated Stop calls add one to StopCount.
		if (_isPlaying) {
			StopCount++;
		}
		_isPlaying = false;
		foreach (BishamonEffect each in _bishamonEntities) {
			if (each != null) {
				each.StopEffect();
			}
		}
		// Without immediately, the object stays active and only StopEffect is requested.
		if (immediately) {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 破棄を依頼する
	/// </summary>
	public void RequestDestroy()
	{
		if (this == null) {
			return;
		}
		// Cleared first so IsPlaying reads false until Unity actually destroys the object.
		_isPlaying = false;
		Destroy(gameObject);
	}
}

/*
 * Receives named motion events for one character and turns them into callbacks, sounds, screen
 * shake and effects. Voice and SE handlers play clips through SoundManager and record the layer
 * each clip plays on, keyed by clip instance ID, so StopAll can later fade only the layers still
 * playing that clip. Effect handlers resolve a parent transform by name, spawn the effect through
 * CachingEffectorHelper and keep a CachingEffectLog for it, either in a list or, for singleton
 * effects, one per layer. Each log remembers the effect's StopCount so later stops leave it alone
 * once that count changes.
 */
using TalsaRa;
using TalsaRa.InvokeExtension;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class FXMotion : MonoBehaviourExtend
{
	public Action onAttack;					// 攻撃イベント
	public Action onMovieCut;				// ムービーカット
	public Action onDamage;					// ダメージイベント
	public Func<AudioClip, bool> onVoice;	// ボイスイベント
	public Action onCheer;					// 歓声を上げるイベント
	public Action<EffectDefine> onPlayEffect;// 汎用的にエフェクトを再生したイベント
	public Action<float> onPlayShake;	// 画面が揺れ始めたイベント
	public Action onStopShake;			// 画面が揺れ終わったイベント

	private readonly List<CachingEffectLog> _cacheList = new List<CachingEffectLog>();
	private readonly Dictionary<int, CachingEffectLog> _singletonsCache = new Dictionary<int, CachingEffectLog>();	// 重複するエフェクトの参照を放棄しないように、一部エフェクトを辞書で管理する
	private readonly Dictionary<int, int> _seLayers = new Dictionary<int, int>();	// <InstanceID, layerNo>
	private readonly Dictionary<int, int> _voiceLayers = new Dictionary<int, int>();// <InstanceID, layerNo>
	private readonly Dictionary<string, Transform> _boneMap = new Dictionary<string, Transform>();

	//他キャラ参照
	public ICollection<FXMotion> Collaborators
	{
		get { return _collaborators; }
		set { _collaborators = value; }
	}
	private ICollection<FXMotion> _collaborators;

	//キャラクターモデルの参照
	private bool _triedFindCharacterModel;
	private CharacterModelController _characterModelCache;

	/// <summary>
	/// Searches the parents only on first access; a null result is cached as well, so a model added
	/// later is never found.
	/// </summary>
	private CharacterModelController _CharacterModel
	{
		get
		{
			if (_triedFindCharacterModel)
				return _characterModelCache;
			_triedFindCharacterModel = true;
			if (_characterModelCache == null)
				_characterModelCache = this.FindInParents<CharacterModelController>();
			return _characterModelCache;
		}
	}
	void Start()
	{
		// Maps every transform under the parent by name, inactive ones included; with duplicate
		// names the one visited last wins. SearchTransform falls back to this map.
		foreach (var tr in transform.parent.GetComponentsInChildren<Transform>(true))
			_boneMap[tr.name] = tr;
	}
	void OnDestroy()
	{
		// Singleton effects keep running here, because StopAll() passes false.
		StopAll();
		_boneMap.Clear();
		onAttack = null;
		onDamage = null;
	}

	/// <summary>
	/// エフェクトプレハブをロード.
	/// </summary>
	/// <returns>エフェクトのゲームオブジェクト</returns>
	/// <param name="fxName">再生するエフェクトの名前</param>
	[Obsolete]
	GameObject GetEffectResource(string fxName)
	{
		var go = Resources.Load<GameObject>("Prefab/" + fxName);
		return go;
	}

	/// <summary>
	/// チェンジモーション時に、再生中のAudioClipの音量を下げる
	/// </summary>
	public void StopAll()
	{
		StopAll(false);
	}

	/// <param name="includeSingletons">シングルトンのエフェクトを終了させるか</param>
	public void StopAll(bool includeSingletons)
	{
		//エフェクト
		for (int i = 0; i < _cacheList.Count; i++)
		{
			// Effects are stopped immediately and the list is emptied; WeakStop leaves alone any
			// log whose effect was destroyed or stopped since it was recorded.
			_cacheList[i].WeakStop(true);
		}
		_cacheList.Clear();

		//ボイス
		FadeOutVoices();

		//SE
		FadeOutSes();

		//画面の揺れ
		StopShake();

		if (includeSingletons)
		{
			foreach (var es in _singletonsCache.Values)
			{
				es.WeakStop(true);
			}
			_singletonsCache.Clear();
		}
	}

	/// <summary>
	/// AudioClipを徐々に消す
	/// </summary>
	void FadeOutVoices()
	{
		FadeOutAudioSource(_voiceLayers, SoundManager.GetVoiceSource);
	}

	/// <summary>
	/// AudioClipを徐々に消す
	/// </summary>
	void FadeOutSes()
	{
		FadeOutAudioSource(_seLayers, SoundManager.GetSESource);
	}

	/// <summary>
	/// Fades each recorded layer to zero volume and skips layers whose source now holds another
	/// clip. The fade lasts the clip length capped at maxDuration: a 5 s clip fades over 2 s, a 0.5
	/// s clip over 0.5 s.
	/// </summary>
	void FadeOutAudioSource(Dictionary<int, int> layers, Func<int, AudioSource> getterFunc, float maxDuration = 2.0f)
	{
		foreach(var log in layers)
		{
			var instanceId = log.Key;
			var audioSouce = getterFunc(log.Value);

			if (audioSouce == null
				|| audioSouce.clip == null
				|| audioSouce.clip.GetInstanceID() != instanceId)
			{
				continue;
			}

			var sec = Mathf.Min((audioSouce.clip.length), maxDuration);
			DOTween.To(() => audioSouce.volume, v =>
			{
				// Rechecked on every tween step because the layer may start another clip mid-fade,
				// and that clip must keep its volume.
				if (audioSouce == null
					|| audioSouce.clip == null
					|| audioSouce.clip.GetInstanceID() != instanceId)
				{
					return;
				}
				audioSouce.volume = v;
			}, 0, sec);
		}

		// All records are dropped, whether faded or skipped, so a second call leaves these layers
		// untouched.
		layers.Clear();
	}

	/// <summary>
	/// 振動: 再生開始
	/// </summary>
	/// <param name="strength">振動レンジ[0, 1]想定値</param>
	void PlayShake(float strength)
	{
		if (onPlayShake != null)
		{
			onPlayShake.Invoke(strength);
		}
	}
	/// <summary>
	/// 振動: 停止
	/// </summary>
	void StopShake()
	{
		if (onStopShake != null)
			onStopShake();
	}

	// アクションイベント
	// 歓声イベント(演出テストで再定義)
	void OnCheer()
	{
		if (onCheer != null) onCheer();
	}

    // 攻撃ボタンアニメーションコールイベント
    void OnAttack()
	{
		if(onAttack != null) onAttack();
	}

	// ムービーカットイベント
	void OnMovieCut()
	{
		if(onMovieCut != null) onMovieCut();
	}

	// ボイスイベント
	void OnVoice( UnityEngine.Object soundFile )
	{
		var ac = soundFile as AudioClip;
		if(ac == null) {
			Debug.LogError("[OnVoice Error] soundFile is " + soundFile);
			return;
		}

		//ボイスイベント
		if(onVoice != null) {
			// A subscriber that returns false cancels the voice before anything plays.
			if(!onVoice(ac)) {
				return;
			}
		}

		//映像送り中は鳴らさない
		if(Time.timeScale > 1.0f) {
			return;
		}

		var voiceInstanceId = ac.GetInstanceID();
		// The record is removed once the clip's length has passed, so StopAll fades only voices
		// that should still be sounding.
		DelayCaller.DelayCall(ac.length, () =>
		{
			_voiceLayers.Remove(voiceInstanceId);
		});

		// With a character model, the voice goes through its PlayTalk on a free layer; otherwise
		// SoundManager chooses the layer.
		if (_CharacterModel != null)
		{
			var layer = SoundManager.GetEmptyVoiceLayer();
			_CharacterModel.PlayTalk(ac, layer);
			_voiceLayers[voiceInstanceId] = layer;
		}
		else
		{
			_voiceLayers[voiceInstanceId] = SoundManager.PlayVoice(ac);
		}
	}

	// SE再生イベント
	void OnSE( UnityEngine.Object soundFile )
	{
		var ac = soundFile as AudioClip;
		if(ac == null) {
			Debug.LogError("[OnSE Error] soundFile is " + soundFile);
			return;
		}

		//SEを再生
		var instanceId = ac.GetInstanceID();
		// Uses the same record-then-expire scheme as voices, without the timeScale or subscriber
		// checks.
		_seLayers[instanceId] = SoundManager.PlaySE(ac);
		DelayCaller.DelayCall(ac.length, () =>
		{
			_seLayers.Remove(instanceId);
		});
	}

	// ダメージイベント
	void OnDamage()
	{
		if(onDamage != null) onDamage();
	}

	// エフェクト破棄イベント
	void OnAllEffectDestroy()
	{
		StopAll();
	}

	// エフェクト再生イベント
	void OnEffectLaunch( UnityEngine.Object effect )
	{
		PlayEffectsByEffectDefine((effect as EffectDefine));
	}

	// エフェクト終了通知イベント（Lifetimeが切れたら呼ばれる）
	void OnEffectFinish( UnityEngine.Object effect )
	{
		StopEffectByEffectDefine((effect as EffectDefine), true);
	}

	// エフェクトモーションイベントから停止イベント
	void OnEffectStop( UnityEngine.Object effect )
	{
		StopEffectByEffectDefine((effect as EffectDefine), false);
	}

	/// <summary>
	/// エフェクトを再生(EffectDefineから生成する).
	/// </summary>
	void PlayEffectsByEffectDefine(EffectDefine fx)
	{
		if(fx == null) {
			Debug.LogError("[PlayEffectByEffectDefine Error] EffectDefine is Null");
			return;
		}

		//キャラクターモデルが非表示状態ならエフェクトは再生しない
		if (_CharacterModel != null && (
			!_CharacterModel.GetModelActive() ||
			Mathf.Approximately(_CharacterModel.color.a, 0f)))
		{
			return;
		}

		{
			CachingEffectLog lastEffectLog;
			// A singleton whose layer still holds a playing effect is not restarted; a stopped or
			// destroyed one is replaced.
			if (fx.isSingletonEffect
				&& _singletonsCache.TryGetValue(fx.singletonLayer, out lastEffectLog)
				&& lastEffectLog != null
				&& lastEffectLog.effect != null
				&& lastEffectLog.effect.IsPlaying
				)
			{
				return;
			}
		}

		//コンテナとなるtransformを取得
		var parentTransform = SearchTransform(fx.container);

		if (string.IsNullOrEmpty(fx.lookAtBone))
		{
			if (!PlayEffectByEffectDefine(fx, parentTransform, null))
				return;	//再生失敗
		}
		else
		{
			if (fx.lookAtAnother)
			{
				// Plays one effect per collaborator, each aimed at that collaborator's bone. The
				// first failure ends the loop, leaving earlier effects playing and skipping
				// onPlayEffect.
				if (_collaborators != null && _collaborators.Count > 0)
				{
					foreach (var item in _collaborators)
					{
						if (!PlayEffectByEffectDefine(fx, parentTransform, item.SearchTransform(fx.lookAtBone)))
							return;	//再生失敗
					}
				}
				else
				{
					// 容器として作りはしたが、誰もいないので作らない
					return;
				}
			}
			else
			{
				var lookAtTransform = SearchTransform(fx.lookAtBone);
				if (!PlayEffectByEffectDefine(fx, parentTransform, lookAtTransform))
					return;	//再生失敗
			}
		}

		//通知
		if(onPlayEffect != null)
			onPlayEffect(fx);
	}

	/// <returns>false: 失敗</returns>
	bool PlayEffectByEffectDefine(EffectDefine fx, Transform container, Transform lookAt)
	{
		// Returns false only when the helper yields no effect; every later step succeeds.
		CachingEffect ce = CachingEffectorHelper.PlayEffectDefine(fx, container);
		if(ce == null) {
			return false;
		}

		// One EffectLookAt component is shared by all effects on this object: its target becomes
		// the latest lookAt, and an effect with no lookAt removes the component.
		var effectLookAt = GetComponent<EffectLookAt>();
		if ((lookAt != null))
		{
			if (effectLookAt == null)
			{
				effectLookAt = AddComponent<EffectLookAt>();
			}
			effectLookAt.target = lookAt;

			// The handler added to onPlayOnce turns the effect object to face lookAt.
			ce.onPlayOnce += obj =>
			{
				var tr = obj.transform;
				tr.LookAt(lookAt);
			};
		}
		else
		{
			if (effectLookAt != null)
			{
				//再生分廃棄
				Destroy(effectLookAt);
			}
		}

		//プレハブ名と違うものを指定していたら、変更する
		if(!string.IsNullOrEmpty(fx.name)) {
			ce.name = fx.name;
		}
		else if ( !string.IsNullOrEmpty(fx.effectName) ) {
			ce.name = fx.effectName;
		}

		var log = new CachingEffectLog(ce, container);

		if (fx.isSingletonEffect)
		{
			//過去に再生しているエフェクトは強制停止
			StopEffectByEffectDefine(fx, true);
			_singletonsCache[fx.singletonLayer] = log;
		}
		else
		{
			_cacheList.Add(log);
		}

		return true;
	}

	/// <summary>
	/// 再生中のエフェクトを停止.
	/// </summary>
	/// <param name="fx">エフェクトに紐付いているゲームオブジェクト定義</param>
	/// <param name="immediately">強制停止か</param>
	void StopEffectByEffectDefine(EffectDefine fx, bool immediately)
	{
		if(fx == null) {
			Debug.LogError("[StopEffectByEffectDefine Error] EffectDefine is Null");
			return;
		}

		if (fx.isSingletonEffect)
		{
			CachingEffectLog lastEffectLog;
			// Singletons are found by layer alone.
			if (_singletonsCache.TryGetValue(fx.singletonLayer, out lastEffectLog)
				&& lastEffectLog != null
				&& lastEffectLog.effect != null)
			{
				lastEffectLog.WeakStop(immediately);
			}
			//必ずキャッシュから削除
			_singletonsCache.Remove(fx.singletonLayer);
		}
		else
		{
			// Non-singletons match by name and by the container resolved again now, so a bone that
			// now resolves differently no longer matches. Entries stopped without immediately stay
			// in the list. Destroyed or since-stopped entries are pruned, and i-- keeps the index
			// on the element that slid into place.
			for (int i = 0; i < _cacheList.Count; i++) {
				CachingEffectLog log = _cacheList[i];

				//同じエフェクトなら終了させる
				if(log.SameEffect( fx, SearchTransform(fx.container) )) {
					log.WeakStop(immediately);
					if (immediately)
					{
						_cacheList.RemoveAt(i--);
					}
				}
				//破棄済みオブジェクトならキャッシュから削除
				else if(log.IsModified) {
					_cacheList.RemoveAt(i--);
				}
			}
		}
	}



	/// <summary>
	/// ボーンの名前からTransformノードを取得(GOかCamera).
	/// </summary>
	/// <param name="partsName">ボーンの名前</param>
	/// <returns></returns>
	Transform SearchTransform(string partsName)
	{
		// Lookup order: an empty name or None gives the parent, Camera gives the active game
		// camera, then a character-model bone is tried, then the bone map. Any name not found also
		// falls back to the parent.
		if (string.IsNullOrEmpty(partsName))
		{
			return transform.parent;
		}

		if (partsName == "None")
		{
			return transform.parent;
		}

		if (partsName == "Camera")
		{
			if (GameCameraController.HasInstance)
			{
				return GameCameraController.Instance.GetActiveCameraTransform();
			}
			Debug.LogWarning("カメラが見つかりませんでした");
			return transform.parent;
		}

		// キャラクターモデルが持っているかどうか
		if (_CharacterModel != null)
		{
			var bone = _CharacterModel.GetBoneTransformByBoneName(partsName);
			if (bone != null)
			{
				return bone;
			}
		}

		//キャラクターが親に持っているかどうか
		// エフェクトの親を元に探してゲームオブジェクトを返す
		{
			Transform res = null;
			if ( _boneMap.TryGetValue(partsName, out res) && res != null)
				return res;
		}
		return transform.parent;
	}

	/// <summary>
	/// エフェクトのログ P.
	/// </summary>
	class CachingEffectLog
	{
		public CachingEffectLog(CachingEffect effect, Transform container)
		{
			this.effect = effect;
			stopCount = effect.StopCount;
			this.container = container;
		}
		public CachingEffect effect;
		public Transform container;	// 親

		public Transform EffectTransform
		{
			get { return (this.effect != null) ? this.effect.transform : null; }
		}
		public int stopCount;

		/// <summary>
		/// True once the effect is destroyed or its StopCount differs from the value captured at
		/// construction; WeakStop and SameEffect then ignore this log.
		/// </summary>
		public bool IsModified
		{
			get{
				if(effect == null) {
					return true;
				}
				return stopCount != effect.StopCount;
			}
		}

		public void WeakStop(bool immediately)
		{
			if (!this.IsModified)
			{
				this.effect.Stop(immediately);
			}
		}

		public bool SameEffect(EffectDefine define, Transform container)
		{ 
			if(effect == null || define == null) {
				return false;
			}
			if(IsModified) {
				return false;
			}
			// Matches the effect object's name against either name that PlayEffectByEffectDefine
			// may have given it.
			if(effect.name != define.effectName
				&& effect.name != define.name) {
				return false;
			}

			if(this.container != container) {
				return false;
			}

			return true;
		}
	}
}

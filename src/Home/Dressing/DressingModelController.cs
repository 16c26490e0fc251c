/*
 * Drives the character model on the dressing screen. SetUp loads the model, preloads all five
 * reaction motions plus the home idle motion, then plays idle. ChangeDress, PartialRemoveAcce and
 * RemoveAcce edit a working copy of the character's dress map, spawn a curtain, and start a
 * coroutine. That coroutine waits on the curtain, rebuilds the model from the map's resource ids,
 * then hides the curtain and plays a motion and, after a dress change, a voice. Voices play only
 * if CreateVoiceCaches cached them beforehand. Reset destroys the curtain and releases every
 * cached loader, and IsChangedDress compares the working map with the ids captured at SetUp.
 */
using UnityEngine;
using Network;
using Character;
using TalsaRa;
using System.Collections;
using System.Collections.Generic;
using GameEnum;

namespace Home.Dressing
{
	public class DressingModelController : MonoBehaviour
	{
		/// <summary>
		/// Voice key templates per reaction type. {0} is filled with the dress's characterId.
		/// Playback picks one of the two at random, while CreateVoiceCaches loads both.
		/// </summary>
		private static readonly List<string> LOVE_VOICE = new List<string>()
		{
			"vo_drs_{0}_love-01",
			"vo_drs_{0}_love-02",
		};

		private static readonly List<string> LIKE_VOICE = new List<string>()
		{
			"vo_drs_{0}_like-01",
			"vo_drs_{0}_like-02",
		};

		private static readonly List<string> NORMAL_VOICE = new List<string>()
		{
			"vo_drs_{0}_normal-01",
			"vo_drs_{0}_normal-02",
		};

		private static readonly List<string> HATE_VOICE = new List<string>()
		{
			"vo_drs_{0}_dislike-01",
			"vo_drs_{0}_dislike-02",
		};

		private static readonly List<string> EMBARRASSED_VOICE = new List<string>()
		{
			"vo_drs_{0}_shy-01",
			"vo_drs_{0}_shy-02",
		};
		
		/// <summary>
		/// SP templates are formatted with the dressId instead of the characterId. A LOVE reaction
		/// uses the love key, and every other reaction type uses the like key.
		/// </summary>
		private static readonly string SP_LOVE_VOICE = "vo_drs_{0}_love-01";
		private static readonly string SP_LIKE_VOICE = "vo_drs_{0}_like-01";
		
		[SerializeField]
		private DressingDisplay _display = null;

		[SerializeField]
		private CurtainController _curtainPrefab = null;

		[SerializeField]
		private DressingUIController _uiController = null;

		/// <summary>
		/// The live curtain instance. IsEnableChange reports true only while this compares equal to
		/// null.
		/// </summary>
		private CurtainController _curtain = null;

		private string _characterId = null;

		/// <summary>
		/// Motion cache keyed by motion resource name. It is created in SetUp, so SetUp must run
		/// before Reset or any motion playback.
		/// </summary>
		private Dictionary<string, DressingMotionInfo> _motionInfo = null;
		/// <summary>
		/// Voice cache keyed by formatted voice id. An entry is added before its load starts, so a
		/// key with a null clip is either still loading or failed to load.
		/// </summary>
		private Dictionary<string, DressingVoiceInfo> _voiceList = new Dictionary<string, DressingVoiceInfo>();

		/// <summary>
		/// Working dress map that the change and remove calls edit. It starts as a copy of the
		/// displayed character's dresses.
		/// </summary>
		private Dictionary<DressType, string> _characterDresses = null; 
		private HashSet<string> _beforeDresses = null;

		private DressInfo _dress = null;

		/// <summary>
		/// Controls whether the ANIMAL child model is shown. _SetModel hides that child after each
		/// motion starts unless this is true.
		/// </summary>
		private bool _battleStyle = false;

		/// <summary>
		/// Shadow size read from the model during SetUp. SetShadowActive(true) restores it.
		/// </summary>
		private float _shadowSize = 0.0f;

		/// <summary>
		/// Steps run in this order: copy the dress data, request the model, read its shadow and
		/// hide it, load the motion cache, then wait for the model load flag. The controller for
		/// modelIndex is used right away, before the load callback has set modelLoadEnd.
		/// </summary>
		public IEnumerator SetUp(HomeSceneManager manager, string characterId)
		{
			_motionInfo = new Dictionary<string, DressingMotionInfo>();

			_characterId = characterId;
			_battleStyle = false;

			// Must run first, because every dress lookup below reads _characterDresses.
			_SetData();

			CharacterDefine.CharacterDefineData characterDefine = CharacterManager.Instance.GetCharacterDefine().GetCharacterDataByID(_characterId);

			bool modelLoadEnd = false;
			// The model starts with only the character's animal entry as an accessory. The
			// callback only flags completion.
			modelIndex = manager.CreateCharacterModel(
				characterId,
				new List<string>() { characterDefine.animal },
				index => { modelLoadEnd = true; });

			CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
			_shadowSize = chara.GetShadowSize();
			SetShadowActive(false);

			yield return StartCoroutine(_CreateMotionCache());

			// 作成完了を待つ
			yield return new WaitUntil(() => modelLoadEnd);

			// This coroutine is not awaited. Idle starts, and _SetModel resets the transform one
			// frame later, after SetUp has already returned.
			StartCoroutine(_PlayIdleMotion(_SetModel));
		}

		/// <summary>
		/// If the dressing model is among the destroyed models, SetShadowActive finds no controller
		/// and returns.
		/// </summary>
		public void Reset(HomeSceneManager manager)
		{
			if (_curtain != null)
			{
				Destroy(_curtain.gameObject);
			}

			manager.DestroyUnfavoriteCharacterModels();
			SetShadowActive(true);

			_ClearMotionCache();
			_ClearVoiceCache();
		}

		private void _SetData()
		{
			// The ids are stored as a set, so IsChangedDress ignores which slot holds a given id.
			_beforeDresses = new HashSet<string>(_display.characterInfo.dresses.Values);

			// This is a separate dictionary, so edits here do not write back into
			// _display.characterInfo.dresses.
			_characterDresses = new Dictionary<DressType, string>(_display.characterInfo.dresses);
		}

		/// <summary>
		/// Passed as the end callback to every idle and change motion, so it runs one frame after
		/// each motion starts.
		/// </summary>
		private void _SetModel()
		{
			CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);

			// チュートリアル編集で設定されたトランスフォームをリセットする.
			chara.transform.localPosition = Vector3.zero;
			chara.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

			chara.SetEnableColliders(true);

			// 着せ替えでバトルスタイルを表示させない
			if (!_battleStyle)
			{
				chara.SetChildModelActive(ChildResourceType.ANIMAL, false);
			}
		}

		public void SetShadowActive(bool active)
		{
			CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
			if (chara == null)
			{
				return;
			}

			float shadowSize = active ? _shadowSize : 0.0f;
			chara.SetShadowSize(shadowSize);
		}

		/// <summary>
		/// Returns true only when the slot has an entry, that entry resolves to a master resource
		/// id, and it equals dress.dressId. For example, if ACCE_HEAD holds "x" and dress.dressId
		/// is "x", the result is true.
		/// </summary>
		private bool isDress(DressInfo dress)
		{
			string id;
			bool isDress = _characterDresses.TryGetValue (dress.type, out id);
			if (_GetDressResourceId (dress.type) == null || !isDress) {
				return false;
			}
			return id == dress.dressId;
		}

		/// <summary>
		/// Selecting an item that is already worn toggles it off and returns false. Hair is exempt,
		/// so reselecting the worn hair rebuilds the model with the same id. Returns true when a
		/// rebuild starts. _dress is stored before the check.
		/// </summary>
		public bool ChangeDress (DressInfo dress)
		{
			_dress = dress;
		
			if (isDress (dress) && dress.type != DressType.HAIR) {
				PartialRemoveAcce (dress.type);
				return false;
			}

			// The indexer adds the slot if it is absent.
			_characterDresses [dress.type] = dress.dressId;

			_CreateCurtainModel ();
			_UpdateModel (DressingType.DRESS, true);
			return true;
		}

		/// <summary>
		/// Hair is never removed here. Accessory slots are emptied, and any other slot reverts to
		/// the master default. The model is rebuilt only if something changed.
		/// </summary>
		public void PartialRemoveAcce(DressType dress)
		{
			if (dress == DressType.HAIR) {
				return;
			}
			if (_RemoveDress (dress)) {
				_CreateCurtainModel ();
				_UpdateModel (DressingType.REMOVE, true);
			}
		}

		/// <summary>
		/// Each line calls _RemoveDress before applying the ternary, so all four slots are
		/// processed even after one of them reports a change. Hair reverts to its default rather
		/// than being deleted.
		/// </summary>
		public void RemoveAcce()
		{
			bool isChange = false;
			isChange = _RemoveDress (DressType.ACCE_HEAD) ? true : isChange;
			isChange = _RemoveDress (DressType.ACCE_FACE) ? true : isChange;
			isChange = _RemoveDress (DressType.ACCE_HAND) ? true : isChange;
			isChange = _RemoveDress (DressType.HAIR) ? true : isChange;

			if (isChange) {
				_CreateCurtainModel ();
				_UpdateModel (DressingType.REMOVE, true);
			}
		}

		/// <summary>
		/// When isCurtain is true, _curtain must already exist, because the coroutine reads it on
		/// its first step. Every caller in this class creates the curtain first and passes true.
		/// </summary>
		private void _UpdateModel(DressingType mode, bool isCurtain, System.Action createEndProcess = null)
		{
			StartCoroutine(_UpdateModelCoroutine(mode, isCurtain, createEndProcess));
		}

		/// <summary>
		/// First waits for the curtain's isHiding to become true, then builds the part lists, then
		/// waits for isHiding to turn false again before rebuilding the model.
		/// </summary>
		private IEnumerator _UpdateModelCoroutine(DressingType mode, bool isCurtain, System.Action createEndProcess = null)
		{
			// カーテンが閉じ切られるまで待つ.
			yield return new WaitUntil(() => _curtain.isHiding);

			// ボディパーツはパーツがなければ表示がおかしくなるので、ここで例外を抑止しておく.
			if (_GetDressResourceId(DressType.HAIR) == null ||
				_GetDressResourceId(DressType.FACE) == null ||
				_GetDressResourceId(DressType.BODY) == null)
			{
				Debug.LogError("ボディパーツのデータがありません.");
				// Stopping here skips both the rebuild and the curtain Hide call.
				yield break;
			}

			// Accessory order is animal, face, head, hand, and empty slots are skipped. For
			// example, with only a head accessory set the list is [animal, headResource].
			List<string> accessories = new List<string>();
			CharacterDefine.CharacterDefineData characterDefine = CharacterManager.Instance.GetCharacterDefine().GetCharacterDataByID(_characterId);
			accessories.Add(characterDefine.animal);
			string faceResourceId = _GetDressResourceId(DressType.ACCE_FACE);
			if (faceResourceId != null) {
				accessories.Add (faceResourceId);
			}
			string headResourceId = _GetDressResourceId (DressType.ACCE_HEAD);
			if (headResourceId != null) {
				accessories.Add (headResourceId);
			}
			string handResourceId = _GetDressResourceId (DressType.ACCE_HAND);
			if (handResourceId != null) {
				accessories.Add (handResourceId);
			}

			string[] tmpAccessories = new string[accessories.Count];
			for (int i = 0; i < accessories.Count; ++i) {
				tmpAccessories [i] = accessories [i];
			}

			// カーテンが表示されるまで待つ.
			yield return new WaitUntil (() => !_curtain.isHiding);
			
			// The callback ignores success, so the curtain and motion steps run whether or not the
			// rebuild succeeded.
			CharacterManager.Instance.UpdateHumanModel(
				modelIndex,
				_GetDressResourceId(DressType.BODY),
				_GetDressResourceId(DressType.FACE),
				_GetDressResourceId(DressType.HAIR),
				tmpAccessories,
				delegate (bool success) {
					if (isCurtain) {
						// Turns off the UI colliders that _CreateCurtainModel turned on.
						_curtain.onAutoDestroy = () => {
							_uiController.SetColliderActive(false);
						};
						// Once the curtain is hidden, a DRESS change plays the reaction motion and
						// voice together, while a REMOVE plays idle. In both cases the character
						// then looks at the active camera.
						StartCoroutine(_curtain.Hide(() => {
							if (mode == DressingType.DRESS) {
								StartCoroutine(_PlayChangeMotion(_SetModel));
								StartCoroutine(PlayChangeDressVoice());
							} else {
								StartCoroutine(_PlayIdleMotion(_SetModel));
							}

							Transform activeCamera = GameCameraController.Instance.GetActiveCameraTransform();
							CharacterManager.Instance.SetCharacterLookTarget(modelIndex, activeCamera, 1.0f);
						}));
					} else {
						StartCoroutine(_PlayIdleMotion(_SetModel));
					}
					
					if (createEndProcess != null) {
						createEndProcess();
					}
				});
		}

		/// <summary>
		/// Uses the reaction type of the last selected dress, or NORMAL when _dress is null. If the
		/// motion is not cached, nothing plays, but endProcess still runs after one frame.
		/// </summary>
		private IEnumerator _PlayChangeMotion(System.Action endProcess = null)
		{
			string motionId;
			if (_dress != null) {
				motionId = GetMotionName(_dress.reactionType);
			} else {
				motionId = GetMotionName(DressReactionType.NORMAL);
			}
			DressingMotionInfo motionInfo;
			if (_motionInfo.TryGetValue(motionId, out motionInfo)) {
				_PlayMotion(motionInfo.motion);
			}

			yield return 0;

			if (endProcess != null) {
				endProcess();
			}
		}

		private void _PlayMotion(MotionDefine motion)
		{
			CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
			chara.PlayMotion (motion);
		}

		/// <summary>
		/// Looks up the same idle key that _CreateMotionCache adds.
		/// </summary>
		private IEnumerator _PlayIdleMotion(System.Action endProcess = null)
		{
			string motionId = DalnomexResourceDefine.Motion.GetHomeIdleMotion(_display.GetCharacterId());
			DressingMotionInfo motionInfo;
			if (_motionInfo.TryGetValue(motionId, out motionInfo)) {
				CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
				chara.PlayMotion(motionInfo.motion);
			}

			yield return 0;

			if (endProcess != null) {
				endProcess();
			}
		}

		/// <summary>
		/// Counts completions because loads finish asynchronously. A failed load still calls back,
		/// so the count always reaches the total.
		/// </summary>
		private IEnumerator _CreateMotionCache()
		{
			_ClearMotionCache();

			List<string> motionNameList = _GetDressChangeMotionNameList();
			// Five reaction names plus idle makes six loads, so loadEndCount must reach 6.
			// Duplicate names still count each load, but only the first asset loaded is stored.
			motionNameList.Add(DalnomexResourceDefine.Motion.GetHomeIdleMotion(_display.GetCharacterId()));
			
			// 非同期で読み込むため、読み込み完了数を数え、すべて読み込み終わるまで待つ.
			int loadEndCount = 0;

			foreach (string motionName in motionNameList) {
				_AddMotionCache(motionName, () =>
				{
					loadEndCount++;
				});
			}

			while (loadEndCount < motionNameList.Count) {
				yield return 0;
			}
		}

		/// <summary>
		/// Each load gets its own AssetLoader component on this GameObject. A successful loader
		/// stays in the cache until _ClearMotionCache destroys it, and a failed one is destroyed at
		/// once.
		/// </summary>
		private void _AddMotionCache(string motionName, System.Action callBack = null)
		{
			AssetLoader motionLoader = gameObject.AddComponent<AssetLoader>();
			motionLoader.LoadMainAsset<MotionDefine>(
				motionName,
				delegate (bool isSuccess, MotionDefine mainAsset)
				{
					if (!isSuccess) {
						DebugManager.DrawDebugMessageBox("Motion Fail.", 5.0f);
						Destroy(motionLoader);
						if (callBack != null) {
							callBack();
						}
						return;	
					}

					if (!_motionInfo.ContainsKey(motionName)) {
						_motionInfo.Add(motionName, new DressingMotionInfo(mainAsset, motionLoader));
					}
					
					if (callBack != null) {
						callBack();
					}
				});
		}

		/// <summary>
		/// The voice id is chosen in this order: an explicit reactionVoiceId, then the SP key, then
		/// a random key for the reaction type. For example, a non-SP LIKE reaction for characterId
		/// "c1" gives vo_drs_c1_like-01 or -02, because Random.Range with int arguments excludes
		/// its maximum. A reaction type outside the switch leaves voiceId null, and no voice plays.
		/// </summary>
		private IEnumerator PlayChangeDressVoice()
		{
			if (_dress == null) {
				yield break;	
			}

			string voiceId = null;
			if (!string.IsNullOrEmpty(_dress.reactionVoiceId))
			{
				voiceId = _dress.reactionVoiceId;	
			}
			else if (_dress.isSPVoice)
			{
				if (_dress.reactionType == DressReactionType.LOVE)
				{
					voiceId = string.Format(SP_LOVE_VOICE, _dress.dressId);
				}
				else
				{
					voiceId = string.Format(SP_LIKE_VOICE, _dress.dressId);
				}
			}
			else
			{
				switch (_dress.reactionType)
				{
					case DressReactionType.LOVE:
						voiceId = string.Format(LOVE_VOICE[Random.Range(0, LOVE_VOICE.Count)], _dress.characterId);	
						break;
					case DressReactionType.LIKE:
						voiceId = string.Format(LIKE_VOICE[Random.Range(0, LIKE_VOICE.Count)], _dress.characterId);	
						break;
					case DressReactionType.NORMAL:
						voiceId = string.Format(NORMAL_VOICE[Random.Range(0, NORMAL_VOICE.Count)], _dress.characterId);	
						break;
					case DressReactionType.HATE:
						voiceId = string.Format(HATE_VOICE[Random.Range(0, HATE_VOICE.Count)], _dress.characterId);
						break;
					case DressReactionType.EMBARRASSED:
						voiceId = string.Format(EMBARRASSED_VOICE[Random.Range(0, EMBARRASSED_VOICE.Count)], _dress.characterId);
						break;	
				}
			}
			
			// BGMと被らないように少し待つ
			yield return new WaitForSeconds(1.0f);
			
			// A cache hit may still hold a null clip if its load has not finished or has failed.
			if (voiceId != null)
			{
				DressingVoiceInfo voice = null;
				if (_voiceList.TryGetValue(voiceId, out voice))
				{
					CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
					chara.PlayTalk(voice.clip, -1);	
				}
			}
		}

		/// <summary>
		/// Applies the same selection rules as PlayChangeDressVoice, but loads every candidate key,
		/// including both random variants. Keys already present are skipped. It then waits on every
		/// loader in the cache, including loaders started by earlier calls.
		/// </summary>
		public IEnumerator CreateVoiceCaches(List<DressInfo> infoList)
		{
			foreach (var dress in infoList)
			{
				if (!string.IsNullOrEmpty(dress.reactionVoiceId))
				{
					string voiceId = dress.reactionVoiceId;
					if (!_voiceList.ContainsKey(voiceId))
					{
						_AddVoiceCache(voiceId);	
					}
				}
				else if (dress.isSPVoice)
				{
					// SP voices use the same duplicate check as the other branches.
					if (dress.reactionType == DressReactionType.LOVE)
					{
						string voiceId = string.Format(SP_LOVE_VOICE, dress.dressId);
						if (!_voiceList.ContainsKey(voiceId))
						{
							_AddVoiceCache(voiceId);
						}
					}
					else
					{
						string voiceId = string.Format(SP_LIKE_VOICE, dress.dressId);
						if (!_voiceList.ContainsKey(voiceId))
						{
							_AddVoiceCache(voiceId);
						}
					}
				}
				else
				{
					switch (dress.reactionType)
					{
						case DressReactionType.LOVE:
							foreach (string voice in LOVE_VOICE)
							{
								string voiceId = string.Format(voice, dress.characterId);
								if (!_voiceList.ContainsKey(voiceId))
								{
									_AddVoiceCache(voiceId);	
								}
							}
							break;
						case DressReactionType.LIKE:
							foreach (string voice in LIKE_VOICE)
							{
								string voiceId = string.Format(voice, dress.characterId);
								if (!_voiceList.ContainsKey(voiceId))
								{
									_AddVoiceCache(voiceId);	
								}
							}
							break;
						case DressReactionType.NORMAL:
							foreach (string voice in NORMAL_VOICE)
							{
								string voiceId = string.Format(voice, dress.characterId);
								if (!_voiceList.ContainsKey(voiceId))
								{
									_AddVoiceCache(voiceId);	
								}
							}
							break;
						case DressReactionType.HATE:
							foreach (string voice in HATE_VOICE)
							{
								string voiceId = string.Format(voice, dress.characterId);
								if (!_voiceList.ContainsKey(voiceId))
								{
									_AddVoiceCache(voiceId);	
								}
							}
							break;
						case DressReactionType.EMBARRASSED:
							foreach (string voice in EMBARRASSED_VOICE)
							{
								string voiceId = string.Format(voice, dress.characterId);
								if (!_voiceList.ContainsKey(voiceId))
								{
									_AddVoiceCache(voiceId);	
								}
							}
							break;
					}
				}
			}
			
			// Waits on one loader at a time, so the whole wait ends once the slowest load has
			// finished.
			List<string> keyList = new List<string>(_voiceList.Keys);
			foreach (var key in keyList)
			{
				DressingVoiceInfo voiceInfo = null;
				if (_voiceList.TryGetValue(key, out voiceInfo))
				{
					yield return new WaitWhile(() => voiceInfo.loader.IsLoading);
				}
			}
		}
		
		/// <summary>
		/// The entry is added before loading so that duplicate checks see pending keys. On failure
		/// the entry keeps a null clip and callBack is not called.
		/// </summary>
		private void _AddVoiceCache(string voiceId, System.Action callBack = null)
		{
			AssetLoader motionLoader = gameObject.AddComponent<AssetLoader>();
			_voiceList.Add(voiceId, new DressingVoiceInfo(null, motionLoader));
			motionLoader.LoadMainAsset<AudioClip>(
				voiceId,
				delegate(bool isSuccess, AudioClip clip)
				{
					if (!isSuccess)
					{
						Debug.LogError("Voice load Fail. : " + voiceId);
						return;
					}
					_voiceList[voiceId].clip = clip;
					if (callBack  != null) callBack();
				});
		}

		private void _ClearVoiceCache()
		{
			foreach (DressingVoiceInfo info in _voiceList.Values)
			{
				Destroy(info.loader);
			}
			_voiceList.Clear();
		}

		/// <summary>
		/// Turns on the UI colliders while the curtain plays. From this point IsEnableChange
		/// returns false.
		/// </summary>
		private void _CreateCurtainModel()
		{
			_uiController.SetColliderActive(true);

			_curtain = Instantiate(_curtainPrefab);
			_curtain.RemoveBasePart();
			_curtain.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.2f);
			_curtain.SetUpMotion(CurtainController.MotionType.DRESS_CHANGE);

			Utility.ReplaceMaterialShader(_curtain.gameObject);
		}

		/// <summary>
		/// Preloads every reaction motion so that any reaction can play without a load.
		/// </summary>
		private List<string> _GetDressChangeMotionNameList()
		{
			List<string> motionNameList = new List<string>() { 
				GetMotionName(DressReactionType.LOVE),
				GetMotionName(DressReactionType.LIKE),
				GetMotionName(DressReactionType.NORMAL),
				GetMotionName(DressReactionType.HATE),
				GetMotionName(DressReactionType.EMBARRASSED),
			};

			return motionNameList;
		}

		/// <summary>
		/// The returned name also serves as the motion cache key.
		/// </summary>
		private string GetMotionName(DressReactionType type)
		{
			string motion = DalnomexResourceDefine.Motion.GetDressingMotion(_display.GetCharacterId(), type);
			Debug.Log(motion);
			return motion;
		}

		private void _ClearMotionCache()
		{
			foreach (DressingMotionInfo info in _motionInfo.Values)
			{
				Destroy(info.motionLoader);
			}
			
			_motionInfo.Clear();
		}

		/// <summary>
		/// Maps slot id to master DressInfo to resourceId. Returns null when the slot is missing,
		/// empty, or unknown to the master data.
		/// </summary>
		private string _GetDressResourceId(DressType dressType)
		{
			string dressId;
			if (_characterDresses.TryGetValue(dressType, out dressId) == true &&
				string.IsNullOrEmpty(dressId) == false)
			{
				DressInfo dressInfo = DalnomexDataManager.GetMaster().GetDressInfo(dressId);
				if (dressInfo != null)
				{
					return dressInfo.resourceId;
				}
			}

			return null;
		}

		/// <summary>
		/// Accessory slots are deleted. Any other slot is reset to the master default id and counts
		/// as removed only if it differed. A successful removal clears _dress, so a later reaction
		/// lookup falls back to NORMAL and no voice plays.
		/// </summary>
		private bool _RemoveDress(DressType dressType)
		{
			bool isRemove = false;
			if (_characterDresses.ContainsKey(dressType))
			{
				switch (dressType)
				{
					case DressType.ACCE_FACE:
					case DressType.ACCE_HAND:
					case DressType.ACCE_HEAD:
						_characterDresses.Remove(dressType);
						isRemove = true;
						break;
					default:
						CharacterDressesInfo defaultDrsessInfo = null;
						Network.CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(_display.GetCharacterId());
						if (characterInfo != null)
						{
							defaultDrsessInfo = characterInfo.dresses; 
						}

						// For example, hair "h2" with default "h1" is set to "h1" and the method
						// returns true. If the hair is already "h1", it returns false and no
						// rebuild follows.
						if (defaultDrsessInfo != null && _characterDresses[dressType] != defaultDrsessInfo.GetDressId(dressType))
						{
							_characterDresses[dressType] = defaultDrsessInfo.GetDressId(dressType);
							isRemove = true;
						}
						break;
				}
			}

			if (isRemove)
			{
				_dress = null;
			}

			return isRemove;
		}

		/// <summary>
		/// Toggles the flag and applies it immediately. Afterwards _SetModel hides the ANIMAL child
		/// only while the flag is false.
		/// </summary>
		public void ChangeStyle()
		{
			if (_battleStyle)
			{
				_battleStyle = false;
			}
			else
			{
				_battleStyle = true;
			}

			CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
			chara.SetChildModelActive(ChildResourceType.ANIMAL, _battleStyle);

		}

		/// <summary>
		/// Pairs each motion with its loader so that _ClearMotionCache can destroy the loader.
		/// </summary>
		private class DressingMotionInfo
		{
			public MotionDefine motion;
			public AssetLoader motionLoader;

			public DressingMotionInfo(MotionDefine motion, AssetLoader motionLoader)
			{
				this.motion = motion;
				this.motionLoader = motionLoader;
			}
		}

		public class DressingVoiceInfo
		{
			/// <summary>
			/// Null until the load callback assigns it.
			/// </summary>
			public AudioClip clip;
			public AssetLoader loader;

			public DressingVoiceInfo(AudioClip clip, AssetLoader loader)
			{
				this.clip = clip;
				this.loader = loader;
			}
		}

		/// <summary>
		/// Returns the live working map, not a copy.
		/// </summary>
		public Dictionary<DressType, string> characterDresses
		{
			get
			{
				return _characterDresses;
			}
		}

		public HashSet<string> beforeDresses
		{
			get
			{
				return _beforeDresses;
			}
		}

		public bool battleStyle
		{
			get
			{
				return _battleStyle;
			}
		}

		public int modelIndex { get; private set; }

		/// <summary>
		/// Reports a change if the counts differ, or if any current id is missing from the
		/// snapshot. For example, a snapshot of {a,b} against current {a,c} adds c successfully, so
		/// the method returns true.
		/// </summary>
		public bool IsChangedDress()
		{
			if (_characterDresses.Count != _beforeDresses.Count)
			{
				return true;
			}
			else
			{
				HashSet<string> defaultHash = new HashSet<string>(_beforeDresses);
				foreach (string checkDress in _characterDresses.Values)
				{
					if (defaultHash.Add(checkDress))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Unity's null comparison also treats a destroyed curtain as null.
		/// </summary>
		public bool IsEnableChange()
		{
			return _curtain == null;
		}
	}
}

/*
 * Drives the 3D side of a gacha reveal. It picks a presentation tier from the highest card rarity,
 * then loads a background, one or more curtains, and the dalnomex model with its motion and voice.
 * After that it loads the revealed character model for each card shown. SetUp must run first: it
 * sets _gachaCount, places the camera, chooses _rarityType, awaits _CreateModel and only then
 * queues the curtain material changes. ChangeChracterModelView later replaces the curtains and
 * loads the dalnomex follow-up motions and the card's character with its resolved dress parts,
 * while Reset destroys every object and loader created. Shared fields such as _rarityType,
 * _cardIndex and the two model indices tie the separately started coroutines together.
 */
using TalsaRa;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.GachaAnimation
{
    public class GachaAnimaitonModelController : MonoBehaviour
    {
        /// <summary>
        /// Asset name under which _CreateBackgroundModel loads the background prefab.
        /// </summary>
        private const string BACK_GROUND_MODEL = "bg_1604_gacha";

        /// <summary>
        /// Seconds after the dalnomex entry motion starts before _StandByDalnomexImpact plays the
        /// head impact effect; that coroutine is started only for the special tier in single mode.
        /// </summary>
        private const float DALNOMEX_IMPACT_TIME = 3.5f;

        /// <summary>
        /// Local position given to the dalnomex model in single mode right after it loads;
        /// PlayAfterCharacterMotion and the non-rare branch of _CreateCharacterModel later move it
        /// back to Vector3.zero.
        /// </summary>
        private readonly Vector3 DALNOMEX_POSITION = new Vector3(0f, 0f, 0.75f);

        /// <summary>
        /// Tiers that IsSpecial treats as special. With only 4 listed, tier 4 gets a rainbow
        /// curtain at once, the head impact effect and no rotating curtain effect.
        /// </summary>
        private readonly List<int> CURTAIN_STOP_RARITY_TYPE = new List<int>() { 4 };

        /// <summary>
        /// Tiers for which single mode loads the looping dalnomex motion in
        /// _CreateDalnomexMotionCache and plays it after the entry motion in _CreateModel; both
        /// checks use this same list.
        /// </summary>
        private readonly List<int> NEED_LP_MOTION_RARITY_TYPE = new List<int>{1, 2, 3};

        /// <summary>
        /// Scale applied to the background only in multiple mode; single mode keeps the prefab's
        /// own scale.
        /// </summary>
        private readonly Vector3 MULTIPLE_BACKGROUND_SCALE = new Vector3(3, 3, 3);

        [SerializeField] private GachaAnimationDisplay _display = null;
        [SerializeField] private GachaAnimationEffectController _effectController = null;
        [SerializeField] private CurtainController _curtainPrefab = null;
        [SerializeField] private CurtainRainbowStencil _rainbowStencilPrefab = null;
        /// <summary>
        /// Every AssetLoader component this controller adds to its own GameObject. Entries stay in
        /// the list after loading finishes, and Reset destroys and clears them all.
        /// </summary>
        private List<TalsaRa.AssetLoader> _loaders = new List<TalsaRa.AssetLoader>();
        /// <summary>
        /// Created in _CreateModel, so it is null until SetUp has run. It holds one curtain in
        /// single mode and _gachaCount curtains in multiple mode, where curtain i belongs to
        /// cardInfos[i].
        /// </summary>
        private List<CurtainController> _curtainList = null;
        private GameObject _backGround = null;
        private GameObject _rainbowStencil = null;
        private MotionDefine _dalnomexMotion = null;
        private MotionDefine _dalnomexLpMotion = null;
        private MotionDefine _dalnomexAfterMotion = null;
        private MotionDefine _dalnomexAfterLpMotion = null;
        private MotionDefine _characterMotion = null;
        private MotionDefine _beforeCharacterMotion = null;
        private AudioClip _dalnomexVoice = null;
        /// <summary>
        /// Slot in CharacterManager for the dalnomex model; -1 until _CreateDalnomexModel takes a
        /// free slot.
        /// </summary>
        private int _dalnomexModelIndex = -1;
        /// <summary>
        /// Slot of the revealed character model, or -1 when none exists. _CreateCharacterModel uses
        /// the sign to decide whether an older model must be destroyed, and Reset sets it back to
        /// -1.
        /// </summary>
        private int _characterModelIndex = -1;
        /// <summary>
        /// Card whose character is currently shown. _StandByCharacterMotion compares it after its
        /// delay to notice that a newer card replaced the one it was waiting for.
        /// </summary>
        private int _cardIndex = 0;
        /// <summary>
        /// True while a delayed character motion is pending. PlayAfterCharacterMotion clears it, so
        /// a _StandByCharacterMotion that wakes up later plays nothing twice.
        /// </summary>
        private bool _isCharacterMotionWaiting = false;
        /// <summary>
        /// Presentation tier from 1 to 4 chosen by _PickRarityType; it can be lower than the card
        /// rarity, so it is kept apart from the rarities themselves.
        /// </summary>
        private int _rarityType = 0;
        private int _gachaCount = 0;
        /// <summary>
        /// Callback stored by ChangeChracterModelView and run by _PlayCharacterMotion just before
        /// each character motion starts.
        /// </summary>
        private Action _charaApprProcess = null;

        // カーテンの演出を開始する時間
        private float _GetCurtainAnimationStartTime(int index)
        {
            // Per-curtain start delay in seconds for multiple mode: index 0 waits 3.0 s and index
            // 9 waits 6.6 s, with gaps shrinking from 0.8 s down to 0.1 s. Any index above 9 falls
            // to the default of 1.0 s, which is earlier than index 0.
            switch (index)
            {
                case 0: return 3.0f;
                case 1: return 3.8f;
                case 2: return 4.6f;
                case 3: return 5.1f;
                case 4: return 5.4f;
                case 5: return 5.7f;
                case 6: return 6.0f;
                case 7: return 6.3f;
                case 8: return 6.5f;
                case 9: return 6.6f;
                default: return 1.0f;
            }
        }

        /// <summary>
        /// Must run before Reset or ChangeChracterModelView, since it is what creates _curtainList.
        /// The highest rarity starts at 0 and skips null cards, so an empty or all-null list gives
        /// 0, which _PickRarityType maps to tier 1. For example, rarities 2, 4 and 3 give 4, and
        /// then tier 3 or 4 by a coin flip.
        /// </summary>
        public IEnumerator SetUp()
        {
            _gachaCount = _display.cardInfos.Count;
            _SetUpCamera();
            int maxRarity = 0;
            foreach (var card in _display.cardInfos)
            {
                if (card != null && maxRarity < card.rarity)
                {
                    maxRarity = card.rarity;
                }
            }
            _rarityType = _PickRarityType(maxRarity);
            yield return StartCoroutine(_CreateModel());
            // Runs even after _CreateModel gave up on a load failure, because its yield break ends
            // only that inner coroutine.
            _SetupEndProcess();
        }

        // モデルのロード終了後、カーテンのマテリアルの切り替えの処理待ちへ移行する
        private void _SetupEndProcess()
        {
            if (_curtainList != null)
            {
                if (_display.IsSingleGacha())
                {
                    if(_curtainList.Count > 0)
                    {
                        var objectCurtain = _curtainList[0];
                        // In single mode a non-special tier lets the curtain pick its two
                        // materials after standing by with no delay. The special tier sets rainbow
                        // on both slots immediately and never calls _PickCurtainType.
                        if (!IsSpecial())
                        {
                            StartCoroutine(objectCurtain.StandByChangeMaterial(_PickCurtainType(_display.cardInfos[0].rarity, false), true, 0f));
                        }
                        else
                        {
                            objectCurtain.ChangeMaterial(CurtainChanger.CurtainType.RAINBOW, CurtainChanger.CurtainType.RAINBOW);
                        }
                    }
                }
                else
                {
                    // Curtain i reads cardInfos[i].rarity. This stays in range because
                    // _CreateCurtainModel built exactly _gachaCount curtains from cardInfos.Count.
                    // Passing multiple = true makes each curtain get a single type based only on
                    // its card's rarity.
                    for(int i = 0; i < _curtainList.Count; i++)
                    {
                        var objectCurtain = _curtainList[i];
                        StartCoroutine(objectCurtain.StandByChangeMaterial(_PickCurtainType(_display.cardInfos[i].rarity, true), false, _GetCurtainAnimationStartTime(i)));
                    }
                }
            }
        }

        /// <summary>
        /// Destroys everything this controller created. It expects SetUp to have run first, because
        /// _curtainList is still null before that. _dalnomexModelIndex is not reset here and is
        /// reassigned on the next load.
        /// </summary>
        public void Reset()
        {
            foreach (var curtain in _curtainList)
            {
                GameObject.Destroy(curtain.gameObject);
            }
            _curtainList.Clear();

            foreach (var loader in _loaders)
            {
                GameObject.Destroy(loader);
            }
            _loaders.Clear();

            if(_backGround != null)
            {
                GameObject.Destroy(_backGround);
            }
            if (_rainbowStencil != null)
            {
                GameObject.Destroy(_rainbowStencil);
            }
            // Both indices are passed as they stand, so the character index is still -1 here when
            // no card was ever shown.
            CharacterManager.Instance.DestroyCharacter(_dalnomexModelIndex);
            CharacterManager.Instance.DestroyCharacter(_characterModelIndex);
            GameCameraController.Instance.StopAnimationClip(true);
            _characterModelIndex = -1;
        }

        #region model

        /// <summary>
        /// With isResult the camera takes the framing used for the character view, as
        /// PlayAfterCharacterMotion and ChangeChracterModelView request. Otherwise single mode gets
        /// its own close framing and multiple mode uses the origin with no rotation. FOV and light
        /// direction are reset in every case.
        /// </summary>
        private void _SetUpCamera(bool isResult = false)
        {
            if (isResult)
            {
                GameCameraController.Instance.basePosition = new Vector3(0, 0.9f, 6.55f);
                GameCameraController.Instance.baseRotationEulerAngles = new Vector3(0.0f, 180, 0.0f);
            }
            else
            {
                if (_display.IsSingleGacha())
                {
                    GameCameraController.Instance.basePosition = new Vector3(0, 0.95f, 7.32f);
                    GameCameraController.Instance.baseRotationEulerAngles = new Vector3(1.5f, 180, 0.0f);
                }
                else
                {
                    GameCameraController.Instance.basePosition = new Vector3(0, 0, 0);
                    GameCameraController.Instance.baseRotationEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                }
            }
            GameCameraController.Instance.ResetFOV();
            GameLightController.Instance.eulerAngles = new Vector3(0, 180, 0);
        }

        private IEnumerator _CreateModel()
        {
            // Both load callbacks write into this shared flag. A dalnomex failure sends the game
            // to the title scene straight away, and any failure does so again after the wait,
            // skipping motion and voice playback.
            bool loadFailed = false;
            bool backgroundLoadEnd = false;
            StartCoroutine(_CreateBackgroundModel((bool isSuccess) => 
            {
                if (!isSuccess)
                {
                    Debug.LogError("background model load failed.");
                    loadFailed = true;
                }
                backgroundLoadEnd = true;
                return;
            }));

            // Must exist before _CreateCurtainModel adds to it. The curtains are built
            // synchronously while the two model loads run in parallel.
            _curtainList = new List<CurtainController>();
            _CreateCurtainModel();

            bool dalnomexLoadEnd = false;
            // メインとなる生モデルのメイン部分を生成
            StartCoroutine(_CreateDalnomexModel((bool isSuccess) =>
            {
                if (!isSuccess)
                {
                    Debug.LogError("dalnomex model load failed.");
                    DalnomexErrorUtility.ReturnToTitleScene();
                    loadFailed = true;
                }
                dalnomexLoadEnd = true;
            }));

            // すべてのロードの終了を待つ
            yield return new WaitUntil(() =>
            {
                // Each callback sets its done flag on success and on failure alike, so this wait
                // ends once both coroutines have reported.
                return backgroundLoadEnd && dalnomexLoadEnd;
            });

            if (loadFailed)
            {
                Debug.LogError("model load failed.");
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }
            // The entry motion and voice start together only after the background and the dalnomex
            // model with its motion and voice have all loaded.
            MonoBehaviourExtendSingleton<Game3DManager>.Instance.PlayMotionDefine(_dalnomexMotion, _dalnomexModelIndex);
            if (_display.IsSingleGacha())
            {
                // The looping follow-up motion exists only for tiers 1 to 3 in single mode, and
                // only then is it loaded in _CreateDalnomexMotionCache. Playing it in any other case
                // would pass a null motion.
                if (NEED_LP_MOTION_RARITY_TYPE.Contains(_rarityType))
                {
                    StartCoroutine(_StandByDalnomexLpMotion());
                }

                // The special tier also schedules the head impact effect, DALNOMEX_IMPACT_TIME
                // seconds after the entry motion starts.
                if (IsSpecial())
                {
                    StartCoroutine(_StandByDalnomexImpact());
                }
            }
            // 生モデルの演出に合わせて声を再生
            SoundManager.StopVoice();
            SoundManager.PlayVoice(_dalnomexVoice);
        }

        /// <summary>
        /// Waits for the entry motion's full length and then switches to the loop. The switch is
        /// skipped if the screen has moved on to the result view or is no longer active by then.
        /// </summary>
        private IEnumerator _StandByDalnomexLpMotion()
        {
            yield return new WaitForSeconds(_dalnomexMotion.length);
            if(_display.IsResultView() || !_display.IsDisplayActive())
            {
                yield break;
            }
            MonoBehaviourExtendSingleton<Game3DManager>.Instance.PlayMotionDefine(_dalnomexLpMotion, _dalnomexModelIndex);
        }

        /// <summary>
        /// Unlike the loop switch, this applies no active-display check after the delay; it looks
        /// up the head bone through GetDalnomexModel.
        /// </summary>
        private IEnumerator _StandByDalnomexImpact()
        {
            yield return new WaitForSeconds(DALNOMEX_IMPACT_TIME);
            _effectController.PlayDalnomexImpact(GetDalnomexModel().GetHumanBoneTransform(HumanBodyBones.Head).gameObject);   
        }

        /// <summary>
        /// Takes a free model slot and builds the parts from the "dalnomex" character data, body
        /// first and then face. The model load runs through a callback while the motion and voice
        /// loads are awaited one after another. It then waits for the model callback, and reports
        /// success only if the model, the entry motion and the voice are all present. The looping
        /// motion is not part of this check.
        /// </summary>
        private IEnumerator _CreateDalnomexModel(Action<bool> loadEndProcess)
        {
            _dalnomexModelIndex = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex();
            var parts = new List<string>();

            var define = CharacterManager.Instance.GetCharacterDefine();
            var dalnomexData = define.GetCharacterDataByID("dalnomex");
            parts.Add(dalnomexData.body);
            parts.Add(dalnomexData.face);

            bool loadFailed = false;
            bool finishedModelLoad = false;
            CharacterManager.Instance.UpdateModel(_dalnomexModelIndex, parts, (bool success) =>
            {
                if(!success)
                {
                    Debug.LogErrorFormat("Dalnomex model load Fail.", 5f);
                    loadFailed = true;
                }

                // The model is moved and its shadow removed even when the load reported failure,
                // as long as a model controller exists for the slot.
                if (_display.IsSingleGacha())
                {
                    var modelController = TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex);
                    if (modelController != null)
                    {
                        modelController.SetLocalPosition(DALNOMEX_POSITION);
                        modelController.DestroyShadow();
                    }
                }

                finishedModelLoad = true;
            });

            // mainアニメーションをロード
            yield return StartCoroutine(_CreateDalnomexMotionCache());
            yield return StartCoroutine(_CreateDalnomexVoiceCache());

            yield return new WaitWhile(()=> 
            {
                return !finishedModelLoad;
            });

            if (loadFailed || _dalnomexMotion == null || _dalnomexVoice == null)
            {
                if (loadEndProcess != null)
                {
                    loadEndProcess(false);
                }
                yield break;
            }

            if (loadEndProcess != null)
            {
                loadEndProcess(true);
            }
        }

        private IEnumerator _CreateDalnomexVoiceCache()
        {
            string voiceName = null;
            if (_display.IsSingleGacha())
            {
                // The first argument is the multiple flag: false here, and true in the branch
                // below for multiple mode.
                voiceName = DalnomexResourceDefine.Voice.GetGachaAnimationDalnomexAct(false, _rarityType);
            }
            else
            {
                voiceName = DalnomexResourceDefine.Voice.GetGachaAnimationDalnomexAct(true, _rarityType);
            }

            var dalnomexVoiceLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(dalnomexVoiceLoader);
            // Only a successful load assigns _dalnomexVoice; on failure a debug message box is
            // shown instead.
            dalnomexVoiceLoader.LoadMainAsset<AudioClip>(voiceName, (bool isSuccess, AudioClip mainAsset) =>
            {
                if (!isSuccess)
                {
                    DebugManager.DrawDebugMessageBox("Vocie Fail. voice name :" + voiceName, 5f);
                    return;
                }
                _dalnomexVoice = mainAsset;

            });
            yield return new WaitWhile(() => {
                return dalnomexVoiceLoader.IsLoading;
            });
        }

        private IEnumerator _CreateDalnomexMotionCache()
        {
            // Both motions are cleared first, so the null check in _CreateDalnomexModel reflects
            // this load alone.
            _dalnomexMotion = null;
            _dalnomexLpMotion = null;
            string motionName = DalnomexResourceDefine.Motion.GetGachaAnimDalnomexActIn(!_display.IsSingleGacha(), _rarityType);
            var dalnomexMotionloader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(dalnomexMotionloader);
            dalnomexMotionloader.LoadMainAsset<MotionDefine>(motionName, (bool isSuccess, MotionDefine mainAsset) =>
            {
                if (!isSuccess)
                {
                    DebugManager.DrawDebugMessageBox("Motion Fail. motion name :" + motionName, 5f);
                    return;
                }
                _dalnomexMotion = mainAsset;

            });

            // The loop motion loads in parallel with the entry motion, but only in single mode for
            // tiers 1 to 3. Inside this branch !IsSingleGacha() is always false, so the
            // single-mode loop name is requested. Waiting for the loop before the entry loader
            // changes nothing, because both loads are already running.
            if (_display.IsSingleGacha() && NEED_LP_MOTION_RARITY_TYPE.Contains(_rarityType))
            {
                motionName = DalnomexResourceDefine.Motion.GetGachaAnimDalnomexActLp(!_display.IsSingleGacha(), _rarityType);
                var dalnomexLpMotionloader = gameObject.AddComponent<TalsaRa.AssetLoader>();
                _loaders.Add(dalnomexLpMotionloader);
                dalnomexLpMotionloader.LoadMainAsset<MotionDefine>(motionName, (bool isSuccess, MotionDefine mainAsset) =>
                {
                    if (!isSuccess)
                    {
                        DebugManager.DrawDebugMessageBox("Motion Fail. motion name :" + motionName, 5f);
                        return;
                    }
                    _dalnomexLpMotion = mainAsset;

                });
                yield return new WaitWhile(() =>
                {
                    return dalnomexLpMotionloader.IsLoading;
                });
            }

            yield return new WaitWhile(() => {
                return dalnomexMotionloader.IsLoading;
            });
        }
        
        /// <summary>
        /// Loads the dalnomex end entry and end loop motions at the same time and waits until both
        /// loaders finish. ChangeChracterModelView awaits this before loading the character, so
        /// _PlayDalnomexAferMotion has both motions ready. Each field is cleared before its load
        /// and set only on success.
        /// </summary>
        private IEnumerator _CreateDalnomexAfterMotionCache()
        {
            _dalnomexAfterMotion = null;
            var motionloader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(motionloader);
            motionloader.LoadMainAsset<MotionDefine>(DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_IN, (bool isSuccess, MotionDefine mainAsset) =>
            {
                if (!isSuccess)
                {
                    DebugManager.DrawDebugMessageBox("Motion Fail. motion name :" + DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_IN, 5f);
                    return;
                }
                _dalnomexAfterMotion = mainAsset;
            });

            
            _dalnomexAfterLpMotion = null;
            var lpMotionloader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(lpMotionloader);
            lpMotionloader.LoadMainAsset<MotionDefine>(DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_LP, (bool isSuccess, MotionDefine mainAsset) =>
            {
                if (!isSuccess)
                {
                    DebugManager.DrawDebugMessageBox("Motion Fail. motion name :" + DalnomexResourceDefine.Motion.GAHCA_ANIME_DALNOMEX_END_LP, 5f);
                    return;
                }
                _dalnomexAfterLpMotion = mainAsset;
            });
            yield return new WaitWhile(() => {
                return motionloader.IsLoading || lpMotionloader.IsLoading;
            });
        }

        /// <summary>
        /// Plays the end motion with a second argument of 0f, waits its length, then starts the end
        /// loop. The loop is skipped if the display went inactive or the dalnomex model no longer
        /// exists, for instance after Reset destroyed it during the wait.
        /// </summary>
        private IEnumerator _PlayDalnomexAferMotion()
        {
            TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex).PlayMotion(_dalnomexAfterMotion, 0f);
            yield return new WaitForSeconds(_dalnomexAfterMotion.length);
            if (!_display.IsDisplayActive() || !TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.IsExist(_dalnomexModelIndex))
            {
                yield break;
            }
            TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex).PlayMotion(_dalnomexAfterLpMotion);
        }

        /// <summary>
        /// Waits for the prefab and reports failure through endProcess when none arrived. Otherwise
        /// it instantiates the background and replaces its shaders, scales it in multiple mode, and
        /// places a rainbow stencil at the background's position in both modes before reporting
        /// success.
        /// </summary>
        private IEnumerator _CreateBackgroundModel(Action<bool> endProcess)
        {
            var backgroundModelLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(backgroundModelLoader);
            GameObject backgroundPrefab = null;
            backgroundModelLoader.LoadMainAsset<GameObject>(BACK_GROUND_MODEL, (bool isSuccess, GameObject mainAsset) =>
            {
                if (!isSuccess)
                {
                    DebugManager.DrawDebugMessageBox("Background model load Fail.", 5f);
                    return;
                }
                backgroundPrefab = mainAsset;
            });
            yield return new WaitWhile(() =>
            {
                return backgroundModelLoader.IsLoading;
            });

            if (backgroundPrefab == null)
            {
                if (endProcess != null)
                {
                    endProcess(false);
                }
                yield break;
            }

            _backGround = Instantiate(backgroundPrefab);
            Utility.ReplaceMaterialShader(_backGround);

            if (!_display.IsSingleGacha())
            {
                _backGround.transform.localScale = MULTIPLE_BACKGROUND_SCALE;
            }

            var stencil = Instantiate(_rainbowStencilPrefab);
            if(stencil != null)
            {
                _rainbowStencil = stencil.gameObject;
                _rainbowStencil.transform.position = _backGround.transform.position;
            }

            if (endProcess != null)
            {
                endProcess(true);
            }
        }

        /// <summary>
        /// Single mode builds one curtain with effects attached. A non-special tier gets both the
        /// stick and rotating effects; the special tier gets only the stick effect. Because
        /// IsSpecial means tier 4, the tier-4 flag passed in the non-special branch is always
        /// false.
        /// </summary>
        private void _CreateCurtainModel()
        {
            if (_display.IsSingleGacha())
            {
                var curtain = Instantiate(_curtainPrefab);
                Utility.ReplaceMaterialShader(curtain.gameObject);

                if (!IsSpecial())
                {
                    StartCoroutine(_effectController.StickCurtainEffect(curtain.gameObject, _rarityType >= 4));
                    StartCoroutine(_effectController.StickCurtainRotEffect(curtain.gameObject, _rarityType >= 4));
                }
                else
                {
                    StartCoroutine(_effectController.StickCurtainEffect(curtain.gameObject, _rarityType >= 4));
                }

                // アニメーションの上書き
                curtain.SetUpMotion(CurtainController.MotionType.GACHA_SINGLE);
                _curtainList.Add(curtain);
            }
            else
            {
                for(int index = 0; index < _gachaCount; index++)
                {
                    var curtain = Instantiate(_curtainPrefab);

                    Utility.ReplaceMaterialShader(curtain.gameObject);
                    // Curtains are spaced 2.25 apart, from x = 10.125 at index 0 down to -10.125
                    // at index 9, which is symmetric about the origin for ten cards. The instances
                    // have no parent, so the local position is also the world position.
                    curtain.transform.localPosition = new Vector3(10.125f - 2.25f * index, 0, 0);
                    // アニメーションの上書き
                    curtain.SetUpMotion(CurtainController.MotionType.GACHA_MULTIPLE);
                    _curtainList.Add(curtain);
                }
            }
        }

        private IEnumerator _CreateCharacterModel(int cardIndex, Action<bool> loadEndProcess = null)
        {
            // Set before anything is awaited, so a _StandByCharacterMotion still waiting for an
            // earlier card sees the change and stops.
            _cardIndex = cardIndex;
            if (_characterModelIndex < 0)
            {
                _characterModelIndex = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex();
            }
            else
            {
                // 前段で指定したリソースが解放される前に次のモデルのロードリソースの容量を取るため
                // ここでインデックスを変えます。
                int newModelIndex = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetFreeModelIndex();
                MonoBehaviourExtendSingleton<CharacterManager>.Instance.DestroyCharacter(_characterModelIndex);
                _characterModelIndex = newModelIndex;
            }

            // Dresses come from the card first and fall back to the character's defaults. BODY,
            // FACE and HAIR are required, and the load fails at once if any of them is missing.
            CardInfo cardInfo = _display.cardInfos[cardIndex];
            Network.CharacterInfo characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(cardInfo.characterId);

            Dictionary<GameEnum.DressType, string> dresses = new Dictionary<GameEnum.DressType, string>();
            AddDresses(dresses, cardInfo, characterInfo);

            string bodyResourceId;
            string faceResourceId;
            string hairResourceId;

            if(!dresses.TryGetValue(GameEnum.DressType.BODY, out bodyResourceId) || !dresses.TryGetValue(GameEnum.DressType.FACE, out faceResourceId) || !dresses.TryGetValue(GameEnum.DressType.HAIR, out hairResourceId))
            {
                Debug.LogError("dress info load faild.");
                if (loadEndProcess != null)
                {
                    loadEndProcess(false);
                }
                yield break;
            }
            
            // Accessories are optional and are collected in the order head, face, hand. Each is
            // added only if it resolved, so the array can hold zero to three entries.
            List<string> acceList = new List<string>();
            string acceHeadResourceId;
            if (dresses.TryGetValue(GameEnum.DressType.ACCE_HEAD, out acceHeadResourceId))
            {
                acceList.Add(acceHeadResourceId);
            }
            string acceFaceResourceId;
            if (dresses.TryGetValue(GameEnum.DressType.ACCE_FACE, out acceFaceResourceId))
            {
                acceList.Add(acceFaceResourceId);
            }
            string acceHandResourceId;
            if (dresses.TryGetValue(GameEnum.DressType.ACCE_HAND, out acceHandResourceId))
            {
                acceList.Add(acceHandResourceId);
            }
            var accessaries = new string[acceList.Count];
            for (int i = 0; i < acceList.Count; i++)
            {
                accessaries[i] = acceList[i];
            }

            bool loadFailed = false;
            bool finishedModelLoad = false;
            CharacterManager.Instance.UpdateHumanModel(_characterModelIndex, bodyResourceId, faceResourceId, hairResourceId, accessaries, (bool success) =>
            {
                if (!success)
                {
                    DebugManager.DrawDebugMessageBox("Character model load Fail.", 5f);
                    loadFailed = true;
                }
                // The look target is set inside the callback even when the model load failed.
                var cameraTransform = GameCameraController.Instance.GetActiveCameraTransform();
                MonoBehaviourExtendSingleton<CharacterManager>.Instance.SetCharacterLookTarget(_characterModelIndex, cameraTransform, 1f);
                finishedModelLoad = true;
            });

            _characterMotion = null;
            _beforeCharacterMotion = null;
            string rareMotionName = DalnomexResourceDefine.Motion.GAHCA_ANIME_RARE;
            string motionName = DalnomexResourceDefine.Motion.GetDressingMotion(cardInfo.characterId, GameEnum.DressReactionType.LOVE);

            var beforeCharacterMotionLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(beforeCharacterMotionLoader);
            // Rarity 4 and above also loads the rare pre-motion and moves the camera to the
            // origin. This uses the card's own rarity, not _rarityType.
            if (cardInfo.rarity >= 4)
            {
                GameCameraController.Instance.basePosition = new Vector3(0, 0, 0);
                GameCameraController.Instance.baseRotationEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                beforeCharacterMotionLoader.LoadMainAsset<MotionDefine>(rareMotionName, (bool isSuccess, MotionDefine mainAsset) =>
                {
                    if (!isSuccess)
                    {
                        Debug.LogErrorFormat("Motion Fail.", 5f);
                        // On failure the loader is destroyed and its variable set to null, so the
                        // wait below stops checking it. _beforeCharacterMotion then stays null,
                        // and the card falls back to playing its main motion directly.
                        GameObject.Destroy(beforeCharacterMotionLoader);
                        beforeCharacterMotionLoader = null;
                        return;
                    }
                    _beforeCharacterMotion = mainAsset;
                });
            }

            var characterMotionLoader = gameObject.AddComponent<TalsaRa.AssetLoader>();
            _loaders.Add(characterMotionLoader);
            characterMotionLoader.LoadMainAsset<MotionDefine>(motionName, (bool isSuccess, MotionDefine mainAsset) =>
            {
                if (!isSuccess)
                {
                    Debug.LogErrorFormat("Motion Fail.", 5f);
                    GameObject.Destroy(characterMotionLoader);
                    characterMotionLoader = null;
                    return;
                }
                _characterMotion = mainAsset;
            });

            yield return new WaitWhile(() =>
            {
                // Waits for the model callback and for each loader that still exists to finish.
                return !finishedModelLoad || (beforeCharacterMotionLoader != null && beforeCharacterMotionLoader.IsLoading) || (characterMotionLoader != null && characterMotionLoader.IsLoading);
            });

            // Only a failed model or a missing main motion counts as failure; a missing rare
            // pre-motion just selects the branch below without it.
            if (loadFailed || _characterMotion == null)
            {
                if (loadEndProcess != null)
                {
                    loadEndProcess(false);
                }
                yield break;
            }

            // The rare path plays the pre-motion and the parts impact effect, and defers the main
            // motion to _StandByCharacterMotion. The other path plays the main motion and the
            // dalnomex end motion at once and moves the dalnomex model to the origin.
            if (_beforeCharacterMotion != null)
            {
                Game3DManager.Instance.PlayMotionDefine(_beforeCharacterMotion, _characterModelIndex);
                var character = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_characterModelIndex);
                StartCoroutine(_effectController.StandByCharacterPartsImpact(character));
                StartCoroutine(_StandByCharacterMotion());
            }
            else
            {
                _PlayCharacterMotion(characterInfo.characterId);
                StartCoroutine(_PlayDalnomexAferMotion());
                MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex).SetLocalPosition(Vector3.zero);
            }

            if (loadEndProcess != null)
            {
                loadEndProcess(true);
            }
        }

        /// <summary>
        /// Runs the stored callback first, then plays the motion loaded in _CreateCharacterModel,
        /// then plays the talk voice whose name is derived from the character id.
        /// </summary>
        private void _PlayCharacterMotion(string characterId)
        {
            if (_charaApprProcess != null)
            {
                _charaApprProcess();
            }
            Game3DManager.Instance.PlayMotionDefine(_characterMotion, _characterModelIndex);
            string voiceName = DalnomexResourceDefine.Voice.GetGachaAnimationCharacter(characterId);
            TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_characterModelIndex).PlayTalk(voiceName);
        }

        /// <summary>
        /// Remembers the card and raises the waiting flag, then waits 1.7 s. Example: card 0 is
        /// rare and ChangeChracterModelView(1) runs within 1.7 s, so _cardIndex becomes 1 and this
        /// coroutine ends without playing. If PlayAfterCharacterMotion was called during the wait,
        /// the cleared flag stops it the same way.
        /// </summary>
        private IEnumerator _StandByCharacterMotion()
        {
            int prevCardIndex = _cardIndex;
            _isCharacterMotionWaiting = true;
            yield return new WaitForSeconds(1.7f);
            if (prevCardIndex != _cardIndex || !_isCharacterMotionWaiting)
            {
                yield break;
            }
            PlayAfterCharacterMotion();
        }

        /// <summary>
        /// Can be called from outside before the 1.7 s delay ends. It switches to the result
        /// camera, plays the current card's character motion and voice, starts the dalnomex end
        /// motions and moves that model to the origin. Clearing the flag last keeps the pending
        /// _StandByCharacterMotion from repeating all of this.
        /// </summary>
        public void PlayAfterCharacterMotion()
        {
            GameCameraController.Instance.StopAnimationClip(true);
            _SetUpCamera(true);
            var cardInfo = _display.cardInfos[_cardIndex];
            _PlayCharacterMotion(cardInfo.characterId);
            StartCoroutine(_PlayDalnomexAferMotion());
            TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex).SetLocalPosition(Vector3.zero);
            _isCharacterMotionWaiting = false;
        }

        /// <summary>
        /// Adds each of the six dress types at most once. Dictionary.Add throws on a key that is
        /// already present, so the dictionary passed in must not already hold any of these types.
        /// </summary>
        public void AddDresses(Dictionary<GameEnum.DressType, string> dresses, CardInfo cardInfo, Network.CharacterInfo characterInfo)
        {
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.BODY);
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.FACE);
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.HAIR);
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.ACCE_HEAD);
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.ACCE_FACE);
            _AddDress(dresses, cardInfo, characterInfo, GameEnum.DressType.ACCE_HAND);
        }

        /// <summary>
        /// The card's own dress id is tried first, with the character's default dress of the same
        /// type as a fallback. The type is left out when neither resolves to a DressInfo.
        /// </summary>
        private void _AddDress(Dictionary<GameEnum.DressType, string> dresses, CardInfo cardInfo, Network.CharacterInfo characterInfo, GameEnum.DressType dressType)
        {
            var dressInfo = _GetDressInfo(cardInfo.dresses.GetDressId(dressType));
            dressInfo = dressInfo == null ? _GetCharacterDress(characterInfo, dressType) : dressInfo;
            if (dressInfo != null)
            {
                dresses.Add(dressType, dressInfo.resourceId);
            }
        }

        /// <summary>
        /// Reads the character's default dress id for each of the six known types; any other type
        /// gives null.
        /// </summary>
        private Network.DressInfo _GetCharacterDress(Network.CharacterInfo characterInfo, GameEnum.DressType dressType)
        {
            switch (dressType)
            {
                case GameEnum.DressType.BODY:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.BODY));
                case GameEnum.DressType.FACE:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.FACE));
                case GameEnum.DressType.HAIR:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.HAIR));
                case GameEnum.DressType.ACCE_HEAD:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.ACCE_HEAD));
                case GameEnum.DressType.ACCE_FACE:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.ACCE_FACE));
                case GameEnum.DressType.ACCE_HAND:
                    return _GetDressInfo(characterInfo.dresses.GetDressId(GameEnum.DressType.ACCE_HAND));
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Maps the top rarity to a tier, with Range(0, 100) drawing 0 to 99. Rarity 2 gives tier
        /// 1. Rarity 3 gives tier 1 for 0 to 9 (10%), tier 2 for 10 to 79 (70%) and tier 3 for 80
        /// to 99 (20%). Rarity 4 splits 50/50 between tiers 3 and 4, and every other value gives
        /// tier 1. Example: rarity 3 with a draw of 75 gives tier 2.
        /// </summary>
        private int _PickRarityType(int rarity)
        {
            switch (rarity)
            {
                case 2:
                    {
                        return 1;
                    }
                case 3:
                    {
                        int result = UnityEngine.Random.Range(0, 100);

                        if (result < 10)
                        {
                            return 1;
                        }
                        else if (result < 80)
                        {
                            return 2;
                        }
                        else
                        {
                            return 3;
                        }
                    }
                case 4:
                    {
                        int result = UnityEngine.Random.Range(0, 100);
                        if (result < 50)
                        {
                            return 3;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                default:
                    {
                        return 1;
                    }
            }

        }

        /// <summary>
        /// Returns two curtain types. b is the base colour for the rarity, while a is set only in
        /// single mode, from _rarityType and sometimes by a random draw. Example: rarity 3, tier 2,
        /// draw 69 gives SILVER then GOLD; rarity 4, tier 3, draw 85 gives RAINBOW and RAINBOW.
        /// </summary>
        private CurtainTypeSet _PickCurtainType(int rarity, bool multiple)
        {
            CurtainChanger.CurtainType a = CurtainChanger.CurtainType.NONE;
            CurtainChanger.CurtainType b = CurtainChanger.CurtainType.NONE;
            int result;

            switch (rarity)
            {
                case 1:
                    {
                        if (!multiple)
                        {
                            switch (_rarityType)
                            {
                                case 1:
                                    {
                                        a = CurtainChanger.CurtainType.NORMAL;
                                        break;
                                    }
                                case 2:
                                    {
                                        a = CurtainChanger.CurtainType.NORMAL;
                                        break;
                                    }
                                default:
                                    {
                                        a = CurtainChanger.CurtainType.NORMAL;
                                        break;
                                    }
                            }
                        }
                        b = CurtainChanger.CurtainType.NORMAL;
                        break;
                    }
                case 2:
                    {
                        if (!multiple)
                        {
                            switch (_rarityType)
                            {
                                case 1:
                                    {
                                        a = CurtainChanger.CurtainType.SILVER;
                                        break;
                                    }
                                case 2:
                                    {
                                        a = CurtainChanger.CurtainType.SILVER;
                                        break;
                                    }
                                default:
                                    {
                                        a = CurtainChanger.CurtainType.SILVER;
                                        break;
                                    }
                            }
                        }
                        b = CurtainChanger.CurtainType.SILVER;
                        break;
                    }
                case 3:
                    {
                        if (!multiple)
                        {
                            switch (_rarityType)
                            {
                                case 1:
                                    {
                                        a = CurtainChanger.CurtainType.SILVER;
                                        break;
                                    }
                                case 2:
                                    {
                                        result = UnityEngine.Random.Range(0, 100);

                                        if (result < 70)
                                        {
                                            a = CurtainChanger.CurtainType.SILVER;
                                        }
                                        else
                                        {
                                            a = CurtainChanger.CurtainType.GOLD;
                                        }

                                        break;
                                    }
                                case 3:
                                    {
                                        a = CurtainChanger.CurtainType.GOLD;
                                        break;
                                    }
                                default:
                                    {
                                        a = CurtainChanger.CurtainType.GOLD;
                                        break;
                                    }
                            }
                        }
                        b = CurtainChanger.CurtainType.GOLD;
                        break;
                    }
                case 4:
                    {
                        if (!multiple)
                        {
                            switch (_rarityType)
                            {
                                case 2:
                                    {
                                        a = CurtainChanger.CurtainType.GOLD;
                                        break;
                                    }
                                case 3:
                                    {
                                        result = UnityEngine.Random.Range(0, 100);

                                        if (result < 80)
                                        {
                                            a = CurtainChanger.CurtainType.GOLD;
                                        }
                                        else
                                        {
                                            a = CurtainChanger.CurtainType.RAINBOW;
                                        }

                                        break;
                                    }
                                case 4:
                                    {
                                        a = CurtainChanger.CurtainType.RAINBOW;
                                        break;
                                    }
                                default:
                                    {
                                        a = CurtainChanger.CurtainType.RAINBOW;
                                        break;
                                    }
                            }
                        }
                        b = CurtainChanger.CurtainType.RAINBOW;
                        break;
                    }
                default:
                    {
                        a = CurtainChanger.CurtainType.NORMAL;
                        b = CurtainChanger.CurtainType.NORMAL;
                        break;
                    }
            }

            // When a was never set, which happens in multiple mode, b moves into a and b becomes
            // NONE, so each such curtain gets one type.
            if(a == CurtainChanger.CurtainType.NONE)
            {
                a = b;
                b = CurtainChanger.CurtainType.NONE;
            }
            var set = new CurtainTypeSet(a, b);
  
            return set;       
        }

        /// <summary>
        /// True only for tier 4, given the contents of CURTAIN_STOP_RARITY_TYPE.
        /// </summary>
        public bool IsSpecial()
        {
            return CURTAIN_STOP_RARITY_TYPE.Contains(_rarityType);
        }

        /// <summary>
        /// Looks up the model by _dalnomexModelIndex each time it is called; _StandByDalnomexImpact
        /// uses it to find the head bone.
        /// </summary>
        public CharacterModelController GetDalnomexModel()
        {
            return MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_dalnomexModelIndex);
        }

        /// <summary>
        /// A null or empty id returns null without querying the master data.
        /// </summary>
        private Network.DressInfo _GetDressInfo(string dressId)
        {
            if (string.IsNullOrEmpty(dressId))
            {
                return null;
            }
            return DalnomexDataManager.GetMaster().GetDressInfo(dressId);
        }
        #endregion

        /// <summary>
        /// Moves to the character view for cardIndex. It needs _curtainList from SetUp, and each
        /// call destroys all curtains and creates one new curtain with its curtain part removed. It
        /// then sets the result camera, stops effects, and awaits the dalnomex end motions before
        /// the character load, which reads them.
        /// </summary>
        public IEnumerator ChangeChracterModelView(int cardIndex, Action charaApprProcess)
        {
            _charaApprProcess = charaApprProcess;
            GameCameraController.Instance.StopAnimationClip(true);
            foreach (var curtain in _curtainList)
            {
                GameObject.Destroy(curtain.gameObject);
            }
            _curtainList.Clear();

            var curtainController = Instantiate(_curtainPrefab);
            Utility.ReplaceMaterialShader(curtainController.gameObject);
            curtainController.RemoveCurtainPart();
            _curtainList.Add(curtainController);

            GameCameraController.Instance.StopAnimationClip(true);
            _SetUpCamera(true);

            _effectController.StopEffects();
            yield return StartCoroutine(_CreateDalnomexAfterMotionCache());
            yield return StartCoroutine(_CreateCharacterModel(cardIndex));
        }

        /// <summary>
        /// Returns null until _CreateCharacterModel has taken a slot, and again after Reset sets
        /// the index back to -1.
        /// </summary>
        public CharacterModelController GetCharacterModel()
        {
            if (_characterModelIndex >= 0)
            {
                return TalsaRa.MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetCharacterModel(_characterModelIndex);
            }

            return null;
        }
    }
}

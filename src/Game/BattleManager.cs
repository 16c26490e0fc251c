/*
 * Runs one battle scene from loading to leaving. Start waits for the battle UI and builds the
 * battle data through BattleInfoProvider, then sets up players and UI. BattleLoop then preloads
 * assets, builds the stage and party, plays the opening and runs one BattleWave component per wave
 * until the battle ends or no ally is alive. EndBattle then reports the result and requests the
 * home scene. Auto mode and speed are read from and written to the local setting held by
 * DalnomexDataManager. Execute data is saved as each wave starts and again once the loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dalnomex.Api;
using Game.Log;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
    public partial class BattleManager : TalsaRa.MonoBehaviourExtendSingleton<BattleManager>
    {
        public BattleUserPlayer userPlayerPrefab;
        public BattleComputerPlayer computerPlayerPrefab;
        /// <summary>
        /// Holds both the fixed data (setup, waves, characters) and the execute data (live state)
        /// for the current battle. It stays null until InitializeData copies it from the builder,
        /// so most properties below check it first.
        /// </summary>
        private BattleInfo _battleInfo;
        [SerializeField]
        private BattleStage _stage;
        /// <summary>
        /// Backing store for _battleInfoBuilder, filled on first access.
        /// </summary>
        private BattleInfoProvider _battleInfoBuilderCache;
        private BattleVoice _voice;
        /// <summary>
        /// Filled by Initialize, with the user player first and the computer player second, and
        /// passed to every BattleWave.
        /// </summary>
        private List<BattlePlayerBase> _players;
        /// <summary>
        /// The BattleWave component for the wave now running. BattleLoop adds a fresh one per wave
        /// and destroys it afterward.
        /// </summary>
        private BattleWave _wave;
        private BattleBGM _bgm;
        /// <summary>
        /// Index into fixedInfo.characters of the character the opening plays on. It is random per
        /// battle and forced to 0 in the tutorial.
        /// </summary>
        private int _mainCharacterIndex;
        /// <summary>
        /// Captured from the wave when the battle ends, so DontDestroy3DObjects can also load that
        /// skill's asset bundle.
        /// </summary>
        private string _lastPlayedSkillResourceId;

        #region api
        private BattleApiRequester _apiRequester;
        #endregion

        public BattleFixedInfo battleFixedInfo
        {
            get
            {
                if (_battleInfo != null)
                {
                    return _battleInfo.fixedInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// Falls back to STORY while no data is loaded, so isTutorial, isArena and isTower are all
        /// false before InitializeData finishes.
        /// </summary>
        public GameEnum.BattleType battleType
        {
            get
            {
                if (_battleInfo != null && _battleInfo.fixedInfo != null)
                {
                    return _battleInfo.fixedInfo.situation.battleType;
                }
                return GameEnum.BattleType.STORY;
            }
        }

        public bool isTutorial
        {
            get
            {
                return battleType == GameEnum.BattleType.TUTORIAL;
            }
        }

        public bool isArena
        {
            get
            {
                return battleType == GameEnum.BattleType.ARENA;
            }
        }

        public bool isTower
        {
            get
            {
                return battleType == GameEnum.BattleType.TOWER;
            }
        }

        /// <summary>
        /// Reads the live execute data, so it reflects the wave now running. hasBigBossBattle
        /// instead asks the fixed data whether any big boss exists in the battle.
        /// </summary>
        public bool isBigBossBattle
        {
            get
            {
                return _battleInfo != null && _battleInfo.executeInfo != null && _battleInfo.executeInfo.hasBigBoss;
            }
        }

        public bool hasBigBossBattle
        {
            get
            {
                return battleFixedInfo != null && battleFixedInfo.HasBigBoss();
            }
        }

        /// <summary>
        /// Auto is off whenever there is no fixed data or the situation forbids auto mode. Tower
        /// battles keep their own flag, gameAutoTower, apart from gameAuto, and SetAuto writes to
        /// the same split.
        /// </summary>
        public bool isAuto
        {
            get
            {
                if (battleFixedInfo == null)
                {
                    return false;
                }
                if (!battleFixedInfo.situation.canAutoMode)
                {
                    return false;
                }
                if (battleFixedInfo != null && battleFixedInfo.situation != null && battleFixedInfo.situation.battleType == GameEnum.BattleType.TOWER)
                {
                    return DalnomexDataManager.GetLocalSetting().gameAutoTower;
                }
                return DalnomexDataManager.GetLocalSetting().gameAuto;
            }
        }

        public int speedIndex
        {
            get
            {
                return DalnomexDataManager.GetLocalSetting().gameSpeed;
            }
        }

        /// <summary>
        /// ClampIndex keeps the saved index inside BATTLE_SPEED. For example, with a three-entry
        /// table a saved index of 5 picks entry 2, and a negative index picks entry 0.
        /// </summary>
        public float speed
        {
            get
            {
                return BattleDefine.BATTLE_SPEED[NGUIMath.ClampIndex(speedIndex, BattleDefine.BATTLE_SPEED.Length)];
            }
        }

        public bool skipAttackAnimations
        {
            get
            {
                return !DalnomexDataManager.GetLocalSetting().enableAttackEffect;
            }
        }

        public bool skipOpeningAnimations
        {
            get
            {
                return !DalnomexDataManager.GetLocalSetting().enableMetamorphoseScene;
            }
        }

        public bool hasNextTurn
        {
            get
            {
                return BattleUtility.HasNextTurn(_battleInfo.executeInfo, _battleInfo.fixedInfo);
            }
        }

        public BattleStage stage
        {
            get
            {
                return _stage;
            }
        }

        /// <summary>
        /// Created on first use through WeakAddComponent on this object and cached, so every caller
        /// shares one provider and its built Info.
        /// </summary>
        private BattleInfoProvider _battleInfoBuilder
        {
            get
            {
                return _battleInfoBuilderCache != null
                    ? _battleInfoBuilderCache
                    : _battleInfoBuilderCache = TalsaRa.MonoBehaviourExtend.WeakAddComponent<BattleInfoProvider>(this);
            }
        }

        public bool IsResumeBattle
        {
            get
            {
                return _battleInfoBuilder != null && _battleInfoBuilder.IsResumeBattle;
            }
        }

        public int currentWaveEnemyCount
        {
            get
            {
                return (_battleInfo != null && _battleInfo.executeInfo != null) ? _battleInfo.executeInfo.GetEnemyCharacter(0).Count : 0;
            }
        }

        public int currentWaveIndex
        {
            get
            {
                return (_battleInfo != null && _battleInfo.executeInfo != null) ? _battleInfo.executeInfo.currentWaveIndex: 0;
            }
        }

        /// <summary>
        /// Returns null when no data or wave list exists, or when currentWaveIndex has run past the
        /// list. _SelectBGM relies on that null to fall through to its later rules.
        /// </summary>
        public BattleWaveInfo currentWave
        {
            get
            {
                if (_battleInfo == null || _battleInfo.fixedInfo == null || _battleInfo.fixedInfo.waves == null)
                {
                    return null;
                }
                if (_battleInfo.fixedInfo.waves.Count <= currentWaveIndex)
                {
                    return null;
                }
                return _battleInfo.fixedInfo.waves[currentWaveIndex];
            }
        }

        public int battleWaveCount
        {
            get
            {
                return battleFixedInfo == null ? 0 : battleFixedInfo.waves.Count;
            }
        }

        /// <summary>
        /// Compares the next index to the wave count. For example, index 2 of 3 waves gives 3 &gt;=
        /// 3, so it is the last wave. With no fixed data the count is 0, so this is true.
        /// </summary>
        public bool isLastWave
        {
            get { return currentWaveIndex + 1 >= battleWaveCount; }
        }

        /// <summary>
        /// Lazily added and cached like _battleInfoBuilder. EndBattle and Start both go through
        /// this property, so they share its IsBattleEndRequested state.
        /// </summary>
        public BattleApiRequester apiRequester
        {
            get
            {
                return _apiRequester != null
                    ? _apiRequester
                    : _apiRequester = TalsaRa.MonoBehaviourExtend.WeakAddComponent<BattleApiRequester>(this);
            }
        }

        protected override void OnAwake()
        {
        }

        /// <summary>
        /// Start is a coroutine so it can spread setup over frames. It first blacks out the screen
        /// and hides the header, then frees memory, then waits for the battle UI.
        /// </summary>
        private IEnumerator Start()
        {
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.SetFadeSpriteColor(Color.black, false);
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().Hide();

            // A full collection runs first and a frame passes before UnloadUnusedAssets, so assets
            // held only by collected objects can be released.
            GC.Collect();
            yield return 0;
            Resources.UnloadUnusedAssets();
            Loading.AssetLoadingManager.isEnable = true;
            // Polls the singleton's raw _instance field each frame until the battle UI manager
            // exists. Everything after this line calls into it.
            while (TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>._instance == null)
            {
                yield return null;
            }

            yield return StartCoroutine(this.InitializeData());
            // If the builder produced no data, the battle never starts: no players, UI setup or
            // BattleLoop.
            if (this._battleInfo == null)
            {
                yield break;
            }

            this.Initialize();

            // The state log is sent only for a fresh battle. A resumed one skips it.
            if (!IsResumeBattle && apiRequester != null)
            {
                apiRequester.SendStateOptionLog(_battleInfo);
            }

            StartCoroutine(this.BattleLoop());
        }

        /// <summary>
        /// Tutorial battles report success without writing anything.
        /// </summary>
        public bool SaveExecuteData()
        {
            if (isTutorial)
            {
                return true;
            }
            return _battleInfo != null && _battleInfo.SaveExecuteData();
        }

        public bool SaveFixedData()
        {
            return _battleInfo != null && _battleInfo.SaveFixedData();
        }

        public void SaveLocalSetting()
        {
            if (DalnomexDataManager.GetLocalSetting() != null)
            {
                DalnomexDataManager.SaveLocalSetting();
            }
        }

        /// <summary>
        /// Advances the user's tutorial to step + 1 on the server and reports whether that worked.
        /// With no user, no tutorial record, or a cleared tutorial, it reports true without any
        /// request.
        /// </summary>
        private IEnumerator TryTutorialProceed(Action<bool> onComplete = null)
        {
            if (DalnomexDataManager.GetUser() == null || DalnomexDataManager.GetUser().tutorial == null)
            {
                onComplete.InvokeSafe(true);
                yield break;
            }
            Network.UserTutorialInfo tutorial = DalnomexDataManager.GetUser().tutorial;
            if (tutorial.isCleared)
            {
                onComplete.InvokeSafe(true);
                yield break;
            }

            var stepConnection = new Network.TutorialProceedConnection(tutorial.tutorialId, tutorial.step + 1, string.Empty, string.Empty);
            yield return stepConnection;
            onComplete.InvokeSafe(stepConnection.IsSuccess);
        }

        /// <summary>
        /// Must finish before Initialize, which reads _battleInfo. Fixed data is saved right after
        /// the build, before any tutorial step is sent.
        /// </summary>
        IEnumerator InitializeData()
        {
            yield return StartCoroutine(_battleInfoBuilder.BuildBattleDataCoroutine());
            _battleInfo = _battleInfoBuilder.Info;

            SaveFixedData();

            // Only a fresh tutorial battle moves the tutorial forward. At step 3 no request is
            // sent. If the request fails, the resume data is dropped and the game goes back to the
            // title scene.
            if (isTutorial && !_battleInfoBuilder.IsResumeBattle)
            {
                if (DalnomexDataManager.GetUser() != null && DalnomexDataManager.GetUser().tutorial != null && DalnomexDataManager.GetUser().tutorial.step == 3)
                {
                    yield break;
                }

                yield return TryTutorialProceed(isSuccess =>
                {
                    if (!isSuccess)
                    {
                        DalnomexDataManager.ClearBattleResumeData();
                        DalnomexErrorUtility.ReturnToTitleScene();
                    }
                });
            }
        }

        /// <summary>
        /// The popup director is set up before the players so that its menu-close and dropout
        /// handlers are hooked first. Players are added in a fixed order: user, then computer.
        /// </summary>
        private void Initialize()
        {
            this._voice = gameObject.WeakAddComponent<BattleVoice>();
            BattleCharacterModelManager.Setup(gameObject);

            InitializePopupDirector();

            _players = new List<BattlePlayerBase>();
            InitializeUserPlayer();
            InitializeComputerPlayer();

            // The int overload of Random.Range excludes the upper bound, so the result is a valid
            // index from 0 to count - 1.
            _mainCharacterIndex = UnityEngine.Random.Range(0, _battleInfo.fixedInfo.characters.Count);
            if (isTutorial)
            {
                _mainCharacterIndex = 0;
            }

            InitializeAutoMode();

            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetAutoButton().Initialize(_battleInfo.fixedInfo.situation.canAutoMode);
            // The button click forwards the current isAuto value to targeting. The value is read
            // when the click happens, not when the handler is set.
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetAutoButton().onClick = delegate
            {
                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.Targeting.OnAutoMode(isAuto);
            };
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().SpeedButton.Initialize();
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetOrderController().IsCountableBattle = _battleInfo.fixedInfo.situation.isTurnCountBattle;
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetAnimationButton().Initialize(true);
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().SetWaveCountVisibility(false);
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().DamageCounter.SetVisible(BattleManager.Instance.hasBigBossBattle);
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.HideHeaderAndFooter();

        }

        /// <summary>
        /// Runs only for a battle at turn 0, so a resumed mid-battle session keeps its auto state.
        /// When gameAutoKeep is off, auto is turned off and the setting is saved at once. The
        /// screen may sleep only when auto is off.
        /// </summary>
        private void InitializeAutoMode()
        {
            if (DalnomexDataManager.GetLocalSetting() == null)
            {
                return;
            }
            if (_battleInfo == null || _battleInfo.executeInfo == null)
            {
                return;
            }
            if (_battleInfo.executeInfo.turnCount != 0)
            {
                return;
            }

            if (!DalnomexDataManager.GetLocalSetting().gameAutoKeep)
            {
                SetAuto(false);
                DalnomexDataManager.SaveLocalSetting();
            }

            Screen.sleepTimeout = (!isAuto) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
        }
        
        /// <summary>
        /// RefreshBattleSpeed is hooked to menu close so the saved speed is applied again after the
        /// menu. DoDropout is hooked to the dropout action.
        /// </summary>
        private void InitializePopupDirector()
        {
            TalsaRa.MonoBehaviourExtendSingleton<BattlePopupDirector>.Instance.Initialize(_battleInfo.fixedInfo, _battleInfo.executeInfo);
            TalsaRa.MonoBehaviourExtendSingleton<BattlePopupDirector>.Instance.onCloseMenu += RefreshBattleSpeed;
            TalsaRa.MonoBehaviourExtendSingleton<BattlePopupDirector>.Instance.onDropout += DoDropout;
        }

        private void InitializeUserPlayer()
        {
            BattleUserPlayer player = Instantiate(userPlayerPrefab);
            InitializePlayer(player);
        }

        private void InitializeComputerPlayer()
        {
            BattleComputerPlayer player = Instantiate(computerPlayerPrefab);
            InitializePlayer(player);
        }

        /// <summary>
        /// Each player becomes a child of this object, joins _players, and gets the battle data
        /// before OnInitialize runs.
        /// </summary>
        private void InitializePlayer(BattlePlayerBase player)
        {
            AddChildWithLocalTransform(player.gameObject);

            _players.Add(player);
            player.SetBattleData(_battleInfo);
            player.OnInitialize();
        }

        /// <summary>
        /// Started without waiting on the first wave. It fetches motions, effects, sounds, models
        /// and voices counted from the execute wave info's waveCount, while play continues.
        /// </summary>
        private IEnumerator LazyDownloadAssets()
        {
            yield return TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.PreDownloadMotions(_battleInfo.fixedInfo, _battleInfo.executeInfo.waveInfo.waveCount, false);
            yield return TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.PreDownloadEffectsAndSes(_battleInfo.fixedInfo);
            yield return TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.PreDownload3DModels(_battleInfo.fixedInfo, _battleInfo.executeInfo.waveInfo.waveCount, _battleInfo.fixedInfo.waves.Count);
            yield return TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.PreDownloadVoices(_battleInfo.fixedInfo);
        }

        /// <summary>
        /// Unity calls this with false when the app comes back to the foreground. Only that case
        /// goes on to OnResumeBattle.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {
                return;
            }
            OnResumeBattle(false);
        }

        /// <summary>
        /// Opens the header menu when play resumes. Nothing opens in the tutorial, with no execute
        /// data, when no ally is alive, or when the battle is past START and no enemy is alive.
        /// BattleLoop also gives this method to the first wave of a resumed battle. A true argument
        /// skips it.
        /// </summary>
        private void OnResumeBattle(bool playAny)
        {
            if (playAny)
            {
                return;
            }
            if (isTutorial)
            {
                return;
            }
            if (_battleInfo == null || _battleInfo.executeInfo == null)
            {
                return;
            }

            if (!_battleInfo.executeInfo.HasAliveAlly(0))
            {
                return;
            }
            if (_battleInfo.executeInfo.battleState != GameEnum.BattleState.START && !_battleInfo.executeInfo.HasAliveEnemy(0))
            {
                return;
            }
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().OnClickMenu();
        }

        /// <summary>
        /// Set as each wave's turn-end callback. It reselects and plays the BGM, since a big boss
        /// or boss wave can change the choice. It completes at once when the battle has ended or
        /// there is no wave info.
        /// </summary>
        private void OnWaveTurnEnd(Action<bool> onComplete)
        {

            if (_battleInfo == null || _battleInfo.executeInfo == null || _battleInfo.executeInfo.battleState == GameEnum.BattleState.END)
            {
                onComplete.InvokeSafe(true);
                return;
            }
            if (_battleInfo.executeInfo.waveInfo == null)
            {
                onComplete.InvokeSafe(true);
                return;
            }

            StartCoroutine(_OnWaveTurnEnd(onComplete));
        }

        private IEnumerator _OnWaveTurnEnd(Action<bool> onComplete)
        {
            yield return StartCoroutine(_PlayBGM(_SelectBGM()));
            onComplete.InvokeSafe(true);
        }

        /// <summary>
        /// Asks the server to remove the API cache key. A null response counts as failure.
        /// </summary>
        private IEnumerator _RemoveApicache(Action<bool> onRemove)
        {
            var conn = new Network.ApicachekeyRemoveConnection(dto => dto != null);
            yield return conn;
            onRemove.InvokeSafe(conn.IsSuccess);
        }

        /// <summary>
        /// A battle saved as already ended skips waves entirely. The wave is set up, only the stage
        /// and party are loaded, and EndBattle runs without a screenshot, so the plain loading
        /// screen is shown.
        /// </summary>
        private IEnumerator BattleLoop()
        {
            if (_battleInfo.executeInfo != null && _battleInfo.executeInfo.battleState == GameEnum.BattleState.END)
            {
                _battleInfo.executeInfo.InitializeWave();
                yield return StartCoroutine(LoadResultSetOnly());
                yield return StartCoroutine(EndBattle(false));
                yield break;
            }

            // The fixed-info log line is written inside the scope from StartEncrypt, which closes
            // as soon as that single call returns.
            using (LoggerManager.StartEncrypt())
            {
                BattleLogger.Log(BattleStringUtility.CreateFixedInfoLog(battleFixedInfo));
            }
            yield return StartCoroutine(PreDownloadAll());
            yield return StartCoroutine(Load());

            bool removeSuccess = false;
            yield return StartCoroutine(_RemoveApicache(isSuccess =>
            {
                removeSuccess = isSuccess;
            }));
            // If the cache key cannot be removed, the battle does not start and the game returns
            // to the title scene.
            if (!removeSuccess)
            {
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }

            RefreshBattleSpeed();

            this.UpdateRewardCounts(false);

            // The opening plays only for a fresh battle (state START) with transform scenes
            // enabled. BGM starts before the loading screen hides, so sound is already up when the
            // opening shows.
            if (!skipOpeningAnimations && _battleInfo.executeInfo.battleState == GameEnum.BattleState.START)
            {
                yield return StartCoroutine(_PlayBGM(_SelectBGM()));
                Loading.SceneLoadingManager.Hide();
                yield return StartCoroutine(PlayOpening());
            }

            // State becomes MAIN here, so a later resume of this battle does not replay the
            // opening.
            _battleInfo.executeInfo.SetBattleState(GameEnum.BattleState.MAIN);

            bool isStartWave = true;
            yield return 0;
            Loading.AssetLoadingManager.isEnable = false;
            while (true)
            {
                // One loop pass per wave. Adding a new BattleWave, setting up the wave data and
                // saving execute data happen before anything is shown, so a save taken now points
                // at the start of this wave.
                this._wave = gameObject.AddComponent<BattleWave>();

                _battleInfo.executeInfo.InitializeWave();

                SaveExecuteData();

                // Only the first pass starts the lazy download and, on a resumed battle, hooks
                // OnResumeBattle to the wave's first turn. Later passes show a screenshot fading
                // out over 0.2 seconds to cover the switch between waves.
                if (isStartWave == true)
                {
                    isStartWave = false;
                    StartCoroutine(LazyDownloadAssets());

                    if(IsResumeBattle)
                    {
                        _wave.onFirstTurn = OnResumeBattle;
                    }
                }
                else
                {
                    TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.ShowScreenshotAndFadeOut(0.2f);
                }

                yield return _wave.Initialize(_battleInfo, _players, isStartWave);

                // The turn-end callback is set after Initialize returns.
                _wave.onTurnEnd = OnWaveTurnEnd;

                yield return StartCoroutine(_PlayBGM(_SelectBGM()));

                if (Loading.SceneLoadingManager.isShowing)
                {
                    //본문 배경 이미지 로드후 숨김
                    Loading.SceneLoadingManager.Hide();
                }
                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.HideScreenshot(Color.clear);
                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetDropManager().CleanupImmediate();

                _wave.StartWaveBattle();
                // Polled every frame. The wave, or DoDropout, must set waveState to END for the
                // loop to go on.
                while (_battleInfo.executeInfo.waveInfo.waveState != GameEnum.BattleState.END)
                {
                    yield return 0;
                }

                if (_battleInfo.executeInfo.battleState == GameEnum.BattleState.END)
                {
                    // The last motion resource is read before the wave is destroyed, and a
                    // 0.2-second wait follows.
                    _lastPlayedSkillResourceId = _wave.lastPlayedMotionResourceId;

                    yield return new WaitForSeconds(0.2f);
                }

                yield return 0;
                // Wave cleanup always runs before the end checks, so FX loaders, the motion log,
                // the wave component and the skill motions are released for each wave.
                TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.ClearFXAssetLoaders(true);

                TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.ClearLastPlayMotionLog();
                
                Destroy(this._wave);
                TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.ReleaseAllSkillMotions();

                if (_battleInfo.executeInfo.battleState == GameEnum.BattleState.END)
                {
                    break;
                }

                //전멸하면 종료
                if (!_battleInfo.executeInfo.HasAliveAlly(0))
                {
                    break;
                }
            }

            // Saves the final execute state before reporting, so data left behind by an
            // interrupted EndBattle shows the battle as over.
            SaveExecuteData();

            yield return StartCoroutine(EndBattle(true));
        }

        /// <summary>
        /// The IsBattleEndRequested guard keeps a second call from sending the result again. The
        /// takeScreenShot argument picks between a captured-frame loading screen and a plain one.
        /// </summary>
        private IEnumerator EndBattle(bool takeScreenShot)
        {
            Log.BattleLogger.Log("execute EndBattle");

            if (apiRequester.IsBattleEndRequested)
            {
                UnityEngine.Debug.Log("Already EndBattle");
                yield break;
            }
            SetBattleSpeed(1f);

            // A tutorial not yet at step 4 is moved one step forward before the result is sent.
            // The outcome of that request is not checked.
            if (isTutorial && DalnomexDataManager.GetUser() != null && DalnomexDataManager.GetUser().tutorial != null && DalnomexDataManager.GetUser().tutorial.step != 4)
            {
                yield return TryTutorialProceed();
            }

            bool requestSuccess = false;
            // On success the resume data is cleared. On failure the error is logged and
            // Debug.Break pauses the editor. Either way the flag is read after the call finishes.
            YieldInstruction apiCoroutine = apiRequester.DoBattleEnd(_battleInfo, isSuccess =>
            {
                requestSuccess = isSuccess;
                if (!isSuccess)
                {
                    Debug.LogError("isSuccess == false", this);
                    Debug.Break();
                }
                else
                {
                    DalnomexDataManager.ClearBattleResumeData();
                }
            });
            yield return apiCoroutine;

            SoundManager.StopBGMFadeOut(0.5f);
            TalsaRa.MonoBehaviourExtendSingleton<CachingEffector>.Instance.StopAll();
            yield return 0;
            if (takeScreenShot)
            {
                GameCameraController.Instance.Capture();
                yield return 0;

                Loading.SceneLoadingManager.ShowCapture();
                yield return 0;
            }
            else
            {
                Loading.SceneLoadingManager.Show();
                yield return 0;
            }
            // Motions, sound and camera offsets are reset on both paths, before the success check,
            // so the title scene and the home scene each start from the same state.
            TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PauseAllMotions();
            SoundManager.StopSE();
            SoundManager.StopVoice();
            GameCameraController.Instance.ResetMainCameraClips();
            GameCameraController.Instance.StopAnimationClip(true);
            GameCameraController.Instance.basePosition = Vector3.zero;
            GameCameraController.Instance.baseRotation = Quaternion.identity;
            GameCameraController.Instance.lookAtWeight = 0;
            GameCameraController.Instance.customFovWeight = 0;
            if (requestSuccess == false)
            {
                SoundManager.StopBGM();
                SoundManager.UnLoadAllBGMFile();
                DalnomexErrorUtility.ReturnToTitleScene();
                yield break;
            }
            // Only a successful end hands the stage, party models and their motion loaders to the
            // exporter before the home scene is requested.
            yield return DontDestroy3DObjects();

            SoundManager.UnLoadAllBGMFile();
            // -2 is Unity's SleepTimeout.SystemSetting value, so the device's own sleep rule comes
            // back into force after auto mode may have set NeverSleep.
            Screen.sleepTimeout = -2;
            SceneManager.RequestScene(ProjectScene.HomeScene);
            // Speed is set to 1 again after the scene request, and DOTween.Clear(false) drops
            // every tween that is still running.
            SetBattleSpeed(1f);
            DOTween.Clear(false);
            Log.BattleLogger.Log("end EndBattle");
        }

        /// <summary>
        /// Gathers the battle stage controller and each loaded party model into
        /// BattleObjectExporter. If any model exists, it also loads the motion sets, the last skill
        /// resource and the camera set on a new CarriedLoader object. It waits for each of these
        /// loaders before handing it over.
        /// </summary>
        private IEnumerator DontDestroy3DObjects()
        {
            if (_stage != null)
            {
                _stage.UpdateBasicStageTransform();
                StageController bgController = _stage.GetBasicStage();
                if (bgController != null)
                {
                    TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance.StageExporter.Collect(bgController);
                }
            }

            if (_battleInfo == null || _battleInfo.executeInfo == null)
            {
                yield break;
            }

            List<string> characterMotionSetIdList = new List<string>();
            // Party members whose model is missing are skipped, and motion set IDs are not
            // deduplicated. For example, two members sharing one set produce two loaders for the
            // same bundle.
            foreach (BattleCharacterInfo character in _battleInfo.executeInfo.GetAllyCharacter(0))
            {
                CharacterModelController model = BattleUtility.GetModel(character);
                if (model != null)
                {
                    characterMotionSetIdList.Add(character.motionSetId);
                    TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance.ModelExporter.Collect(model);
                }
            }
            // With no model collected, no CarriedLoader is made and the camera set is not loaded
            // either.
            if (characterMotionSetIdList.Count == 0)
            {
                yield break;
            }

            var carried = new GameObject("CarriedLoader");
            List<TalsaRa.AssetLoader> loaderList = new List<TalsaRa.AssetLoader>();

            if (BattleUtility.IsAssetBundleExists(_lastPlayedSkillResourceId))
            {

                var skillLoader = carried.AddComponent<TalsaRa.AssetLoader>();
                skillLoader.Load(_lastPlayedSkillResourceId, (isSuccess) =>
                {
                    if (!isSuccess) Debug.LogWarning("Load Failed. " + _lastPlayedSkillResourceId);
                });
                loaderList.Add(skillLoader);
            }

            foreach (string motionSetId in characterMotionSetIdList)
            {
                string motionSetName = DalnomexResourceDefine.Motion.GetBattleCharacterMotionSet(motionSetId);

                if (!BattleUtility.IsAssetBundleExists(motionSetName))
                {
                    continue;
                }

                var loader = carried.AddComponent<TalsaRa.AssetLoader>();
                loaderList.Add(loader);
                loader.Load(motionSetName, (isSuccess) =>
                {
                    if (!isSuccess) Debug.LogWarning("Load Failed. " + motionSetName);
                });
            }

            var cameraLoader = carried.AddComponent<TalsaRa.AssetLoader>();
            cameraLoader.Load(DalnomexResourceDefine.Motion.BATTLE_CAMERA_SET, (isSuccess) =>
            {
                if (!isSuccess) Debug.LogWarning("Load Failed. " + DalnomexResourceDefine.Motion.BATTLE_CAMERA_SET);
            });
            loaderList.Add(cameraLoader);

            // Loaders are awaited one by one in the order they were added, and each goes to
            // LoaderExporter once it is no longer loading.
            foreach (TalsaRa.AssetLoader loader in loaderList)
            {
                if (loader == null)
                {
                    continue;
                }
                if (loader.IsLoading)
                {
                    yield return loader;
                }
                TalsaRa.MonoBehaviourExtendSingleton<BattleObjectExporter>.Instance.LoaderExporter.Collect(loader);
            }
        }

        /// <summary>
        /// All eight requests are made when they are enqueued, before the first one is awaited. The
        /// loop then waits on them in queue order and logs each as it completes. Models and motions
        /// are counted from the current wave index, so a resumed battle can skip waves it has
        /// already played.
        /// </summary>
        private IEnumerator PreDownloadAll()
        {
            Log.BattleLogger.Log("Start PreDownloadAll");

            int startWaveIndex = currentWaveIndex;

            BattleResourceManager resourceManager = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance;
            Queue<KeyValuePair<string, YieldInstruction>> predownloadQueue = new Queue<KeyValuePair<string, YieldInstruction>>();

            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownload3DModels", resourceManager.PreDownload3DModels(battleFixedInfo, startWaveIndex, battleWaveCount)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadMotions", resourceManager.PreDownloadMotions(battleFixedInfo, startWaveIndex)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadVoices", resourceManager.PreDownloadVoices(battleFixedInfo)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadEffectsAndSes", resourceManager.PreDownloadEffectsAndSes(battleFixedInfo)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadTextures", resourceManager.PreDownloadTextures(battleFixedInfo)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("LoadCameraMotions", resourceManager.LoadCameraMotions()));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadBgm", resourceManager.PreDownloadBgm(battleFixedInfo)));
            predownloadQueue.Enqueue(new KeyValuePair<string, YieldInstruction>("PreDownloadSpecialAttackModels", resourceManager.PreDownloadSpecialAttackModels(battleFixedInfo)));

            while (predownloadQueue.Count > 0)
            {
                var task = predownloadQueue.Dequeue();
                yield return task.Value;
                Log.BattleLogger.Log("Complete " + task.Key);
            }
        }

        /// <summary>
        /// Load before the waves: builds the stage and the party's models once the asset system is
        /// ready and waits for them. The opening plays on the party, and each wave loads only its
        /// enemies (BattleWave.Initialize is never told it is the start wave), as LoadResultSetOnly
        /// loads the party for a battle saved as ended.
        /// </summary>
        private IEnumerator Load()
        {
            if (!Evvivia.SetupHelper.Instance.IsReady)
            {
                yield return new WaitUntil(() => Evvivia.SetupHelper.Instance.IsReady);
            }

            BattleBackgroundInfo backgroundInfo = battleFixedInfo.background;
            _stage.CreateBasicStage(backgroundInfo.backgroundResourceId, backgroundInfo.centerPosition, backgroundInfo.angles, backgroundInfo.characterMotionPosition, backgroundInfo.characterMotionAngles, null);

            // The counter is raised before each UpdateModel call, so a callback that fires at once
            // still balances it. The wait ends once every character's callback has run, whether or
            // not the load succeeded.
            int loadingCount = 0;
            foreach (BattleCharacterInfo character in _battleInfo.fixedInfo.characters)
            {
                loadingCount++;
                TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.UpdateModel(character, (isSuccess, model) => loadingCount--);
            }
            yield return new WaitWhile(() => loadingCount > 0);
            yield return new WaitWhile(() => _stage.IsLoading);
        }

        /// <summary>
        /// Used only for a battle saved as ended. PreDownloadAll is started without waiting, runs
        /// alongside the stage and model loads, and is awaited last.
        /// </summary>
        private IEnumerator LoadResultSetOnly()
        {
            if (!Evvivia.SetupHelper.Instance.IsReady)
            {
                yield return new WaitUntil(() => Evvivia.SetupHelper.Instance.IsReady);
            }
            YieldInstruction preDownloading = StartCoroutine(PreDownloadAll());

            BattleBackgroundInfo backgroundInfo = battleFixedInfo.background;
            _stage.CreateBasicStage(backgroundInfo.backgroundResourceId, backgroundInfo.centerPosition, backgroundInfo.angles, backgroundInfo.characterMotionPosition, backgroundInfo.characterMotionAngles, null);

            // Works from a copy of the fixed character list, so the loop runs over a list this
            // method owns.
            List<BattleCharacterInfo> initializeCharacterList = new List<BattleCharacterInfo>();
            initializeCharacterList.AddRange(_battleInfo.fixedInfo.characters);

            int loadingCount = 0;
            for (int i = 0; i < initializeCharacterList.Count; ++i)
            {
                loadingCount++;
                TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.UpdateModel(initializeCharacterList[i], (isSuccess, model) =>
                {
                    loadingCount--;
                });
            }

            Debug.Log("BattleManager.Load WaitFor characters loading.");
            yield return new WaitWhile(() => loadingCount > 0);
            Debug.Log("BattleManager.Load WaitFor stage loading.");
            yield return new WaitWhile(() => _stage.IsLoading);
            Debug.Log("BattleManager.Load WaitFor preDownloading.");
            yield return preDownloading;


        }

        /// <summary>
        /// Picks the BGM in priority order: the wave's big boss BGM, then the wave's own BGM, then
        /// boss BGM if any boss is present, then a per-type track for EVENT, ARENA and TOWER, and
        /// otherwise the normal track. For example, a tower wave with no BGM of its own and no boss
        /// gives BATTLE_TOWER01.
        /// </summary>
        private string _SelectBGM()
        {
            if (_battleInfo == null)
            {
                return DalnomexResourceDefine.BGM.Battle.BATTLE_NORMAL01;
            }

            BattleWaveInfo wave = currentWave;
            if (wave != null)
            {
                string overlayBgm = wave.bigBossBgm;
                if (!string.IsNullOrEmpty(overlayBgm))
                {
                    return overlayBgm;
                }

                if (wave.hasBgm)
                {
                    return wave.bgmId;
                }
            }

            if (_battleInfo.executeInfo != null && _battleInfo.executeInfo.HasBoss())
            {
                return DalnomexResourceDefine.BGM.Battle.BATTLE_BOSS01;
            }

            if (_battleInfo.fixedInfo == null || _battleInfo.fixedInfo.situation == null)
            {
                return DalnomexResourceDefine.BGM.Battle.BATTLE_NORMAL01;
            }
                
            switch (_battleInfo.fixedInfo.situation.battleType)
            {
                case GameEnum.BattleType.EVENT:
                    return DalnomexResourceDefine.BGM.Battle.BATTLE_EVENT01;
                case GameEnum.BattleType.ARENA:
                    return DalnomexResourceDefine.BGM.Battle.BATTLE_ARENA01;
                case GameEnum.BattleType.TOWER:
                    return DalnomexResourceDefine.BGM.Battle.BATTLE_TOWER01;
            }
            return DalnomexResourceDefine.BGM.Battle.BATTLE_NORMAL01;
        }

        /// <summary>
        /// BattleBGM is added on first use and reused after that. The coroutine waits until the
        /// request calls back, whatever the result.
        /// </summary>
        private IEnumerator _PlayBGM(string bgmName)
        {
            using (LoggerManager.StartEncrypt())
            {
                BattleLogger.Log("_PlayBGM " + bgmName);
            }

            bool waitForPlay = true;
            _bgm = _bgm != null ? _bgm : gameObject.WeakAddComponent<BattleBGM>();
            _bgm.RequestBGM(bgmName, isSuccess => { waitForPlay = false; });
            yield return new WaitWhile(() => waitForPlay);
        }

        /// <summary>
        /// Plays the main character's CHANGE motion with only that character shown, fading in from
        /// black. It waits for the motion's length minus 0.1 seconds, in scaled time, then covers
        /// the switch with a white screenshot and updates the stage transform with false.
        /// </summary>
        private IEnumerator PlayOpening()
        {
            BattleLogger.Log("PlayOpening");

            GameCameraController.Instance.basePosition = Vector3.zero;
            GameCameraController.Instance.baseRotation = Quaternion.identity;

            bool playChange = true;

            if (playChange)
            {
                TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.SetCharacterActiveList(_mainCharacterIndex);

                BattleCharacterInfo character = _battleInfo.fixedInfo.characters[_mainCharacterIndex];
                float changeMotionLength = TalsaRa.MonoBehaviourExtendSingleton<BattleCharacterModelManager>.Instance.PlayMotion(character, BattleResourceManager.CharacterMotionType.CHANGE);

                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.FadeIn(Color.black).WaitForCompletion();

                stage.UpdateBasicStageTransform();

                yield return new WaitForSeconds(changeMotionLength - 0.1f);

                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.ShowScreenshot(Color.white);
                yield return 0;

                stage.UpdateBasicStageTransform(false);
            }
        }

        public void PlayVoice(BattleCharacterInfo character, GameEnum.BattleVoiceScene scene)
        {
            _voice.PlayVoice(character, scene);
        }

        /// <summary>
        /// Ignored when the situation forbids auto mode. SetAuto changes the setting but does not
        /// save it. This reads _wave, so it relies on a wave being live.
        /// </summary>
        public void SetBattleMode(bool auto)
        {
            if (!_battleInfo.fixedInfo.situation.canAutoMode)
            {
                return;
            }
            SetAuto(auto);
            Screen.sleepTimeout = (!auto) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.Targeting.OnAutoMode(auto);
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.Targeting.UpdateTargeting(_wave.AutoTargeting);
        }

        public void RefreshBattleSpeed()
        {
            SetBattleSpeed(speed);
        }

        /// <summary>
        /// Sets the time scale and the sound pitch to the speed, but caps voice pitch at 1. Voices
        /// stay on only at 0 or 1. For example, 2x play sets voice pitch to 1 and turns voices off,
        /// while PauseTime at 0 keeps them on.
        /// </summary>
        private void SetBattleSpeed(float speed)
        {
            Time.timeScale = speed;
            SoundManager.SetPitch(speed);
            Utility.ResetSystemSoundPitch();
            SoundManager.SetVoicePitch(Mathf.Min(1f, speed));

            if (_voice != null)
            {
                _voice.ActiveVoice = (Mathf.Approximately(0f, speed) || Mathf.Approximately(1f, speed));
            }
        }

        /// <summary>
        /// Setting both the battle state and the wave state to END lets BattleLoop's polling loop
        /// exit and break out to EndBattle. Speed goes back to 1 for the end sequence.
        /// </summary>
        private void DoDropout()
        {
            if (_battleInfo != null && _battleInfo.executeInfo != null)
            {
                _battleInfo.executeInfo.SetBattleState(GameEnum.BattleState.END);
                if (_battleInfo.executeInfo.waveInfo != null)
                {
                    _battleInfo.executeInfo.waveInfo.SetWaveState(GameEnum.BattleState.END);
                }
            }
            if (_wave != null)
            {
                Destroy(_wave);
            }
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.HideHeaderAndFooter();
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetCharacterPanel().Hide();
            SetBattleSpeed(1f);
        }

        public void PauseTime()
        {
            SetBattleSpeed(0f);
        }

        public void ResumeTime()
        {
            SetBattleSpeed(speed);
        }

        /// <summary>
        /// Luna rewards add their quantity, while each treasure counts once. For example, Luna
        /// rewards of 100 and 50 plus two treasures show 150 and 2. Without animation the header
        /// updates its counts immediately.
        /// </summary>
        public void UpdateRewardCounts(bool isAnimation)
        {
            int lunaCount = 0;
            int treasureCount = 0;
            foreach (BattleRewardInfo info in _battleInfo.executeInfo.foundRewards)
            {
                if (info.IsLuna)
                {
                    lunaCount += info.quantity;
                }
                else if (info.IsTreasure)
                {
                    treasureCount++;
                }
            }
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().LunaCount = lunaCount;
            TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().TreasureCount = treasureCount;

            if (!isAnimation)
            {
                TalsaRa.MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetHeaderPanel().ForceUpdateDropCounts();
            }
        }

        /// <summary>
        /// Tower battles write gameAutoTower and every other type writes gameAuto, matching what
        /// isAuto reads. Nothing is saved here.
        /// </summary>
        public void SetAuto(bool auto)
        {
            if (battleFixedInfo != null && battleFixedInfo.situation != null && battleFixedInfo.situation.battleType == GameEnum.BattleType.TOWER)
            {
                DalnomexDataManager.GetLocalSetting().gameAutoTower = auto;
                return;
            }
            DalnomexDataManager.GetLocalSetting().gameAuto = auto;
        }
    }

}

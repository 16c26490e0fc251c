/*
 * Builds and drives the 3D character models on the home my page: it loads each model, places it at
 * a spot, caches its motion and voice assets, and plays login, idle, reaction, automatic and VR
 * motions and voices on it. SetUpTopCharacterModels must run first, because it stores the
 * HomeSceneManager and creates _coroutineList; it builds the center and kitchen characters, and
 * SetUpViewCharacterModels builds the rest. All methods share _charaModelParams, the name-keyed
 * caches _motionList and _voiceList, _centerModelIndex and _currentMotionType. Touches come in
 * through CharacterTouchAction, per-frame timers through UpdateAutoMotion and VRUpdate, and center
 * rotation through ChangeCenterCharacter or ChangeCenterCharacterVR. Every playback goes through
 * _PlayMotion, whose per-model counter drops stale end callbacks.
 */
#pragma warning disable 0219
#pragma warning disable 0169


namespace Home.Mypage
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using TalsaRa;
    using Dalnomex;
    using Dalnomex.Api;

    /// <summary>
    /// マイページキャラモデルのマネージャー.
    /// </summary>
    public partial class MypageModelManager : MonoBehaviourSingleton<MypageModelManager>
    {
        #region 静的定数.
        /// <summary>
        /// タッチリアクションからモーション再生までの時間.
        /// </summary>
        private const float FOCUS_REACT_TIME = 2.0f;

        /// <summary>
        /// フォーカスから待機ボイス再生までの時間.
        /// </summary>
        private const float FOCUS_VOICE_TIME = 5.0f;

        /// <summary>
        /// 待機ボイスの連続再生防止の間隔.
        /// </summary>
        private const float FOCUS_VOICE_INTERVAL = 3.0f;

        /// <summary>
        /// オートモーションの再生間隔.
        /// </summary>
        private const float AUTO_VOICE_INTERVAL = 30.0f;

        /// <summary>
        /// フォーカスのデフォルト距離.
        /// </summary>
        private const float FOCUS_DEFAULT_DISTANCE = 4.8f;

        /// <summary>
        /// Meloの影の大きさ.
        /// </summary>
        private const float DALNOMEX_SHADOW_SIZE = 0.2f;

        /// <summary>
        /// Meloのリアクションに使用するモーション番号.
        /// </summary>
        private static readonly List<int> DALNOMEX_REACT_MOTION_NUMBERS = new List<int>(){1,2};

        /// <summary>
        /// 設定位置.
        /// </summary>
        private static readonly Dictionary<GameEnum.MypagePlaceType, Vector3> _characterPositionList = new Dictionary<GameEnum.MypagePlaceType, Vector3>(){
            {GameEnum.MypagePlaceType.CAMERA_FRONT, new Vector3(0.0f, 0.0f, -1.14f)},
            {GameEnum.MypagePlaceType.TV, new Vector3(0.0f, 0.0f, 0.0f)},
            {GameEnum.MypagePlaceType.KITCHEN, new Vector3(0.0f, 0.0f, 0.0f)},
            {GameEnum.MypagePlaceType.YOGA_MAT, new Vector3(0.0f, 0.0f, 0.0f)}
        };

        /// <summary>
        /// 通常キャラのランダム配置位置リスト.
        /// </summary>
        private static readonly List<GameEnum.MypagePlaceType> _randomPositionList = new List<GameEnum.MypagePlaceType>(){
            GameEnum.MypagePlaceType.TV,
            GameEnum.MypagePlaceType.YOGA_MAT,
        };
        #endregion

        #region 定数.
        /// <summary>
        /// モーションのカテゴリ.
        /// </summary>
        public enum MotionType
        {
            /// <summary>
            /// NONE is the idle state. UpdateAutoMotion counts time only while _currentMotionType
            /// is NONE, VRUpdate counts focus only while a character's own motionType is NONE, and
            /// every end callback in _PlayCharacterMotion sets both back to NONE.
            /// </summary>
            NONE,
            /// <summary>
            /// While the center is in LOGIN, CharacterTouchAction ignores touches on it. The type
            /// is left only when the login motion's end callback runs.
            /// </summary>
            LOGIN,
            /// <summary>
            /// TRANSITION is the login-motion type used when the day term has not changed. It
            /// blends back to idle with the longer OTHER transition time.
            /// </summary>
            TRANSITION,
            HEAD,
            CHEST,
            OTHER,
            /// <summary>
            /// VR is set by VRUpdate when the center's reaction is handed to the caller, and by
            /// _PlayCharacterReactionMotion for the center in VR mode. While the manager-wide type
            /// is VR, no focus or idle-voice timer advances.
            /// </summary>
            VR,
            VR_BACK,
            /// <summary>
            /// IDLE_VOICE is only a per-character value, set by _PlayIdleVoice while a VR idle line
            /// plays. IsPlayingMotionAnyone does not count it as a motion.
            /// </summary>
            IDLE_VOICE,
        }
        #endregion

        #region public変数.
        /// <summary>
        /// 利用中のキャラクターモデルの数を返します.
        /// </summary>
        /// <value>キャラクターモデルの数.</value>
        public int characterModelCount
        {
            get
            {
                // The count includes every character entry, whether or not its model has finished
                // loading or has failed.
                if (_charaModelParams != null)
                {
                    return _charaModelParams.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// [Delegate]ボイスを流した際のパラメータをセットします.
        /// </summary>
        /// <value>設定値</value>
        public System.Action<string, float, bool> onVoicePlay { get; set ; }

        /// <summary>
        /// [Delegate]ログインモーション終了時の処理.
        /// </summary>
        /// <value>設定値</value>
        public System.Action onLoginMotionEnd { get; set ; }

        /// <summary>
        /// VR中かどうか.
        /// </summary>
        /// <value>VR中かどうか</value>
        public bool isVR { get; set ; }
        #endregion

        #region private変数.
        /// <summary>
        /// ホームシーンマネージャー.
        /// </summary>
        private HomeSceneManager _manager;

        /// <summary>
        /// 現在センターのキャラクター.
        /// </summary>
        private int _centerModelIndex = -1;

        /// <summary>
        /// マイページキャラ情報.
        /// </summary>
        private List<CharacterModelParam> _charaModelParams = new List<CharacterModelParam>();

        /// <summary>
        /// マイページモーション情報キャッシュ.
        /// </summary>
        private Dictionary<string, MypageMotionInfo> _motionList = new Dictionary<string, MypageMotionInfo>();

        /// <summary>
        /// マイページボイス情報キャッシュ.
        /// </summary>
        private Dictionary<string, MypageVoiceInfo> _voiceList = new Dictionary<string, MypageVoiceInfo>();

        /// <summary>
        /// 実行中のコルーチンのリスト.
        /// </summary>
        private List<Coroutine> _coroutineList;

        /// <summary>
        /// 後方キャラクター配置情報を生成したかどうか.
        /// </summary>
        private bool _createBackCharaInfo = false;

        /// <summary>
        /// 頭に触れた回数.
        /// </summary>
        private int _headTouchCount = 0;

        /// <summary>
        /// 腹に触れた回数.
        /// </summary>
        private int _chestTouchCount = 0;

        /// <summary>
        /// その他のパーツに触れた回数.
        /// </summary>
        private int _otherTouchCount = 0;

        /// <summary>
        /// ログインモーション終了したかどうか.
        /// </summary>
        private bool _finishedLoginMotion = false;

        /// <summary>
        /// モデル生成に失敗したかどうか.
        /// </summary>
        private bool _loadError = false;

        /// <summary>
        /// 直前に再生したモーションの種類.
        /// </summary>
        private MotionType _currentMotionType;

        /// <summary>
        /// 現在再生ボイス.
        /// </summary>
        private AudioClip _currentVoice;

        /// <summary>
        /// 現ログイン状況.
        /// </summary>
        private GameEnum.MypageSituationType _loginSituation;

        /// <summary>
        /// 自動再生用反応無いの経過時間.
        /// </summary>
        private float _autoVoiceTime = 0.0f;

        /// <summary>
        /// Meloの待機モーション名.
        /// </summary>
        private string _dalnomexMotionName;

        /// <summary>
        /// Meloのモデルインデックス.
        /// </summary>
        private int _dalnomexModelIndex;

        /// <summary>
        /// Meloのモーションインデックス.
        /// </summary>
        private int _dalnomexMotionIndex;
        #endregion

        #region 関数.

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void OnAwake()
        {
            // Clearing the flag here means the first _PlayFirstMotion call on the center plays its
            // login motion and not its idle motion.
            _finishedLoginMotion = false;
        }

        /// <summary>
        /// リセット処理.
        /// </summary>
        public void Reset()
        {
            // The touch counters restart, so the many-touch thresholds apply afresh on the next
            // visit. The voice cache loaders are destroyed. The motion cache is kept, because
            // ClearMotionCache is a separate public call.
            _headTouchCount = 0;
            _chestTouchCount = 0;
            _otherTouchCount = 0;
            _ClearVoiceCache();
            _currentMotionType = MotionType.NONE;
            // The Dalnomex model lives outside _charaModelParams, so it is destroyed through its
            // own stored index.
            CharacterManager.Instance.DestroyCharacter(_dalnomexModelIndex);
            // ホーム以外に遷移するときにデータが消えないので.
            _SetCharacterCollider( false );
            // With the flag false again, the next first motion on the center plays the login
            // motion.
            _finishedLoginMotion = false;
            // ClearCoroutine iterates _coroutineList, so Reset relies on SetUpTopCharacterModels
            // having created that list.
            ClearCoroutine();
        }

        /// <summary>
        /// コルーチンをクリアする.
        /// </summary>
        private void ClearCoroutine()
        {
            // Only coroutines that were added to _coroutineList are stopped here. Some are started
            // without being recorded, such as the immediate idle blend in ChangeCenterCharacter,
            // VR first motions and _PlayVRIdleMotion, and those keep running.
            foreach (var coroutine in _coroutineList)
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
            }
            // Emptying the list lets later setups record their coroutines from scratch.
            _coroutineList.Clear();
        }

        /// <summary>
        /// たおたおモデルのセットアップ
        /// </summary>
        /// <returns>The up top character models.</returns>
        /// <param name="manager">Manager.</param>
        /// <param name="charaParams">Chara parameters.</param>
        public IEnumerator SetUpTopCharacterModels(HomeSceneManager manager, List<CharacterParam> charaParams)
        {
            // The manager is stored before the null check, so it is set even when setup stops
            // early.
            _manager = manager;

            // On a null list the method ends before any flag or index is reset, and before
            // _coroutineList is created.
            if (charaParams == null)
            {
                Debug.LogWarning("user character data is not exist.");
                yield break;
            }

            // These resets make the setup start clean. Setting the center and Dalnomex indices to
            // -1 makes _IsCenter fall back to each character's isCenter flag until the center
            // model gets an index.
            _loadError = false;
            _createBackCharaInfo = false;
            _dalnomexModelIndex = -1;
            _centerModelIndex = -1;
            // This replaces the list without stopping whatever the previous list held.
            _coroutineList = new List<Coroutine>();

            // The order matters. Params must exist before places can be assigned, and the idle,
            // reaction, login and auto motion lookups in _SetUpCharaMotions are keyed by each
            // character's placeType, so places must be set first.
            _SetUpCharaModelParams(charaParams);
            _SetUpCharaPlaces();
            // _SetUpCharaMotions only starts cache loads. The waits happen inside
            // _SetupCharacterModel.
            _SetUpCharaMotions();

            // Meloモデルのロード
            _coroutineList.Add(StartCoroutine(_CreateDalnomexModel()));

            // マイページキャラの生成.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                // The center is built inline. Yielding the nested IEnumerator means this setup
                // finishes only after the center model, its caches and its transform are ready.
                // The center's reaction caches then load in the background.
                if (_IsCenter(param))
                {
                    yield return _SetupCharacterModel(param);
                    _coroutineList.Add(StartCoroutine(_CreateReactionMotionCaches(param)));
                }
                // The kitchen character is never the center, because _SetUpCharaPlaces gives the
                // center CAMERA_FRONT. It is built and faded in without being awaited. Characters
                // at other spots are left for SetUpViewCharacterModels.
                if (param.placeType == GameEnum.MypagePlaceType.KITCHEN)
                {
                    _coroutineList.Add(StartCoroutine(_SetupBackCharacterModel(param)));
                    _coroutineList.Add(StartCoroutine(_CreateReactionMotionCaches(param)));
                }

            }
        }

        /// <summary>
        /// センターキャラのファーストモーション再生
        /// </summary>
        public void PlayCenterFirstMotion()
        {
            // Every entry that _IsCenter accepts gets its first motion. On the first call that is
            // the login motion; after _finishedLoginMotion is set, it is idle.
            foreach (var param in _charaModelParams)
            {
                if (_IsCenter(param))
                {
                    _PlayFirstMotion(param);
                }
            }
        }

        /// <summary>
        /// 背後にいるキャラを生成する.
        /// </summary>
        /// <returns>The back character model.</returns>
        /// <param name="param">Parameter.</param>
        private IEnumerator _SetupBackCharacterModel(CharacterModelParam param)
        {
            // センター位置のキャラは除外.
            if (_IsCenter(param))
            {
                yield break;
            }
            // A model already placed is hidden before it is built again, so it does not show in
            // its old pose.
            if (param.modelIndex > -1)
            {
                var chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                chara.SetModelActive(false);
            }
            // キャラ生成.
            yield return _SetupCharacterModel(param);
            // 初回モーション再生.
            _PlayFirstMotion(param);
            // The fade runs only after the model is built and its first motion has started.
            _PlayCharacterFade(param.modelIndex);
        }

        /// <summary>
        /// キャラモデルを生成する.
        /// </summary>
        /// <returns>The character model.</returns>
        /// <param name="param">Parameter.</param>
        private IEnumerator _SetupCharacterModel(CharacterModelParam param)
        {
            // _AddMotionCache ignores a null name and any name already cached, so repeated setups
            // do not load the same idle twice.
            _AddMotionCache(param.idleMotionName);
            // When this model will become center next, its camera-front idle motion is cached now
            // so the switch does not wait on a download.
            int nextParamIndex = _GetNextCenterParamIndex();
            // The value is null when the current center is not found in the list, for example
            // while _centerModelIndex is still -1.
            CharacterModelParam nextParam = nextParamIndex != -1 ? _charaModelParams[nextParamIndex] : null;
            // 次にフォーカスされるキャラなら、デフォルトモーションもキャッシュする.
            if (nextParam != null && param.modelIndex == nextParam.modelIndex)
            {
                _AddMotionCache(param.defaultIdleMotionName);
            }
            // キャラ生成完了.
            bool created = false;
            // While isLoadingModel is true, _PlayMotion refuses this model, _SetCharacterCollider
            // skips it, and WaitModelCreate and ChangeViewMode wait on it.
            param.isLoadingModel = true;
            // The callback may fire later, so "created" is polled further down; an index of -1
            // marks the load as failed for every later step.
            int modelIndex = _manager.CreateCharacterModel(
                param.chara.characterId,
                param.gadgets,
                (index) =>
                {
                    created = true;
                    // Note : 後続の処理で問題が起こる
                    if (index == -1)
                    {
                        _loadError = true;
                    }
            });
            // The index is stored at once, before the load callback, so lookups by model index
            // work during the load.
            param.modelIndex = modelIndex;

            // Once _centerModelIndex is assigned below, _IsCenter matches by index alone, and the
            // isCenter flag no longer counts.
            if (_IsCenter(param))
            {
                // ログインモーションの声に関しては、セットアップ時にキャッシュ作っておく
                if (param.chara.isCenter && !isVR && param.loginMotion != null)
                {
                    // The login voice and motion are cached only for the character flagged
                    // isCenter outside VR. This covers a login motion drawn from the interval
                    // list, which _LoadLoginMotion does not cache.
                    _AddVoiceCache(param.loginMotion.voiceId);
                    _AddMotionCache(param.loginMotion.resourceId);
                }

                // Setting the index here also moves the center to the rebuilt model when
                // ChangeCenterCharacter builds it again.
                _centerModelIndex = modelIndex;
            }
            else
            {
                // A non-center model starts fully transparent, and modelLoading blocks its
                // reactions. Both end in the OnComplete of _PlayCharacterFade.
                var chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                if (chara != null)
                {
                    // フェードインさせるように.
                    chara.color = new Color(1f, 1f, 1f, 0f);
                    param.modelLoading = true;
                }
            }

            // ボイスロード完了まち
            var voiceList = new List<MypageVoiceInfo>(_voiceList.Values);
            foreach (var voiceInfo in voiceList)
            {
                // This waits on every voice load in flight, not only this character's, so any load
                // already running delays this model.
                yield return new WaitWhile(() => (voiceInfo.loader != null && voiceInfo.loader.IsLoading));
            }
            // モーション
            var motionList = new List<MypageMotionInfo>(_motionList.Values);
            foreach (var motionInfo in motionList)
            {
                yield return new WaitWhile(() => (motionInfo.motionLoader != null && motionInfo.motionLoader.IsLoading));
            }

            // The creation callback can fire before or after the asset waits. Polling the captured
            // flag covers both orders.
            yield return new WaitUntil(() => created);
            // One extra frame passes after creation before the transform and colliders are set.
            yield return 0;

            // The flag is cleared before the error check, so waiters such as WaitModelCreate are
            // released even when the load failed.
            param.isLoadingModel = false;
            // On a load error, no transform or colliders are set; OnEnableComplete then destroys
            // the models.
            if (_loadError)
            {
                yield break;
            }

            // Transform設定
            _SetModelTransform(param);

            // キャラモデルのコライダーは、すべてのリソースのダウンロードが完了してから設定する
            CharacterManager.Instance.GetCharacterModel(param.modelIndex).SetEnableColliders(true);
        }

        #region 初期化

        /// <summary>
        /// マイページキャラモデルのセットアップ.
        /// </summary>
        public IEnumerator SetUpViewCharacterModels()
        {
            // Setting _createBackCharaInfo marks the back characters as built, so ChangeViewMode
            // and the VR entry points only re-enable them after this.
            _loadError = false;
            _createBackCharaInfo = true;
            List<Coroutine> backSetupCoroutines = new List<Coroutine>();
            foreach (CharacterModelParam param in _charaModelParams)
            {
                // This covers every character not placed at CAMERA_FRONT or KITCHEN. Those two
                // were built by SetUpTopCharacterModels, and this one builds the rest.
                if (param.placeType != GameEnum.MypagePlaceType.CAMERA_FRONT && param.placeType != GameEnum.MypagePlaceType.KITCHEN)
                {
                    // Each coroutine is kept in two lists. The local one is used to wait for it,
                    // and _coroutineList lets ClearCoroutine stop it.
                    Coroutine coroutine = StartCoroutine(_SetupBackCharacterModel(param));
                    backSetupCoroutines.Add(coroutine);
                    _coroutineList.Add(coroutine);
                    _coroutineList.Add(StartCoroutine(_CreateReactionMotionCaches(param)));
                }
            }

            // With a single character nothing needs to be waited for, which avoids a frame of
            // delay.
            if (_charaModelParams.Count > 1)
            {
            	// All setups run concurrently. Yielding each Coroutine in turn only ends this
            	// method once the last one is done.
            	foreach (var coroutine in backSetupCoroutines)
            	{
                	yield return coroutine;
            	}
        	}
        }
        #endregion

        /// <summary>
        /// 一番センターに近いモデルを取得する.
        /// </summary>
        /// <returns>The nearest character model.</returns>
        public FocusObject GetNearestCharacterModel()
        {
            // The result is the active model whose neck is most nearly straight ahead of the
            // camera. For example, a neck 30 degrees off the view axis gives a dot of about 0.87
            // and beats one 60 degrees off at 0.5.
            var cameraForward = GameCameraController.Instance.GetActiveCameraTransform().forward;
            var cameraBasePosition = GameCameraController.Instance.basePosition;

            // Starting at 0 means models behind or beside the camera (dot <= 0) are never chosen;
            // if none is in front, the result is null.
            float maxDotValue = 0.0f; // ドット積の最大値.
            Vector3 targetPosition = Vector3.zero;
            CharacterModelController targetModel = null;
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                var param = _charaModelParams[i];
                var model = CharacterManager.Instance.GetCharacterModel(param.modelIndex);

                // Models that are not created or are hidden are never picked.
                if (model == null || !model.GetModelActive())
                {
                    continue;
                }

                // A model without a neck bone cannot be aimed at, so it is skipped.
                var humanTransform = model.GetHumanBoneTransform(HumanBodyBones.Neck);
                if (humanTransform == null)
                {
                    continue;
                }

                // The direction is normalized, so the dot product is the cosine of the angle from
                // the camera's forward, between -1 and 1, whatever the distance.
                var dir = (humanTransform.position - cameraBasePosition).normalized;
                var dot = Vector3.Dot(cameraForward, dir);

                if (dot > maxDotValue)
                {
                    maxDotValue = dot;
                    targetModel = model;
                    targetPosition = humanTransform.position;
                }
            }

            // The returned FocusObject carries the winning dot value and the neck's world
            // position.
            return targetModel != null ? new FocusObject(targetModel, maxDotValue, targetPosition) : null;
        }

        #region 外部制御.

        /// <summary>
        /// 小さく写っているキャラを非アクティブにする
        /// </summary>
        public void DisableViewCharacterModels()
        {
            // After a failed load the models are about to be destroyed by OnEnableComplete, so the
            // active list is left alone.
            if (_loadError)
            {
                return;
            }

            // The list passed on holds only the full-size CAMERA_FRONT and KITCHEN characters and
            // the Dalnomex model. The characters at TV and yoga-mat spots are left out.
            var activeList = new List<int>();
            foreach (var param in _charaModelParams)
            {
                // 全身に写っているキャラは、アクティブの制御を今まで通りとする
                if (param.placeType == GameEnum.MypagePlaceType.CAMERA_FRONT || param.placeType == GameEnum.MypagePlaceType.KITCHEN)
                {
                    activeList.Add(param.modelIndex);
                }
            }

            //Meloは最後まで消す予定なし
            activeList.Add(_dalnomexModelIndex);

            // Whatever SetCharacterActiveList does with models missing from the array, it receives
            // the same set on every call.
            CharacterManager.Instance.SetCharacterActiveList(activeList.ToArray());
        }
        /// <summary>
        /// 小さく写っているキャラをアクティブにする
        /// </summary>
        /// <param name="dalnomex">メインではないMELOも表示するかどうかの判断.</param>
        public void EnableViewCharacterModels(bool dalnomex = true)
        {
            // Every character's model index goes in, including any -1 left by a load that never
            // started.
            var activeList = new List<int>();
            foreach (var param in _charaModelParams)
            {
                activeList.Add(param.modelIndex);
            }

            // In VR the Dalnomex model is left out, because SetVR and the VR center change create
            // it separately.
            if (dalnomex)
            {
                activeList.Add(_dalnomexModelIndex);
            }

            CharacterManager.Instance.SetCharacterActiveList(activeList.ToArray());
        }

        /// <summary>
        /// たおたお画像の表示準備が終わった時.
        /// </summary>
        /// <param name="manager">HomeSceneManager.</param>
        public void OnEnableComplete(HomeSceneManager manager)
        {
            // This is the single place where a failed model or motion load leads to destroying all
            // character models.
            if ( _loadError)
            {
                manager.DestroyCharacterModels();
            }
        }

        /// <summary>
        /// Meloのモデルのロードを行う
        /// </summary>
        /// <returns>The dalnomex model.</returns>
        /// <param name="onLoadEnd">On load end.</param>
        private IEnumerator _CreateDalnomexModel(System.Action<bool> onLoadEnd = null)
        {
            // The Dalnomex model takes whatever free slot CharacterManager reports. The index is
            // used later to exclude it from touches and to switch it on and off.
            _dalnomexModelIndex = CharacterManager.Instance.GetFreeModelIndex();
            // This counter is only ever set here, so the staleness check in _PlayMotion always
            // matches for the Dalnomex model.
            _dalnomexMotionIndex = 0;
            List<string> parts = new List<string>();
            parts.Add(DalnomexResourceDefine.CharacterModel.DALNOMEX_BODY);
            parts.Add(DalnomexResourceDefine.CharacterModel.DALNOMEX_FACE);
            bool finishedModelLoad = false;
            // The model is built from the body and face parts. The callback runs on failure too,
            // so the wait below always ends.
            CharacterManager.Instance.UpdateModel(_dalnomexModelIndex, parts,
            (success) => {
                if (!success)
                {
                    // モデルロード失敗
                    Debug.Log("Dalnomex model load Fail.");
                }
                finishedModelLoad = true;
                var chara = CharacterManager.Instance.GetCharacterModel(_dalnomexModelIndex);
                if (chara != null)
                {
                    // The shadow size is set only when a model object exists, which may be after a
                    // failed load as well.
                    chara.SetShadowSize(DALNOMEX_SHADOW_SIZE);
                }
                if (onLoadEnd != null)
                {
                    onLoadEnd(success);
                }
            }, null);

            // The caller of this coroutine resumes only once the model callback has run.
            yield return new WaitUntil(() => finishedModelLoad);
        }

        /// <summary>
        /// マイページキャラの着せ替えを一旦すべて破棄する.
        /// </summary>
        public void ResetCharacterModels()
        {
            // 次に写真を保存するタイミングで、着せ替えを行うため、
            // 一旦を書き替えのアイテムをすべて破棄して、最初の状態に戻す.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                // Only entries with a model index are touched. Clips and scale go back to their
                // initial state before the next dress-up.
                CharacterModelParam param = _charaModelParams[i];
                if (param != null && param.modelIndex != -1)
                {
                    CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                    if (chara!= null)
                    {
                        chara.ResetAnimationClips();
                        chara.ResetJCharaScale();
                    }
                }
            }
            // SetCharacterActiveAll(false) is called after the resets, so the reset models are
            // also switched off.
            CharacterManager.Instance.SetCharacterActiveAll(false);
        }

        /// <summary>
        /// センターキャラをカメラのほうに向かせる.
        /// </summary>
        private void _SetCenterCameraLook()
        {
            // Only OTHER motions aim the center at the camera. After a touch reaction, its end
            // callback calls ResetLookTarget.
            var cameraTransform = GameCameraController.Instance.GetActiveCameraTransform();
            CharacterManager.Instance.SetCharacterLookTarget(_centerModelIndex, cameraTransform, 1.0f);
        }

        /// <summary>
        /// キャラクターのTransform設定.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _SetModelTransform(CharacterModelParam param)
        {
            // A model that was never created, with index -1, keeps whatever transform it had.
            if (param.modelIndex != -1)
            {
                if (!isVR)
                {
                    // The lookup relies on every place type being in _characterPositionList. All
                    // four are listed, and only CAMERA_FRONT is offset, to z -1.14; the others sit
                    // at the origin.
                    CharacterManager.Instance.SetCharacterPosition(param.modelIndex, _characterPositionList[param.placeType]);
                }//VRはRootを手動で合わせる必要があるためスキップ.
                else
                {
                    // In VR every model is placed at the origin, whatever its spot.
                    CharacterManager.Instance.SetCharacterPosition(param.modelIndex, new Vector3(0.0f, 0.0f, 0.0f));
                }
                //マイルーム以外では、モデルが右向いてるので、補正してあげる必要あり.
                CharacterManager.Instance.SetCharacterRotation(param.modelIndex, Quaternion.identity);
            }
        }

        /// <summary>
        /// マイページキャラの配置.
        /// </summary>
        private void _SetUpCharaPlaces()
        {
            // Example with four characters, where index 2 is the center. The candidates start as 0
            // to 3. Index 2 gets CAMERA_FRONT, leaving 0, 1 and 3. A random draw, say index 1,
            // gets KITCHEN. Indices 0 and 3 then take TV and YOGA_MAT in random order.
            List<int> randomEntryIndexes = new List<int>();
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                randomEntryIndexes.Add(i);
            }

            // センターキャラを配置.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                // Only the first center found is placed, because of the break. When none matches,
                // every character goes into the random draws.
                CharacterModelParam param = _charaModelParams[i];
                if (_IsCenter(param))
                {
                    param.placeType = GameEnum.MypagePlaceType.CAMERA_FRONT;
                    randomEntryIndexes.Remove(i);
                    break;
                }
            }

            // The kitchen spot goes to a random non-center character only when there are at least
            // two characters.
            if (_charaModelParams.Count >= 2)
            {
                // 調理シーンのキャラを配置.
                int randomIndex = UnityEngine.Random.Range(0, randomEntryIndexes.Count);
                // Random.Range with int arguments excludes the maximum, so the draw always falls
                // inside the remaining candidates.
                _charaModelParams[randomEntryIndexes[randomIndex]].placeType = GameEnum.MypagePlaceType.KITCHEN;
                randomEntryIndexes.RemoveAt(randomIndex);
            }

            // Remaining characters take distinct random spots from _randomPositionList, without
            // repeats. With more characters than spots, the extra ones keep their previous place
            // type.
            if (randomEntryIndexes.Count > 0)
            {
                // A copy is taken so that removing drawn spots leaves the static list untouched.
                List<GameEnum.MypagePlaceType> tmpRandomPositions = new List<GameEnum.MypagePlaceType>(_randomPositionList);
                // 背後に配置したキャラを配置.
                foreach (var index in randomEntryIndexes)
                {
                    // Each spot drawn is removed from the copy, so no two characters share TV or
                    // YOGA_MAT.
                    if (tmpRandomPositions.Count > 0)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, tmpRandomPositions.Count);
                        _charaModelParams[index].placeType = tmpRandomPositions[randomIndex];
                        tmpRandomPositions.RemoveAt(randomIndex);
                    }
                }
            }
        }

        /// <summary>
        /// キャラクターのコライダー設定.
        /// </summary>
        private void _SetCharacterCollider(bool active)
        {
            // Models still loading are skipped, because their colliders are switched on by
            // _SetupCharacterModel once the download ends.
            foreach (var param in _charaModelParams)
            {
                if (param.modelIndex != -1 && !param.isLoadingModel)
                {
                    var chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                    if (chara != null)
                    {
                        chara.SetEnableColliders(active);
                    }
                }
            }
        }

        /// <summary>
        /// 指定のIndexのキャラのCharaModelParamを取得する.
        /// </summary>
        /// <returns>The chara parameter.</returns>
        /// <param name="modelIndex">Model index.</param>
        private CharacterModelParam _GetCharaParam(int modelIndex)
        {
            // The value -1 returns null without a warning. Only an index that is set but unknown
            // is logged.
            if (modelIndex == -1) return null;

            foreach (var param in _charaModelParams)
            {
                if (param.modelIndex == modelIndex)
                {
                    return param;
                }
            }
            // The Dalnomex model's index is not in _charaModelParams, so it always lands here, and
            // callers guard against it before calling.
            Debug.LogWarning("取得しようとしたキャラクターの情報がありません。:" + modelIndex);
            return null;
        }

        /// <summary>
        /// キャラクタータッチ処理.
        /// </summary>
        /// <param name="ctd">タッチ情報.</param>
        public void CharacterTouchAction(CharacterTouchData ctd)
        {
            // Touches are handled in three ways. Dalnomex touches are ignored, touches on the
            // center pick a reaction by body part and touch count, and any other character gets a
            // plain TOUCH reaction.
            int modelIndex = ctd.modelIndex;
            // The Dalnomex check comes first, so a touch on that model never reaches the reaction
            // code, even if an index were shared.
            if (modelIndex == _dalnomexModelIndex)
            {
                // Meloのタッチは階段から落ちてしまうため無効化.
            }
            else if (modelIndex == _centerModelIndex)
            {
                // Touches on the center character are ignored while the login motion plays, so it
                // cannot be cut off.
                if (_currentMotionType != MotionType.LOGIN)
                {
                    // 触っている箇所によってリアクションを変更する.
                    if (ctd.detail == CharacterModelDefine.BodyType.HEAD)
                    {
                        bool exec = false;
                        // Once a body part has been touched MYPAGE_REACTION_HATE_TOUCH_COUNT
                        // times, the "many touch" reaction is used. Counters rise only when the
                        // reaction call returns true, and they reset when the center changes.
                        if (_headTouchCount >= GameDefine.MYPAGE_REACTION_HATE_TOUCH_COUNT)
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.HEAD_MANY_TOUCH);
                        }
                        else
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.HEAD_TOUCH);
                        }
                        // With a threshold of N, the first N counted head touches use HEAD_TOUCH
                        // and every later one uses HEAD_MANY_TOUCH, until Reset or a center
                        // change.
                        if (exec)
                        {
                            _headTouchCount += 1;
                        }
                    }
                    else if (ctd.detail == CharacterModelDefine.BodyType.CHEST)
                    {
                        // Chest touches follow the same threshold rule with their own counter.
                        bool exec = false;
                        if (_chestTouchCount >= GameDefine.MYPAGE_REACTION_HATE_TOUCH_COUNT)
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.CHEST_MANY_TOUCH);
                        }
                        else
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.CHEST_TOUCH);
                        }
                        if (exec)
                        {
                            _chestTouchCount += 1;
                        }
                    }
                    else
                    {
                        // Any body part other than HEAD or CHEST shares this third counter and the
                        // TOUCH or MANY_TOUCH pair.
                        bool exec = false;
                        if (_otherTouchCount >= GameDefine.MYPAGE_REACTION_HATE_TOUCH_COUNT)
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.MANY_TOUCH);
                        }
                        else
                        {
                            exec = _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.TOUCH);
                        }
                        if (exec)
                        {
                            _otherTouchCount += 1;
                        }
                    }
                }
            }
            else
            {
                // Characters other than the center always use the basic TOUCH reaction, and no
                // counter is kept for them.
                _PlayCharacterReactionMotion(modelIndex, GameEnum.MypageReactionType.TOUCH);
            }
        }
        #endregion

        #region private 関数.

        private void _SetUpCharaModelParams(List<CharacterParam> charaParams)
        {
            // One model param is created per character entry, in the same order. That list order
            // later decides center rotation and which entry wins in the first-match searches.
            _charaModelParams = new List<CharacterModelParam>();
            foreach (var chara in charaParams)
            {
                var param = new CharacterModelParam(chara);
                _charaModelParams.Add(param);
            }

            // With the center index at -1, _IsCenter uses each character's isCenter flag during
            // the following place and motion setup.
            _centerModelIndex = -1;
        }

        /// <summary>
        /// マイページで3D <=> VR の表示切替.
        /// </summary>
        public IEnumerator ChangeViewMode(System.Action onLoadEnd = null)
        {
            // After a load error the coroutine ends without calling onLoadEnd.
            if (_loadError)
            {
                yield break;
            }

            //キャラ最や遷移時に、詳細にマイページに行くとモデルを表示するアクションがなく、表示されない事がある
            if (!_createBackCharaInfo)
            {
                // The first switch builds the back characters. After that they are only
                // re-enabled.
                yield return StartCoroutine(SetUpViewCharacterModels());
            }
            else
            {
                // EnableViewCharacterModels is called with its default, so the Dalnomex model is
                // shown too.
                EnableViewCharacterModels();
            }

            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                // The loop index i is captured by the lambda; WaitWhile evaluates it while this
                // iteration is paused, so each character is read correctly.
                yield return new WaitWhile(() => _charaModelParams[i].isLoadingModel);
            }

            // The callback runs only after every character has stopped loading.
            if (onLoadEnd != null)
            {
                onLoadEnd();
            }
        }

        /// <summary>
        /// センターキャラの入れ替え.
        /// </summary>
        public IEnumerator ChangeCenterCharacter()
        {
            // The old center stops talking before anything changes. This assumes a center model
            // exists at _centerModelIndex.
            CharacterManager.Instance.GetCharacterModel(_centerModelIndex).StopTalk();
            _currentMotionType = MotionType.NONE;

            CharacterModelParam center = null;
            // Example with three characters: when the center is entry 1, entry 2 becomes the next
            // center, and after entry 2 comes entry 0.
            int paramIndex = _GetNextCenterParamIndex();
            if (paramIndex != -1)
            {
                _centerModelIndex = _charaModelParams[paramIndex].modelIndex;
                center = _charaModelParams[paramIndex];
            }
            // When the current center is not in the list, the coroutine ends here. The old
            // center's talk and the motion type have already been reset.
            if (center == null)
            {
                yield break;
            }

            // The touch counters restart for the new center, so its many-touch reactions need N
            // fresh touches.
            _headTouchCount = 0;
            _chestTouchCount = 0;
            _otherTouchCount = 0;
            // The places are drawn again with the new center index, so the new center moves to
            // CAMERA_FRONT and the others are redistributed at random.
            _SetUpCharaPlaces();
            // The voice cache is emptied before motion setup, and _LoadLoginMotion and
            // _LoadAutoMotion then cache the new center's voices again.
            _ClearVoiceCache();
            // This also draws the login situation and login motion again, and rebuilds the
            // auto-motion list for the new center.
            _SetUpCharaMotions();
            // Old motion caches are cleared only after places and motions have been worked out
            // again, so the new idle and reaction names are kept.
            _RemoveUnnecessaryMotionCache();

            // The new center blends to its camera-front idle at once, before its model setup
            // finishes.
            if (center.defaultIdleMotionName != null)
            {
                // This coroutine is not recorded in _coroutineList. It plays only if the default
                // idle entry is still in the motion cache and the model is not marked as loading.
                StartCoroutine(_PlayMotion(center.defaultIdleMotionName, center.modelIndex, 0.0f));
            }

            // One frame passes so the default idle blend can start before the model is rebuilt.
            yield return 0;

            // The center model is rebuilt through the same path as in the first setup, and
            // _centerModelIndex moves to the new model's index.
            yield return _SetupCharacterModel(center);
            // Because the login motion has already played, _PlayFirstMotion starts the new
            // center's idle here.
            _PlayFirstMotion(center);

            // Every non-center character is rebuilt. _SetupBackCharacterModel first hides the old
            // model, then builds, plays and fades in the new one.
            List<Coroutine> backSetupCoroutines = new List<Coroutine>();
            foreach (CharacterModelParam param in _charaModelParams)
            {
                if (!_IsCenter(param))
                {
                    Coroutine coroutine = StartCoroutine(_SetupBackCharacterModel(param));
                    backSetupCoroutines.Add(coroutine);
                    _coroutineList.Add(coroutine);
                    _coroutineList.Add(StartCoroutine(_CreateReactionMotionCaches(param)));
                }
            }
            // The new center's reaction caches load in the background. Touches on it are ignored
            // until they finish.
            _coroutineList.Add(StartCoroutine(_CreateReactionMotionCaches(center)));

            //1キャラしかいないのに、_SetupBackCharacterのisLoadModelの待ちで
            //ログインボイス再生のタイミングを1フレーム待つので修正
            if ( _charaModelParams.Count > 1 )
            {
                // Waiting on each back setup means the caller resumes only after every rebuilt
                // character has its first motion.
                foreach (var coroutine in backSetupCoroutines)
                {
                    yield return coroutine;
                }
            }
        }

        /// <summary>
        /// 次のセンターキャラのインデックスを取得する.
        /// </summary>
        /// <returns>The next center index.</returns>
        private int _GetNextCenterParamIndex()
        {
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                if (param.modelIndex == _centerModelIndex)
                {
                    // This wraps to the first entry after the last one. For example, with 3
                    // characters, index 2 is followed by 0. It returns -1 when no entry matches
                    // the current center.
                    return ((i + 1) % _charaModelParams.Count);
                }
            }
            return -1;
        }

        /// <summary>
        /// 首の位置を取得.
        /// </summary>
        /// <returns>The neck position.</returns>
        public float GetNeckPosition()
        {
            // The first entry whose character data is flagged isCenter is used, not
            // _centerModelIndex, so the result stays on that character after the center rotates.
            foreach (CharacterModelParam param in _charaModelParams)
            {
                if (param.chara.isCenter)
                {
                    CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                    // The world y of the Chest bone is returned. It is 0 when no entry is flagged.
                    Vector3 p = chara.GetHumanBoneTransform(HumanBodyBones.Chest).position;
                    return p.y;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// _charaModelParamsを探して色々するのがめんどくさいので、インデックスで探す
        /// </summary>
        /// <returns>The chara model parameter.</returns>
        /// <param name="modelIndex">Model index.</param>
        private CharacterModelParam _GetModelParamByModelIndex(int modelIndex)
        {
            // Unlike _GetCharaParam, this has no -1 shortcut and no warning. _PlayMotion relies on
            // that to look up the Dalnomex model quietly and get null.
            foreach (CharacterModelParam param in _charaModelParams)
            {
                if (param.modelIndex == modelIndex)
                {
                    return param;
                }
            }

            return null;
        }


        /// <summary>
        /// モデルのロード中
        /// </summary>
        /// <returns>The create model.</returns>
        public IEnumerator WaitModelCreate()
        {
            // Each iteration captures its own param, so the waits run one character after another.
            // The coroutine ends when the last model has loaded.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                yield return new WaitWhile(()=>param.isLoadingModel);
            }
        }

        #region 各種パラメータ取得.
        /// <summary>
        /// 後方に写っているキャラクターのパラメータを取得する.
        /// </summary>
        /// <returns>The back character model parameters.</returns>
        public List<CharacterModelParam> GetBackCharacterModelParams()
        {
            // A new list is built on each call, so the caller can change it without touching the
            // manager's own list.
            List<CharacterModelParam> backModelList = new List<CharacterModelParam>();
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                if (!_IsCenter(param))
                {
                    backModelList.Add(param);
                }
            }
            return backModelList;
        }

        public string GetCenterCharacterId()
        {
            // The result is null while no center has been set or when its entry is missing.
            var param = _GetCharaParam(_centerModelIndex);
            if (param != null)
            {
                return param.chara.characterId;
            }
            return null;
        }

        public CharacterModelController GetCenterCharacterModel()
        {
            // This may return null before the center model is created, because _centerModelIndex
            // starts at -1.
            return CharacterManager.Instance.GetCharacterModel(_centerModelIndex);
        }

        public List<string> GetCenterCharacterGadgets()
        {
            var param = _GetCharaParam(_centerModelIndex);
            if (param != null)
            {
                // This hands back the gadget list stored on the center's entry. Motion setup
                // replaces that list, so a later setup can change what the caller sees.
                return param.gadgets;
            }

            return null;
        }

        /// <summary>
        /// 一番カメラ中央に写っているキャラを取得.
        /// </summary>
        /// <returns>The nearest character model index.</returns>
        public int GetNearestCharacterModelIndex(List<int> modelIndexies)
        {
            // Both positions are treated as vectors from the origin, and the smallest angle
            // between them wins.
            Vector3 cameraBasePosition = GameCameraController.Instance.basePosition;

            // Vector2.Angle returns at most 180, so starting at 360 lets the first model always
            // take the lead.
            float nearestDegree = 360.0f;
            int nearestModelIndex = -1;
            for (int i = 0; i < modelIndexies.Count; i++)
            {
                var model = CharacterManager.Instance.GetCharacterModel(modelIndexies[i]);
                // Vector2.Angle uses only x and y, so the z components of both positions are
                // ignored.
                float degree = Vector2.Angle(cameraBasePosition, model.GetPosition());
                if (degree < nearestDegree)
                {
                    nearestDegree = degree;
                    nearestModelIndex = model.modelIndex;
                }
            }
            // The result is -1 only when the list passed in is empty.
            return nearestModelIndex;
        }

        /// <summary>
        /// 指定の位置にいるキャラモデルのアクティブを設定する.
        /// </summary>
        /// <param name="placeType">Place type.</param>
        /// <param name="active">If set to <c>true</c> active.</param>
        public void SetCharacterModelActive(GameEnum.MypagePlaceType placeType, bool active)
        {
            // Only the first character at the given place with an existing model is changed. The
            // break stops after it.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                if (param.placeType == placeType)
                {
                    CharacterModelController model = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                    if (model != null)
                    {
                        // When a model is hidden, any voice it is playing is stopped too.
                        model.SetModelActive(active);

                        if (!active)
                        {
                            model.StopTalk();
                        }

                        break;
                    }
                }
            }
        }
        #endregion

        #region 自動再生処理

        /// <summary>
        /// 自動再生処理の更新.
        /// </summary>
        public void UpdateAutoMotion()
        {
            // 特定のモーションが再生されていたら、経過時間リセット.
            if (_currentMotionType != MotionType.NONE)
            {
                // Any running motion holds the timer at zero, so the 30 seconds count only from
                // the end of the last motion.
                _autoVoiceTime = 0.0f;
                return;
            }

            // Time.deltaTime adds the seconds since the last frame. At 60 frames per second, the
            // 30 second interval is reached after 1800 frames of idling.
            _autoVoiceTime += Time.deltaTime;

            if (_autoVoiceTime >= AUTO_VOICE_INTERVAL)
            { // 自動再生間隔.
                // The timer is reset after playing, and the motion started here sets the type to
                // OTHER, which holds the timer at zero until the motion ends.
                _PlayCharacterAutoMotion();

                _autoVoiceTime = 0.0f;
            }
        }

        #endregion

        public bool CheckVRMaster()
        {
            // The result is true only when the master data has a VR idle motion for the center
            // character at its current place.
            var param = _GetCharaParam(_centerModelIndex);

            Network.MypageIdleMotionInfo motionInfo = null;
            if (param != null && param.chara != null)
            {
                motionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(param.chara.characterId, param.placeType, true);
            }
            return motionInfo != null;
        }

        #region モーション処理.

        /// <summary>
        /// マイページモーションのセットアップ.
        /// </summary>
        private void _SetUpCharaMotions()
        {
            // The Dalnomex idle motion is drawn at random from the master. An empty result falls
            // back to the fixed default.
            _dalnomexMotionName = DalnomexDataManager.GetMaster().GetRandomSubCharacterMotion(GameDefine.SUB_CHARACTER_ID_DALNOMEX);
            if (string.IsNullOrEmpty(_dalnomexMotionName))
            {
                _dalnomexMotionName = DalnomexResourceDefine.Motion.MYPAGE_DALNOMEX_IDLE_MOTION;
            }

            // For each character, the idle motion for its place decides its reaction set, and its
            // camera-front idle is kept as defaultIdleMotionName for when it becomes center.
            foreach (CharacterModelParam param in _charaModelParams)
            {
                // マイページキャラクターの待機モーションのロード.
                Network.MypageIdleMotionInfo idleMotionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(param.chara.characterId, param.placeType, false);
                // Without an idle entry the rest of the setup is skipped for this character, so it
                // keeps its previous idle ID, gadgets and reactions.
                if (idleMotionInfo == null)
                {
                    Debug.LogWarningFormat("motion master not faund. characterId: {0} placeType : {1}", param.chara.characterId, param.placeType);
                    continue;
                }
                string motionId = idleMotionInfo.mypageIdleMotionId;
                param.idleMotionId = motionId;

                // The gadget array is copied into a new list, so later changes to param.gadgets do
                // not reach the master data.
                if (idleMotionInfo.gadget != null)
                {
                    param.gadgets = new List<string>(idleMotionInfo.gadget);
                }
                else
                {
                    param.gadgets = new List<string>();
                }

                Network.MypageIdleMotionInfo defaultIdleMotionInfo;
                // The camera-front idle is looked up whatever the current place, so any character
                // can blend into the center pose at once.
                defaultIdleMotionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(param.chara.characterId, GameEnum.MypagePlaceType.CAMERA_FRONT, false);
                if (defaultIdleMotionInfo != null)
                {
                    param.defaultIdleMotionName = DalnomexResourceDefine.Motion.GetMypageMotion(defaultIdleMotionInfo.mypageIdleMotionId);
                }

                // リアクションモーションを.
                _LoadReactionMotion(param);

                // Only the center gets login and auto motions. The login load runs first because
                // _LoadAutoMotion may replace the autoMotions list it builds.
                if (_IsCenter(param))
                {
                    _LoadLoginMotion(param);

                    _LoadAutoMotion(param);
                }
            }
        }

        /// <summary>
        /// リアクションモーションロード.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _LoadReactionMotion(CharacterModelParam param)
        {
            // Reactions are tied to the idle motion ID, not the character, so a character's
            // reaction set changes with its place.
            HashSet<string> reactionMotionIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionIds(param.idleMotionId);
            param.reactionMotionIds = reactionMotionIds;
        }

        /// <summary>
        /// ログインモーションのリストロード.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _LoadLoginMotion(CharacterModelParam param)
        {
            // ログインタイミング判定.
            _loginSituation = GameEnum.MypageSituationType.TRANSITION;
            // A change of day term since the last visit means a LOGIN; otherwise the visit counts
            // as a TRANSITION.
            if (MypageDataManager.Instance.beforeDayTerm != (int)GameDefine.GetDayTerm())
            {
                // Example: a previous visit in one day term and a login in another gives LOGIN.
                // Two visits in the same term give TRANSITION.
                _loginSituation =GameEnum.MypageSituationType.LOGIN;
            }

            // ログインモーションの取得.
            var list = DalnomexDataManager.GetMaster().GetMypageLoginMotionList(param.chara.characterId, _loginSituation);
            // When there is no list, the character keeps its previous loginMotion and autoMotions.
            if (list == null || list.list == null)
            {
                Debug.LogWarningFormat("ログインモーションロード失敗", param.chara.characterId);
                return;
            }

            // Only active motions are considered. An empty result leaves loginMotion and
            // autoMotions as they were.
            var motionList = list.GetActiveMotionList(param.chara.characterId);
            if (motionList != null && motionList.Count > 0)
            {
                // The login motion also adds motions to autoMotions; _LoadAutoMotion then replaces
                // the list when TRANSITION data exists.
                param.autoMotions = new List<Network.MypageLoginMotionInfo>();

                // Example: with active motions A and B and an interval motion C, autoMotions
                // becomes A and B, and the login motion is C. Without C, it is drawn from A and B.
                List<Network.MypageLoginMotionInfo> intervalMotionList = new List<Network.MypageLoginMotionInfo>();

                // 経過時間が関連するモーションを除外する.
                foreach (var motion in motionList)
                {
                    // A motion with several LOGIN_INTERVAL conditions is added to the interval
                    // list once for each of them, which raises its chance in the login draw.
                    bool skip = false;
                    if (motion.conditions.point != null)
                    {
                        foreach (ConditionPointResponseData condition in motion.conditions.point)
                        {
                            // Motions with a LOGIN_INTERVAL condition are skipped for auto-play;
                            // if any exist, the login motion is drawn only from them.
                            if (condition.type == GameEnum.PointType.LOGIN_INTERVAL)
                            {
                                intervalMotionList.Add(motion);
                                skip = true;
                            }
                        }
                    }

                    // Only motions kept for auto-play are cached here. An interval login motion is
                    // cached later in _SetupCharacterModel.
                    if (!skip)
                    {
                        _AddMotionCache(motion.resourceId);
                        _AddVoiceCache(motion.voiceId);
                        param.autoMotions.Add(motion);
                    }
                }

                // 経過時間が関連するモーションの中に何かあったら使おう.
                if (intervalMotionList.Count > 0)
                {
                    motionList = intervalMotionList;
                }

                // ログインモーションの再生.
                int index = UnityEngine.Random.Range(0, motionList.Count);
                // The draw is always from a non-empty list, because the block runs only when
                // motionList has entries and the interval list replaces it only when it is not
                // empty.
                param.loginMotion = motionList[index];
            }
        }

        /// <summary>
        /// ログイン後のオートモーションのリストロード.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _LoadAutoMotion(CharacterModelParam param)
        {
            // ログインモーションの取得.
            var list = DalnomexDataManager.GetMaster().GetMypageLoginMotionList(param.chara.characterId, GameEnum.MypageSituationType.TRANSITION);
            // When there is no TRANSITION data, the autoMotions left by _LoadLoginMotion stay in
            // use.
            if (list == null || list.list == null)
            {
                Debug.LogWarningFormat("自動モーションロード失敗", param.chara.characterId);
                return;
            }

            // An empty active list also leaves the earlier autoMotions in place.
            var motionList = list.GetActiveMotionList(param.chara.characterId);
            if (motionList != null && motionList.Count > 0)
            {
                // The list is replaced, not added to, so LOGIN-situation motions from
                // _LoadLoginMotion no longer auto-play once TRANSITION data exists.
                param.autoMotions = new List<Network.MypageLoginMotionInfo>();

                // This list is filled nowhere in this method. Interval motions are just skipped.
                List<Network.MypageLoginMotionInfo> intervalMotionList = new List<Network.MypageLoginMotionInfo>();

                // 経過時間が関連するモーションを除外する.
                foreach (var motion in motionList)
                {
                    // Any LOGIN_INTERVAL condition excludes the motion from auto-play.
                    bool skip = false;
                    if (motion.conditions.point != null)
                    {
                        foreach (ConditionPointResponseData condition in motion.conditions.point)
                        {
                            if (condition.type == GameEnum.PointType.LOGIN_INTERVAL)
                            {
                                skip = true;
                            }
                        }
                    }

                    if (!skip)
                    {
                        _AddMotionCache(motion.resourceId);
                        _AddVoiceCache(motion.voiceId);
                        param.autoMotions.Add(motion);
                    }
                }
            }
        }

        /// <summary>
        /// モーション再生.
        /// </summary>
        /// <param name="motionName">Motion name.</param>
        /// <param name="modelIndex">Model index.</param>
        /// <param name="transitionDuration">Transition duration.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="callBackWaitTime">コールバックを呼ぶまでの時間</param>
        private IEnumerator _PlayMotion(string motionName, int modelIndex, float transitionDuration = 0.0f, System.Action callback = null, float callBackWaitTime = 0.0f)
        {
            // Nothing plays without a name, a model index and a cache entry. Names must be cached
            // through _AddMotionCache first.
            if (motionName == null || modelIndex == -1)
            {
                yield break;
            }

            MypageMotionInfo motionInfo = null;
            if (!_motionList.TryGetValue(motionName, out motionInfo))
            {
                yield break;
            }

            // The Dalnomex model has no param, so it passes the loading check with param null.
            CharacterModelController model = CharacterManager.Instance.GetCharacterModel(modelIndex);
            CharacterModelParam param = _GetModelParamByModelIndex(modelIndex);
            if ((param != null && param.isLoadingModel) || model == null)
            {
                yield break;
            }

            // The entry's motion stays null until its load callback stores the asset.
            MotionDefine motion = motionInfo.motion;

            // transitionDuration is the blend time from the current motion into this one.
            model.PlayMotion(motion, transitionDuration);

            // 別のモーションの再生、
            int motionIndex = 0;
            // The counter is read through _GetCharaParam, so only characters in the list get
            // staleness tracking.
            if (modelIndex != _dalnomexModelIndex)
            {
                // The counter rises on every play, so a callback from an older _PlayMotion finds a
                // newer index and quits; only the latest motion's end callback runs, and it
                // returns the model to idle.
                _GetCharaParam(modelIndex).currentMotionIndex += 1;
                motionIndex = _GetCharaParam(modelIndex).currentMotionIndex;
            }
            else
            {
                motionIndex = _dalnomexMotionIndex;
            }
            
            // Without a callback the coroutine ends right after starting the motion.
            if (callback != null)
            {
                // An explicit wait replaces the clip-length timing. _PlayCharacterMotion uses it
                // for looping motions, timed by their voice.
                if (callBackWaitTime > 0.0f)
                {
                    yield return new WaitForSeconds(callBackWaitTime);
                }
                else
                {
                    // With no explicit wait, the callback fires 0.1 seconds before the clip ends,
                    // so the blend back to idle starts before the last frame. For example, a 3.0
                    // second clip calls back at 2.9 seconds.
                    yield return new WaitForSeconds(motion.length - 0.1f);
                }
                int currentMoitonIndex = 0;
                if (modelIndex != _dalnomexModelIndex)
                {
                    currentMoitonIndex = _GetCharaParam(modelIndex).currentMotionIndex;
                }
                else
                {
                    currentMoitonIndex = _dalnomexMotionIndex;
                }
                // The callback is skipped if another motion started on this model during the wait
                // or if this component has been disabled, so a stale end callback never overwrites
                // the newer motion.
                if (!this.enabled || currentMoitonIndex != motionIndex)
                {
                    yield break;
                }
                callback();
            }
        }

        /// <summary>
        /// マイページキャラのモーション再生.
        /// </summary>
        /// <param name="motionName">Motion name.</param>
        private void _PlayCharacterMotion(string motionName, int modelIndex, MotionType type, System.Action motionEndProcess = null)
        {
            // This plays a motion on any character and then returns it to idle. The type decides
            // the blend times and, for the center, the manager-wide motion state.
            if (motionName == null)
            {
                Debug.Log("motionName not faund.");
                return;
            }

            // Defaults: a 0 second blend in, and the reaction end time to blend back.
            float beforeTransitionTime = 0.0f;
            float endTransitionTime = GameDefine.MYPAGE_REACTION_MOTION_END_TRANSITION_TIME;
            float callbackWaitTime = 0.0f;

            // A transition login blends back to idle more slowly, using the OTHER transition time.
            if (type == MotionType.TRANSITION)
            {
                endTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
            }
            // OTHER blends in and out over the OTHER time, and turns the center to face the
            // camera.
            if (type == MotionType.OTHER)
            {
                beforeTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
                endTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
                _SetCenterCameraLook();
            }
            // VR blends in over the OTHER time and back with the default end time.
            if (type == MotionType.VR)
            {
                beforeTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
            }
            // VR_BACK has its own blend-back time.
            if (type == MotionType.VR_BACK)
            {
                beforeTransitionTime = GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME;
                endTransitionTime = GameDefine.MYPAGE_REACTION_VR_BACK_MOTION_TRANSITION_TIME;
            }

            // Only the center updates _currentMotionType, which gates touches, auto play and VR
            // focus.
            if (modelIndex == _centerModelIndex)
            {
                // _currentVoice is set by _PlayCenterVoice just before this, so a looping reaction
                // is timed by the voice started with it.
                if (_currentVoice != null)
                {
                    MypageMotionInfo motionInfo = null;
                    if (_motionList.TryGetValue(motionName, out motionInfo))
                    {
                        if (motionInfo.motion != null && motionInfo.motion.isLoop)
                        {
                            // A looping reaction has no natural end, so its length comes from the
                            // voice instead. For example, a 4.2 second clip waits 4.2 seconds plus
                            // MYPAGE_REACTION_VOICE_WAIT_TIME before going back to idle.
                            callbackWaitTime = _currentVoice.length + GameDefine.MYPAGE_REACTION_VOICE_WAIT_TIME;
                        }
                    }
                }
                _currentMotionType = type;
            }

            // The param reference is captured, so the end callback resets the state of this
            // character even if the center changes meanwhile.
            CharacterModelParam chara = _GetCharaParam(modelIndex);
            // The per-character type blocks VR focus and idle voices for this model until the
            // motion ends.
            chara.motionType = type;
            // The end callback resets both the manager-wide and the per-character motion type to
            // NONE, which restarts the auto-motion timer in UpdateAutoMotion and lets VR focus
            // react again.
            _coroutineList.Add(StartCoroutine(_PlayMotion(motionName, modelIndex, beforeTransitionTime, () =>
            {
                _currentMotionType = MotionType.NONE;
                chara.motionType = MotionType.NONE;

                // After VR reactions the model returns to the VR idle motion; after any other
                // motion it returns to the normal idle motion.
                if (type != MotionType.VR && type != MotionType.VR_BACK)
                {
                    _coroutineList.Add(StartCoroutine(_PlayMotion(chara.idleMotionName, modelIndex, endTransitionTime)));
                }
                else
                {
                    _coroutineList.Add(StartCoroutine(_PlayMotion(chara.vrIdleMotionName, modelIndex, endTransitionTime)));
                }
                if (motionEndProcess != null)
                {
                    motionEndProcess();
                }
            }, callbackWaitTime)));
        }

        /// <summary>
        /// マイページキャラのリアクションモーションを再生する
        /// </summary>
        /// <param name="modelIndex">モデルのインデックス.</param>
        /// <param name="reactionType">State.</param>
        /// <returns>タッチ経験値を獲得できるかどうか</returns>
        private bool _PlayCharacterReactionMotion(int modelIndex, GameEnum.MypageReactionType reactionType)
        {
            // Reactions are refused while reaction assets or the fade-in are not finished, so no
            // half-loaded motion is played.
            CharacterModelParam chara = _GetCharaParam(modelIndex);
            // Until _CreateReactionMotionCaches finishes for this character, the touch is ignored
            // and returns false, so the touch counters do not rise.
            if (chara.modelIndex == modelIndex && !chara.reactionMotionLoadFinished)
            {
                // リアクションモーションのロードが完了してなかったら何もしない
                return false;
            }

            // ロード中.
            if (chara.modelLoading)
            {
                // modelLoading is true from the transparent start until the fade completes.
                return false;
            }

            // The reaction is drawn from the idle set matching the mode, normal or VR.
            Network.MypageReactionMotionInfo reactionInfo = _GetRandomReactionMotion(modelIndex, reactionType);
            if (reactionInfo != null)
            {
                // The voice starts before the motion, so _currentVoice holds this voice when
                // _PlayCharacterMotion times a looping motion. Non-center characters speak through
                // the same path.
                if (reactionInfo.voiceId != null)
                {
                    _PlayCenterVoice(reactionInfo.voiceId, CharacterManager.Instance.GetCharacterModel(modelIndex));
                }

                MotionType motionType;
                // The center's type follows the touched part, and in VR it becomes VR. Non-center
                // characters use HEAD for its default timing, or VR_BACK in VR.
                if (_IsCenter(chara))
                {
                    if (reactionType == GameEnum.MypageReactionType.HEAD_TOUCH || reactionType == GameEnum.MypageReactionType.HEAD_MANY_TOUCH)
                    {
                        motionType = MotionType.HEAD;
                    }
                    else if (reactionType == GameEnum.MypageReactionType.CHEST_TOUCH || reactionType == GameEnum.MypageReactionType.CHEST_MANY_TOUCH)
                    {
                        motionType = MotionType.CHEST;
                    }
                    else
                    {
                        motionType = MotionType.OTHER;
                    }
                    if (isVR)
                    {
                        motionType = MotionType.VR;
                    }
                }
                else
                {
                    motionType = MotionType.HEAD;
                    if (isVR)
                    {
                        motionType = MotionType.VR_BACK;
                    }
                }

                if (chara != null)
                {
                    // The reaction ID is stored so the next draw in _GetRandomReactionMotion
                    // leaves it out.
                    chara.beforeReactionMotion = reactionInfo.mypageReactionMotionId;
                }

                // Only OTHER turns the model toward the camera, so only OTHER resets the look
                // target when the motion ends.
                if (motionType == MotionType.OTHER)
                {
                    _PlayCharacterMotion(reactionInfo.resourceId, modelIndex, motionType, () =>
                    {
                        // 暫定でここでLookTargetをリセット.
                        CharacterModelController model = CharacterManager.Instance.GetCharacterModel(modelIndex);
                        if (model != null)
                        {
                            model.ResetLookTarget();
                        }
                    });
                }
                else
                {
                    _PlayCharacterMotion(reactionInfo.resourceId, modelIndex, motionType, null);
                }
            }
            else if (_currentMotionType == MotionType.NONE && modelIndex == _centerModelIndex)
            {
                // With no reaction for this touch, an idle center stops talking and blends back to
                // idle.
                CharacterManager.Instance.GetCharacterModel(modelIndex).StopTalk();
                if (chara != null)
                {
                    _coroutineList.Add(StartCoroutine(_PlayMotion(chara.idleMotionName, modelIndex, GameDefine.MYPAGE_REACTION_OTHER_MOTION_TRANSITION_TIME)));
                    _currentMotionType = MotionType.NONE;

                    // The arguments null, 0 and false tell the listener that no voice is playing.
                    if (onVoicePlay != null)
                    {
                        onVoicePlay(null, 0, false);
                    }
                }
            }

            // Returns true whenever the loading checks pass, even when no reaction was found.
            return true;
        }

        private void _PlayDalnomexReactionMotion()
        {
            // One of the two listed reaction numbers is drawn at random.
            int index = UnityEngine.Random.Range(0, DALNOMEX_REACT_MOTION_NUMBERS.Count);
            string nextMotionName = DalnomexResourceDefine.Motion.GetMypageDalnomexReactMotion(DALNOMEX_REACT_MOTION_NUMBERS[index]);

            // After the reaction, the Dalnomex model blends back to its idle motion, with 0.5
            // second blends both ways.
            _coroutineList.Add(StartCoroutine(_PlayMotion(nextMotionName, _dalnomexModelIndex, 0.5f, () => {
                _coroutineList.Add(StartCoroutine(_PlayMotion(_dalnomexMotionName, _dalnomexModelIndex, 0.5f)));
            })));
        }

        /// <summary>
        /// マイページキャラの自動モーション再生.
        /// </summary>
        private void _PlayCharacterAutoMotion()
        {
            // Nothing plays while there is no center or its list of auto motions is empty.
            CharacterModelParam param = _GetCharaParam(_centerModelIndex);
            if(param == null || param.autoMotions == null || param.autoMotions.Count == 0) {
                return;
            }

            // Auto motions may repeat, because there is no exclusion of the previous one.
            int index = UnityEngine.Random.Range(0, param.autoMotions.Count);
            Network.MypageLoginMotionInfo motionInfo = param.autoMotions[index];
            // The login flag is passed true, so onVoicePlay reports an auto-motion voice the same
            // way as a login voice.
            if (!string.IsNullOrEmpty(motionInfo.voiceId))
            {
                _PlayCenterVoice(motionInfo.voiceId, CharacterManager.Instance.GetCharacterModel(param.modelIndex), true);
            }

            // Auto motions use OTHER, so the center turns to the camera, and a looping one lasts
            // as long as its voice.
            _PlayCharacterMotion(motionInfo.resourceId, param.modelIndex, MotionType.OTHER);
        }

        /// <summary>
        /// ログインモーションの再生.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _PlayCharacterLoginMotion(CharacterModelParam param)
        {
            // This flag is set before playback so that later first-motion calls play the idle
            // motion instead.
            _finishedLoginMotion = true;
            // The login voice is reported with the login flag so listeners can tell it apart from
            // reaction voices.
            if (param.loginMotion.voiceId != null)
            {
                _PlayCenterVoice(param.loginMotion.voiceId, CharacterManager.Instance.GetCharacterModel(param.modelIndex), true);
            }

            MotionType motionType;

            System.Action loginMotionEnd = null;
            // The listener is told of a TRANSITION login right away; a LOGIN tells it only when
            // the motion ends.
            if (_loginSituation == GameEnum.MypageSituationType.TRANSITION)
            {
                motionType = MotionType.TRANSITION;

                // ログインモーションと自動再生のモーションの扱いがずれるため
                // _onLoginMotionEnd は実行せずに、ここで実行
                if (onLoginMotionEnd != null)
                {
                    onLoginMotionEnd();
                }
            }
            else
            {
                // LOGIN blocks touches on the center until the end callback runs, and then
                // onLoginMotionEnd fires after the idle blend has started.
                motionType = MotionType.LOGIN;
                loginMotionEnd = onLoginMotionEnd;
            }

            // The login motion uses the same play-and-return path as reactions, with the end
            // process passed along.
            _PlayCharacterMotion(param.loginMotion.resourceId, param.modelIndex, motionType, loginMotionEnd);
        }
        #endregion

        #region 初回ピックアップモーション.
        /// <summary>
        /// 初回モーションの再生
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _PlayFirstMotion(CharacterModelParam param)
        {
            //_PlayMotion内でキャラの指パッチンのスケールを戻すと、PlayFirstMotionを呼んだ際、スケールが戻らない
            //VR時も戻さないといけないので、ここで修正
            if (isVR == false)
            {
                // The scale is reset before any motion starts, because _PlayMotion does not do it.
                CharacterModelController charaCtrl =  CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                if (charaCtrl != null)
                {
                    charaCtrl.ResetJCharaScale();
                }

                // Only the center's first call plays the login motion. Back characters and later
                // calls start idle.
                if (_IsCenter(param) && _finishedLoginMotion == false)
                {
                    _PlayCharacterLoginMotion(param);
                }
                else
                {
                    _coroutineList.Add(StartCoroutine(_PlayMotion(param.idleMotionName, param.modelIndex)));
                }
            }
            else
            {
                //VR中は直接aniinstantを使用しない
                param.motionType = MotionType.NONE;
                // VR idle playback is not recorded in _coroutineList, so ClearCoroutine does not
                // stop it.
                StartCoroutine(_PlayMotion(param.vrIdleMotionName, param.modelIndex));
            }
        }
        #endregion

        #region キャラクターフェードイン.
        /// <summary>
        /// キャラクターのフェードイン.
        /// </summary>
        /// <param name="modelIndex">Model index.</param>
        private void _PlayCharacterFade(int modelIndex)
        {
            // The model is taken from the index, so the fade runs on whichever model the param now
            // points to.
            CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(modelIndex);
            CharacterModelParam param = _GetCharaParam(modelIndex);
            // 透明にしてからフェードイン.
            chara.color = new Color(1f, 1f, 1f, 0f);

            // A DOTween sequence holds a single tween that raises alpha from 0 to 1 over one
            // second, writing a new white color every update.
            var seq = DOTween.Sequence();

            seq.Append(
                DOTween.To(() => chara.color.a,
                        (float a) => chara.color = new Color(1f, 1f, 1f, a),
                        1f, 1f
                    ));
            // Reactions on this character open up only when the fade finishes.
            seq.OnComplete(() =>
            {
                param.modelLoading = false;
            });
            seq.Play();
        }

        #endregion

        /// <summary>
        /// 指定のモデルがセンターに写っているかどうかを判定する.
        /// </summary>
        /// <returns><c>true</c>, if center was ised, <c>false</c> otherwise.</returns>
        /// <param name="charaParam">Chara parameter.</param>
        private bool _IsCenter(CharacterModelParam charaParam)
        {
            // Before the center model exists (_centerModelIndex is -1) the character's isCenter
            // flag decides; after that, only the stored center model index does.
            if ((_centerModelIndex != -1 && charaParam.modelIndex == _centerModelIndex)
                || (_centerModelIndex == -1 && charaParam.chara.isCenter))
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// リアクションモーションのキャッシュを生成する.
        /// </summary>
        /// <returns>The reaction motion cache.</returns>
        /// <param name="param">Parameter.</param>
        private IEnumerator _CreateReactionMotionCaches(CharacterModelParam param)
        {
            // The flag is cleared at the start, so a character gets no touch reactions while its
            // caches rebuild.
            if (param == null)
            {
                yield break;
            }
            param.reactionMotionLoadFinished = false;
            // Only loaders started by this call are collected. A reaction already cached by
            // another character returns null and is not waited for here.
            List<AssetLoader> loaders = new List<AssetLoader>();

            if (param.reactionMotionIds != null)
            {
                foreach (string reactionMotionId in param.reactionMotionIds)
                {
                    // The motion name comes from the reaction ID through GetMypageMotion, which
                    // _RemoveUnnecessaryMotionCache uses too, so the same key is kept there.
                    AssetLoader loader = _AddMotionCache(DalnomexResourceDefine.Motion.GetMypageMotion(reactionMotionId));
                    if (loader != null)
                    {
                        loaders.Add(loader);
                    }

                    // The voice lines of each reaction are cached alongside its motion.
                    List<string> voiceIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionVoiceIds(reactionMotionId, param.chara.characterId);
                    if (voiceIds != null)
                    {
                        foreach (string voiceId in voiceIds)
                        {
                            loader = _AddVoiceCache(voiceId);
                            if (loader != null)
                            {
                                loaders.Add(loader);
                            }
                        }
                    }
                }
            }

            // Each wait captures its own loader, so the loads are waited on one after another.
            foreach (var loader in loaders)
            {
                yield return new WaitWhile(() => loader.IsLoading);
            }
            // Once this is true, _PlayCharacterReactionMotion accepts touches for this character.
            param.reactionMotionLoadFinished = true;
        }

        /// <summary>
        /// 不必要なモーションキャッシュを削除する
        /// </summary>
        private void _RemoveUnnecessaryMotionCache()
        {
            // A keep-list is built from the current setup, and every cached motion not in it is
            // unloaded.
            List<string> remainList = new List<string>();

            foreach (var param in _charaModelParams)
            {
                // In VR only VR idle and VR reaction motions are kept, and Dalnomex's idle motion is
                // dropped.
                if (isVR == false)
                {
                    // Outside VR, each character keeps its idle, its reaction motions and its
                    // login motion.
                    remainList.Add(param.idleMotionName);

                    if (param.reactionMotionIds != null)
                    {
                        foreach (string resourceId in param.reactionMotionIds)
                        {
                            remainList.Add(DalnomexResourceDefine.Motion.GetMypageMotion(resourceId));
                        }
                    }

                    if (param.loginMotion != null && !string.IsNullOrEmpty(param.loginMotion.resourceId))
                    {
                        remainList.Add(param.loginMotion.resourceId);
                    }

                    // Auto motions are kept only for the current center.
                    if (_IsCenter(param) && param.autoMotions != null)
                    {
                        foreach (var autoMotion in param.autoMotions)
                        {
                            remainList.Add(autoMotion.resourceId);
                        }
                    }
                }
                else
                {
                    // In VR, only the VR idle and the VR reaction motions are kept.
                    remainList.Add(param.vrIdleMotionName);
                    if (param.vrReactionMotionIds != null)
                    {
                        foreach (string resourceId in param.vrReactionMotionIds)
                        {
                            remainList.Add(DalnomexResourceDefine.Motion.GetMypageMotion(resourceId));
                        }
                    }
                }
            }

            if (isVR == false)
            {
            remainList.Add(_dalnomexMotionName);
            }

            // The keys are copied because entries are removed during the loop.
            var motions = new List<string>(_motionList.Keys);
            foreach (var motion in motions)
            {
                if (!remainList.Contains(motion))
                {
                    // Destroying the loader component with its entry frees the slot, so a later
                    // _AddMotionCache for that name loads it again.
                    Destroy(_motionList[motion].motionLoader);
                    _motionList.Remove(motion);
                }
            }
        }

        /// <summary>
        /// 各キャラクターごとの待機モーション名を返す
        /// </summary>
        /// <returns>The idle motion name.</returns>
        /// <param name="characterId">Character identifier.</param>
        /// <param name="placeType">Place type.</param>
        private string _GetIdleMotionName(string characterId, GameEnum.MypagePlaceType placeType)
        {
            // The resourceId of the non-VR idle entry is returned, or null when there is none.
            Network.MypageIdleMotionInfo info = DalnomexDataManager.GetMaster().GetMypageIdleMotion(characterId, placeType, false);
            return info != null ? info.resourceId : null;
        }

        /// <summary>
        /// ランダム抽選でリアクションモーションを1つ取得する.
        /// </summary>
        /// <returns>The random reaction motion.</returns>
        /// <param name="modelIndex">Model index.</param>
        /// <param name="reactionType">State.</param>
        private Network.MypageReactionMotionInfo _GetRandomReactionMotion(int modelIndex, GameEnum.MypageReactionType reactionType)
        {
            // Example: rows R1 and R2 with ID a and R3 with ID b, after a previous reaction a. The
            // ID list is a and b, and a is removed, so R3 is returned. With no previous reaction,
            // a and b each have a 50% chance, and picking a gives R1 or R2 at 50% each.
            var param  = _GetCharaParam(modelIndex);
            string idleMotionId;
            if (isVR == false)
            {
                idleMotionId = param.idleMotionId;
            }
            else
            {
                idleMotionId = param.vrIdleMotionId;
            }
            // typeがあるかどうか.
            List<Network.MypageReactionMotionInfo> reactionMotions = DalnomexDataManager.GetMaster().GetMypageReactionMotionList(idleMotionId, reactionType, param.chara.characterId);
            // An empty list never reaches idList[ri], because the row loop below does not run, so
            // it returns null through the check after it.
            if (reactionMotions != null)
            {
                // IDリストに変換.
                List<string> idList = new List<string>();
                for (int i = 0; i < reactionMotions.Count; i++)
                {
                    Network.MypageReactionMotionInfo motion = reactionMotions[i];
                    // Several rows can share one reaction ID; they are collapsed here so each ID
                    // has the same chance of being drawn, whatever its row count.
                    if (idList.Contains(motion.mypageReactionMotionId))
                    {
                        continue;
                    }
                    idList.Add(motion.mypageReactionMotionId);
                }
                // The previous reaction ID is taken out of the draw when another is left, so
                // touching twice in a row gives a different reaction. With a single ID it can
                // repeat.
                if (!string.IsNullOrEmpty(param.beforeReactionMotion) && idList.Count > 1)
                {
                    idList.Remove(param.beforeReactionMotion);
                }
                // リアクションのIDリストからランダム抽選して、
                int ri = UnityEngine.Random.Range(0, idList.Count);
                // 選択したIDに紐づくモーションのリストを返す.
                List<Network.MypageReactionMotionInfo> randomList = new List<Network.MypageReactionMotionInfo>();
                for (int i = 0; i < reactionMotions.Count; i++)
                {
                    Network.MypageReactionMotionInfo motion = reactionMotions[i];
                    if (motion.mypageReactionMotionId == idList[ri])
                    {
                        randomList.Add(motion);
                    }
                }

                // randomList is empty only when the master returned no rows.
                if (randomList.Count == 0)
                {
                    return null;
                }

                // Of the rows that share the chosen ID, one is then picked at random.
                int i2 = UnityEngine.Random.Range(0, randomList.Count);

                // The row's voiceId and resourceId drive the voice and motion that the caller
                // plays.
                return randomList[i2];
            }
            // null makes the caller take the no-reaction path.
            return null;
        }

        #region モーションキャッシュ処理.

        /// <summary>
        /// モーションキャッシュの追加.
        /// </summary>
        /// <param name="motionName">Motion name.</param>
        private AssetLoader _AddMotionCache(string motionName)
        {
            // A duplicate name returns null, so callers wait only on loaders started by this call.
            if (motionName == null || _motionList.ContainsKey(motionName))
            {
                return null;
            }
            // Each cached asset gets its own AssetLoader component on this GameObject, and it
            // lives until its entry is removed or cleared.
            AssetLoader loader = gameObject.AddComponent<AssetLoader>();
            // The entry is added before loading starts, so a second request for the same name sees
            // it and does not load it again.
            _motionList.Add(motionName, new MypageMotionInfo(null, loader));
            // The load runs asynchronously. Until the callback, the entry's motion is null and
            // _PlayMotion would read that null.
            loader.LoadMainAsset<MotionDefine>(
                motionName,
                (isSuccess, mainAsset) =>
                {
                    // A failed load leaves its entry in the cache with no motion.
                    if (!isSuccess)
                    {
                        Debug.LogError("Motion Fail. Motion name : " + motionName);
                        // A failed motion load marks the whole setup as failed.
                        _loadError = true;
                        return;
                    }

                    // The entry may already have been removed by a cache clear, and then the
                    // loaded asset is dropped.
                    MypageMotionInfo motionInfo = null;
                    if (_motionList.TryGetValue(motionName, out motionInfo))
                    {
                        motionInfo.motion = mainAsset;
                    }
                });
            return loader;
        }

        /// <summary>
        /// モーションキャッシュのクリア.
        /// </summary>
        public void ClearMotionCache()
        {
            // After this, every _PlayMotion call finds no entry until its name is cached again.
            foreach (MypageMotionInfo motion in _motionList.Values)
            {
                Destroy(motion.motionLoader);
            }
            _motionList.Clear();
        }
        #endregion

        #region ボイス処理.

        /// <summary>
        /// センターキャラのボイス再生.
        /// </summary>
        /// <param name="voiceId">Voice identifier.</param>
        /// <param name="model">Model.</param>
        private void _PlayCenterVoice(string voiceId, CharacterModelController model, bool login = false)
        {
            // When the master lookup fails, TryGetValue is not evaluated, so data stays null even
            // if the voice is cached.
            Network.VoiceInfo voiceInfo = DalnomexDataManager.GetMaster().GetVoiceInfo(voiceId);
            MypageVoiceInfo data = null;
            // The clip is played only when both the master data and the cache have the voice.
            // _currentVoice is updated in every case, so a miss clears it and later looping
            // reactions do not use a stale clip length.
            if (voiceInfo != null && _voiceList.TryGetValue(voiceId, out data))
            {
                // PlayTalk receives the cached clip, which is null until its load finishes.
                model.PlayTalk(data.clip, -1);

                // The listener receives the voice ID, the clip length in seconds and whether the
                // voice belongs to a login or auto motion.
                if (onVoicePlay != null)
                {
                    onVoicePlay(voiceId, data.clip.length, login);
                }
            }

            // The stored clip is what the loop timing in _PlayCharacterMotion reads.
            if (data != null)
            {
                _currentVoice = data.clip;
            }
            else
            {
                _currentVoice = null;
            }
        }

        private IEnumerator _CreateVoiceCaches(List<CharacterModelParam> charaModelParams)
        {
            // Only the first center found is cached, because the loop breaks after it.
            foreach (CharacterModelParam param in charaModelParams)
            {
                // This entry's reactionMotionIds and loginMotion are used without a null check.
                if (_IsCenter(param))
                {
                    // リアクションモーションにくっつくボイス.
                    foreach (string reactionMotionId in param.reactionMotionIds)
                    {
                        List<string> voiceIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionVoiceIds(reactionMotionId, param.chara.characterId);
                        if (voiceIds != null)
                        {
                            foreach (string voiceId in voiceIds)
                            {
                                _AddVoiceCache(voiceId);
                            }
                        }
                    }
                    // ログインモーションボイス.
                    if (!string.IsNullOrEmpty(param.loginMotion.voiceId))
                    {
                        _AddVoiceCache(param.loginMotion.voiceId);
                    }
                    break;
                }
            }

            // The wait covers every cached voice, including ones added earlier by other
            // characters.
            var voiceList = new List<MypageVoiceInfo>(_voiceList.Values);

            foreach (var voiceInfo in voiceList)
            {
                yield return new WaitWhile(() => voiceInfo.loader != null && voiceInfo.loader.IsLoading);
            }
        }

        private AssetLoader _AddVoiceCache(string voiceId)
        {
            // Unlike _AddMotionCache, there is no null check, and Dictionary.ContainsKey throws
            // ArgumentNullException for a null key.
            if (_voiceList.ContainsKey(voiceId))
            {
                return null;
            }
            // The asset name comes from the voice ID, while the cache stays keyed by the ID.
            string assetName = DalnomexResourceDefine.Voice.GetAssetName(voiceId);
            AssetLoader loader = gameObject.AddComponent<AssetLoader>();
            _voiceList.Add(voiceId, new MypageVoiceInfo(null, loader));
            loader.LoadMainAsset<AudioClip>(
                assetName,
                (isSuccess, clip) =>
                {
                    // A failed voice load is only logged. It does not set _loadError, so setup
                    // carries on without the clip.
                    if (!isSuccess)
                    {
                        Debug.LogError("Voice load Fail. : " + assetName);
                        return;
                    }

                    // The clip is stored only if the entry still exists, and a cache clear during
                    // the load drops it.
                    MypageVoiceInfo voiceInfo = null;
                    if (_voiceList.TryGetValue(voiceId, out voiceInfo))
                    {
                        voiceInfo.clip = clip;
                    }
                });
            return loader;
        }

        private void _ClearVoiceCache()
        {
            // The loader components are destroyed with their entries, which unloads every cached
            // voice.
            foreach (var info in _voiceList.Values)
            {
                Destroy(info.loader);
            }
            _voiceList.Clear();
        }
        #endregion

        #region VR対応
        /// <summary>
        /// The order is: stop coroutines, switch to VR, load VR motions, make sure the back
        /// characters exist, stop voices, rebuild every model in VR, and then create the Dalnomex
        /// model again.
        /// </summary>
        public IEnumerator SetVR()
        {
            // Running coroutines are stopped before the VR motions load, so a leftover normal
            // motion callback cannot restore non-VR idle.
            ClearCoroutine();
            this.isVR = true;
            // VR motions must be cached before the models are rebuilt, because
            // _ResetCharacterParamVR plays the VR idle as soon as each model is ready.
            yield return StartCoroutine(_SetUpCharaVRMotions());

            Coroutine coroutine = null;

            //キャラ最や遷移時に、詳細にマイページに行くとモデルを表示するアクションがなく、表示されない事がある
            if (!_createBackCharaInfo)
            {
                // The coroutine is recorded so it can be awaited below.
                coroutine = StartCoroutine(SetUpViewCharacterModels());
                _coroutineList.Add(coroutine);
            }
            else
            {
                // The Dalnomex model is left out here because it is created again at the end of
                // SetVR.
                EnableViewCharacterModels(false);
            }

            // 音声再生停止
            SoundManager.StopVoice();

            if (coroutine != null)
            {
                yield return coroutine;
            }

            yield return StartCoroutine(_ResetCharacterParamVR());
            // A new Dalnomex model is created with a fresh index from GetFreeModelIndex.
            yield return StartCoroutine(_CreateDalnomexModel());
        }

        public void ResetVR()
        {
            // Only the Dalnomex model is destroyed, and the character models stay as they are.
            CharacterManager.Instance.DestroyCharacter(_dalnomexModelIndex);
        }

        public IEnumerator ChangeCenterCharacterVR()
        {
            // The old center stops talking first, as in ChangeCenterCharacter.
            CharacterManager.Instance.GetCharacterModel(_centerModelIndex).StopTalk();
            _currentMotionType = MotionType.NONE;

            CharacterModelParam center = null;

            // The next center is the entry after the current one, wrapping to the first.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                if (param.modelIndex == _centerModelIndex)
                {
                    // This wraps like _GetNextCenterParamIndex; touch counters are not reset in
                    // VR.
                    int paramIndex = ((i + 1) % _charaModelParams.Count);
                    _centerModelIndex = _charaModelParams[paramIndex].modelIndex;
                    center = _charaModelParams[paramIndex];
                    break;
                }
            }

            // When the current center is not in the list, nothing more happens.
            if (center == null)
            {
                yield break;
            }

            // Places are drawn again so the new center takes CAMERA_FRONT before its VR idle is
            // looked up by place.
            _SetUpCharaPlaces();
            // The VR motions for the new places are loaded and awaited before the caches are
            // trimmed.
            yield return StartCoroutine(_SetUpCharaVRMotions()); //モーション情報だけは入れ替える

            Coroutine coroutine = null;
            if (!_createBackCharaInfo)
            {
                coroutine = StartCoroutine(SetUpViewCharacterModels());
                _coroutineList.Add(coroutine);
            }
            else
            {
                EnableViewCharacterModels(false);
            }

            // With isVR true, everything except the VR idles and VR reactions is unloaded. The
            // voice cache is not cleared here.
            _RemoveUnnecessaryMotionCache();
            SoundManager.StopVoice();

            if (coroutine != null)
            {
                yield return coroutine;
            }

            // Every model is rebuilt in VR for the new arrangement.
            yield return StartCoroutine(_ResetCharacterParamVR());
        }

        /// <summary>
        /// モデル生成.
        /// </summary>
        /// <returns>The character param VR.</returns>
        private IEnumerator _ResetCharacterParamVR()
        {
            // VR models are created again: the center gets its VR prop, and the others get the
            // gadgets for their place.
            foreach (CharacterModelParam param in _charaModelParams)
            {
                // The flag is cleared first, so a character skipped below does not make the wait
                // loop hang.
                param.isLoadingModel = false;

                // The VR idle info supplies the gadgets for non-center characters.
                Network.MypageIdleMotionInfo motionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(param.chara.characterId, param.placeType, true);
                if (_IsCenter(param))
                {
                    List<string> gadgets = new List<string>();
                    // The center gets only its VR prop, not its place gadgets.
                    gadgets.Add(DalnomexResourceDefine.PropModel.GetMypageVRPropName(param.chara.characterId));
                    param.isLoadingModel = true;
                    // The new index replaces the old one at once, and the callback only clears the
                    // loading flag. A failed index does not set _loadError here.
                    param.modelIndex = _manager.CreateCharacterModel(param.chara.characterId, gadgets, (index) =>
                    {
                        CharacterModelParam p = param;
                        if (p != null)
                        {
                            p.isLoadingModel = false;
                        }
                    });
                }
                else if (motionInfo != null)
                {
                    param.isLoadingModel = true;
                    // A non-center character with no VR idle entry is not rebuilt and keeps its
                    // old model index.
                    param.modelIndex = _manager.CreateCharacterModel(param.chara.characterId, motionInfo.gadget, (index) =>
                    {
                        CharacterModelParam p = param;
                        if (p != null)
                        {
                            p.isLoadingModel = false;
                        }
                    });
                }
            }

            // リソースの作成が完了するまち
            foreach (CharacterModelParam param in _charaModelParams)
            {
                // Characters are handled in list order, and each waits for its own model before
                // its first VR motion plays.
                yield return new WaitWhile(() => param.isLoadingModel);
                // _PlayFirstMotion in VR starts the VR idle and sets the character's motion type
                // to NONE.
                _PlayFirstMotion(param);
                // Every VR model sits at the origin.
                CharacterManager.Instance.SetCharacterPosition(param.modelIndex, Vector3.zero);
                // 顔のコライダーがリソースのDL完了直後は無いため、作られたタイミングで設定する
                CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
                if(chara != null)
                {
                    // Colliders are switched off on the VR models.
                    chara.SetEnableColliders(false);
                }
                // VR reaction resources were cached earlier in _SetUpCharaVRMotions, so reactions
                // are unlocked here.
                param.reactionMotionLoadFinished = true;
            }
        }

        /// <summary>
        /// 全員のVR用コライダーを破棄
        /// </summary>
        public void DestroyAllVRColliders()
        {
            // Each character's VR collider object is destroyed and its reference cleared.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                _DestroyVRColliders(param);
            }
        }

        /// <summary>
        /// VR用コライダーを破棄、次のキャラが入室してくるときに、イベントのメンテが追いつかないため
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _DestroyVRColliders(CharacterModelParam param)
        {
            if (param.characterCollider != null)
            {
                // The collider's whole GameObject is destroyed, and the field is set to null so a
                // second call does nothing.
                Destroy(param.characterCollider.gameObject);
                param.characterCollider = null;
            }
        }

        /// <summary>
        /// VR用モーションリソースのロード
        /// </summary>
        private IEnumerator _SetUpCharaVRMotions()
        {
            // VR motion data is set up for each character, and the cache loads run in parallel
            // before the method ends.
            List<Coroutine> coroutines = new List<Coroutine>();
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];

                // The VR idle is looked up by place, so places must be assigned before this runs.
                Network.MypageIdleMotionInfo motionInfo = DalnomexDataManager.GetMaster().GetMypageIdleMotion(param.chara.characterId, param.placeType, true);
                if (motionInfo == null)
                {
                    Debug.LogWarningFormat("motion master not faund. characterId: {0} placeType : {1}", param.chara.characterId, param.placeType);
                    continue;
                }

                // The gadgets are replaced by the VR set. _ResetCharacterParamVR uses the master's
                // gadget array directly, and _PlayVRIdleMotion uses this list.
                if (motionInfo.gadget != null)
                {
                    param.gadgets = new List<string>(motionInfo.gadget);
                }
                else
                {
                    param.gadgets = new List<string>();
                }

                // vrIdleMotionId drives the VR reaction lookup and the caching below.
                string motionId = motionInfo.mypageIdleMotionId;
                param.vrIdleMotionId = motionId;

                _LoadVRReactionMotion(param);
                // Each character's caches load in their own coroutine.
                coroutines.Add(StartCoroutine(_CreateVRResourceCaches(param)));
            }
            // Yielding each Coroutine waits until all of them are finished.
            foreach (var coroutine in coroutines)
            {
                yield return coroutine;
            }
        }
        private void _LoadVRReactionMotion(CharacterModelParam param)
        {
            // The VR reaction set and the idle voice lines both hang off the VR idle motion ID.
            HashSet<string> reactionMotionIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionIds(param.vrIdleMotionId);
            param.vrReactionMotionIds = reactionMotionIds;
            param.idleVoiceIds = DalnomexDataManager.GetMaster().GetMypageIdleVoiceInfoList(param.chara.characterId, param.vrIdleMotionId);
        }

        private IEnumerator _CreateVRResourceCaches(CharacterModelParam param)
        {
            if (param == null)
            {
                yield break;
            }

            List<AssetLoader> loaders = new List<AssetLoader>();
            // Without a VR idle ID, nothing is cached for this character and the coroutine ends at
            // once.
            if (!string.IsNullOrEmpty(param.vrIdleMotionId))
            {
                // vrIdleMotionName is the cache key that _PlayFirstMotion and _PlayVRIdleMotion
                // later play.
                AssetLoader loader = _AddMotionCache(param.vrIdleMotionName);
                if (loader != null)
                {
                    loaders.Add(loader);
                }
                if (param.vrReactionMotionIds != null)
                {
                    foreach (string reactionMotionId in param.vrReactionMotionIds)
                    {
                        loader = _AddMotionCache(DalnomexResourceDefine.Motion.GetMypageMotion(reactionMotionId));
                        if (loader != null)
                        {
                            loaders.Add(loader);
                        }

                        //リアクションのボイスも
                        List<string> voiceIds = DalnomexDataManager.GetMaster().GetMypageReactionMotionVoiceIds(reactionMotionId, param.chara.characterId);
                        if (voiceIds != null)
                        {
                            foreach (string voiceId in voiceIds)
                            {
                                loader = _AddVoiceCache(voiceId);
                                if (loader != null)
                                {
                                    loaders.Add(loader);
                                }
                            }
                        }
                    }
                }

                //アイドル状態のボイスも.
                if (param.idleVoiceIds != null)
                {
                    // The idle voice lines are cached so _PlayIdleVoice can play them without
                    // waiting.
                    foreach (string voiceId in param.idleVoiceIds)
                    {
                        loader = _AddVoiceCache(voiceId);
                        if (loader != null)
                        {
                            loaders.Add(loader);
                        }
                    }
                }
            }

            // Only loads started by this call are waited on.
            foreach (var loader in loaders)
            {
                yield return new WaitWhile(() => loader.IsLoading);
            }
        }

        /// <summary>
        /// レイに当たってる子をフォーカス
        /// </summary>
        /// <param name="index">Index.</param>
        public void CharacterFocus(int index)
        {
            // Exactly one character, the one with the matching model index, becomes focused.
            // Passing -1 or an unknown index clears focus on all of them.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                var chara = _charaModelParams[i];
                if (index == chara.modelIndex)
                {
                    chara.isFocused = true;
                }
                else
                {
                    chara.isFocused = false;
                }
            }
        }

        /// <summary>
        /// 非フォーカス時にレイに当たってる人を割合でボイス再生.
        /// </summary>
        /// <param name="index">指定モデルのインデックス.</param>
        public void CharacterSoftFocus(int index)
        {
            // Soft focus marks the ray's character for idle voices only, and never a character
            // that already has full focus.
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                var chara = _charaModelParams[i];
                // A fully focused character never gets a soft-focus voice.
                if (chara.isFocused)
                {
                    chara.isVoiceFocused = false;
                    continue;
                }
                // Every character other than the ray's one loses voice focus, and its idle-voice
                // timer stops counting.
                if (index == chara.modelIndex)
                {
                    chara.isVoiceFocused = true;
                }
                else
                {
                    chara.isVoiceFocused = false;
                }
            }
        }

        /// <summary>
        /// Called every frame in VR. Focus time and idle-voice time build up separately and trigger
        /// a reaction or an idle line.
        /// </summary>
        public void VRUpdate(System.Action<CharacterModelParam, int, System.Action<CharacterModelParam>> onCenterCharacterReact)
        {
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                // Focus time builds only while this character is idle and no center VR reaction is
                // running.
                if (param.isFocused && param.motionType == MotionType.NONE && _currentMotionType != MotionType.VR)
                {
                    // Focus time is not cleared when focus moves away, so partial time carries
                    // over to the next focus.
                    param.focusTime += Time.deltaTime;
                    // Example: 2.0 seconds of steady idle focus at 60 frames per second, about 120
                    // frames, triggers the reaction, and focusTime goes back to 0.
                    if (param.focusTime >= FOCUS_REACT_TIME)
                    {
                        // The center's reaction goes to the caller, which gets _PlayVRIdleMotion
                        // to restore idle later; this blocks all VR reactions until then.
                        if (_IsCenter(param))
                        {
                            // Both motion types are set before the callback, so no other VR
                            // reaction starts until the caller runs _PlayVRIdleMotion.
                            param.motionType = MotionType.VR;
                            _currentMotionType = MotionType.VR;

                            // 特定UIトリガー出力
                            onCenterCharacterReact(param, _dalnomexModelIndex, _PlayVRIdleMotion);
                        }
                        else if (_currentMotionType != MotionType.VR)
                        {
                            // A non-center character plays a plain TOUCH reaction. In VR,
                            // _PlayCharacterReactionMotion gives it VR_BACK.
                            _PlayCharacterReactionMotion(param.modelIndex, GameEnum.MypageReactionType.TOUCH);
                        }

                        // Focus time is reset after any trigger, so the next reaction needs
                        // another full 2 seconds.
                        param.focusTime = 0.0f;
                    }
                }

                if (param.isVoiceFocused && param.motionType == MotionType.NONE && _currentMotionType != MotionType.VR)
                {
                    param.idleVoiceTime += Time.deltaTime;
                    // After 5 seconds of voice focus an idle line is started, and the timer goes
                    // back to 0.
                    if (param.idleVoiceTime >= FOCUS_VOICE_TIME)
                    {
                        // The coroutine waits for the idle loop to end before speaking, and it may
                        // still give up if a motion starts.
                        _coroutineList.Add(StartCoroutine(_PlayIdleVoice(param)));
                        param.idleVoiceTime = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Motions are counted on every character, except idle voices.
        /// </summary>
        public bool IsPlayingMotionAnyone()
        {
            for (int i = 0; i < _charaModelParams.Count; i++)
            {
                CharacterModelParam param = _charaModelParams[i];
                if (param.motionType != MotionType.NONE && param.motionType != MotionType.IDLE_VOICE)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ガジェットを状態を置いときモーションに戻す
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void _PlayVRIdleMotion(CharacterModelParam param)
        {
            // Without a param or gadgets the call does nothing, and both motion types keep their
            // current value.
            if (param == null || param.gadgets == null)
            {
                return;
            }
            // Both types go back to NONE, which lets VR focus timers run again.
            param.motionType = MotionType.NONE;
            _currentMotionType = MotionType.NONE;
            // Extra props on the model are removed so only the VR prop set and the idle gadgets
            // remain.
            CharacterModelController model = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
            if (model != null)
            {
                model.RemoveOtherPropsInPropSet(DalnomexResourceDefine.PropModel.GetMypageVRPropName(param.chara.characterId), param.gadgets);
            }
            // Gadget props are trimmed back to the idle set before the VR idle blends in over 0.35
            // seconds.
            StartCoroutine(_PlayMotion(param.vrIdleMotionName, param.modelIndex, 0.35f));
        }

        /// <summary>
        /// One idle voice line is played at the end of the current VR idle loop, and the character
        /// is marked busy while it plays.
        /// </summary>
        private IEnumerator _PlayIdleVoice(CharacterModelParam param)
        {
            // There is nothing to say without idle voice IDs.
            if (param == null || param.idleVoiceIds == null || param.idleVoiceIds.Count == 0)
            {
                yield break;
            }

            // 今のモーション再生中なら再生を見送る.
            if (param.motionType != MotionType.NONE)
            {
                // A character already in a motion or voice skips this turn.
                yield break;
            }

            // Without a model nothing is played.
            CharacterModelController chara = CharacterManager.Instance.GetCharacterModel(param.modelIndex);
            if (chara != null)
            {
                // 待機モーションの経過時間を割り出してそこまで待つ.
                float idleMotionTime = 0.0f;
                // The VR idle's entry gives the clip length needed to find where the loop ends.
                MypageMotionInfo motion = _motionList.GetSafe(param.vrIdleMotionName);
                if (motion != null)
                {
                    // GetNormalizedTimeMotion reads how far the current motion has played, and the
                    // whole loops are then dropped.
                    float normalizedTime = chara.GetNormalizedTimeMotion();
                    // Only the fractional part counts, because normalized time keeps growing while
                    // the idle loop repeats. For example, 3.25 becomes 0.25, so 75% of the clip
                    // length remains.
                    normalizedTime -= (int)normalizedTime;

                    // This waits until the current idle loop ends so the voice starts at a loop
                    // boundary. For example, a 4.0 second clip at 0.25 waits 3.0 seconds.
                    idleMotionTime = motion.motion.length * (1 - normalizedTime);

                    yield return new WaitForSeconds(idleMotionTime);
                }

                //限定セリフに切り替わっていたら再生しない
                if (param.motionType != MotionType.NONE)
                {
                    yield break;
                }

                // A copy is used so the exclusion below does not change the stored list.
                List<string> tmpIdleVoiceIds = new List<string>(param.idleVoiceIds);
                // The previous idle voice is taken out of the draw so the same line never plays
                // twice in a row, as long as there is more than one to choose from.
                if (!string.IsNullOrEmpty(param.beforeIdleVoice) && tmpIdleVoiceIds.Count > 1)
                {
                    tmpIdleVoiceIds.Remove(param.beforeIdleVoice);
                }

                // Example: lines a, b and c with a played last leaves b and c, each with a 50%
                // chance.
                int r = UnityEngine.Random.Range(0, tmpIdleVoiceIds.Count);
                string voiceId = tmpIdleVoiceIds[r];
                // The line is skipped when its clip has not been cached or has not finished
                // loading.
                MypageVoiceInfo voice = _voiceList.GetSafe(voiceId);
                if (voice != null && voice.clip != null)
                {
                    // Passing -1 as the second argument matches every other PlayTalk call in this
                    // manager.
                    chara.PlayTalk(voice.clip, -1);

                    //2重再生防止のため.
                    param.motionType = MotionType.IDLE_VOICE;
                    param.beforeIdleVoice = voiceId;

                    // 連続再生防止.
                    param.idleVoiceTime -= FOCUS_VOICE_INTERVAL;

                    // ボイス再生終わったら終わり.
                    yield return new WaitForSeconds(voice.clip.length + idleMotionTime);
                    // Example: a 2.5 second line after a 3.0 second wait keeps IDLE_VOICE for 5.5
                    // more seconds before the type goes back to NONE.
                    param.motionType = MotionType.NONE;
                }
            }
        }

        /// <summary>
        /// This shows or hides the Dalnomex model by its stored index, and does nothing if that
        /// model does not exist.
        /// </summary>
        public void SetDalnomexModelActive(bool active)
        {
            CharacterModelController model = CharacterManager.Instance.GetCharacterModel(_dalnomexModelIndex);
            if (model != null)
            {
                model.SetModelActive(active);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}

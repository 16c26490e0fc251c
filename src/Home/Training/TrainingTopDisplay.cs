/*
 * Runs the training home screen: when enabled it fetches the user's trainings with the top API
 * call, checks the frames and fills a status list, loads a model and a looping motion for each
 * registered character, sets up the camera and 3D stage, and then shows the first UI. Every UI
 * switch goes through _ExecuteChange, which sends setup and change to all six UI controllers
 * through multicast delegates, waits until each one reports back, and then sets the title, help,
 * footer and back button from the source and target UI types. _trainingStatusList is shared state:
 * it is rebuilt before every API refresh and also updated by the user-update handler registered in
 * OnStart. Update checks for character taps and finished trainings every frame. _executeChange
 * lets only one change run at a time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using Loading;
using Dalnomex;
using Dalnomex.Api;
using Network;
using UnityEngine.UI;

namespace Home.Training
{
	public class TrainingTopDisplay : HomeDisplayBase {

        /// <summary>
        /// Default blend duration passed to the character manager when motions are played.
        /// TrainingMotionPlay also uses it for its staggered plays.
        /// </summary>
        public const float CONTENT_FADE_DURATION = 0.3f;
        public const float CONTENT_FADE_DELAY = 0.05f;

        [SerializeField]
        private ImtimacyViewList _imtimacyList;
        public ImtimacyViewList IntimacyGaugeList { get { return _imtimacyList; } }

        [SerializeField]
        private TrainingVoiceController _vcPref;
        [SerializeField]
        private MypageTouchScreenManager _touchScreenManager;

        [SerializeField]
        private TrainingTopUIController _topUi;
        [SerializeField]
        private TrainingActiveFocusUIController _forcusUi;
        [SerializeField]
        private TrainingMenuSelectUIController _menuSelectUi;
        [SerializeField]
        private TrainingActiveStartUI _startUi;
        [SerializeField]
        private TrainingCompleteController _completeUi;
        [SerializeField]
        private TrainingCheerUIController _cheerUi;

        /// <summary>
        /// Parameter of the UI currently shown. The enable coroutine takes it from the scene
        /// parameter, _ExecuteChange sets it once a change finishes, and disabling clears it. The
        /// next change reads its Type as FromUI.
        /// </summary>
        private TrainingActiveParameter _parameter;
        /// <summary>
        /// Built by SetFirstUI during the enable coroutine and used by OnHomeEnableComplete for the
        /// first real change.
        /// </summary>
        private TrainingActiveParameter _firstParam;
        /// <summary>
        /// Parallel lists: entry i of _commonUiActiveList holds the saved visibility of entry i of
        /// _commonUiList, so both must be appended in the same order.
        /// </summary>
        private List<MonoBehaviourExtend> _commonUiList = new List<MonoBehaviourExtend>();
        private List<bool> _commonUiActiveList = new List<bool>();

        /// <summary>
        /// Replaced by a fresh instance before each top API request, so _ValidationAndConvertInfo
        /// appends frames to an empty list.
        /// </summary>
        private TrainingStatusList  _trainingStatusList;

        /// <summary>
        /// Type of the UI being left during a change. SetFirstUI sets it to NONE before the first
        /// setup.
        /// </summary>
        public TrainingDefine.TRAINING_UI_TYPE FromUI { get; private set; }

        /// <summary>
        /// Assigned only when no TrainingActiveParameter came in with the scene. Otherwise it keeps
        /// its previous value, which is TOP by default.
        /// </summary>
        private START_TYPE _startType;
        /// <summary>
        /// Returns the touch screen manager's isTouched flag. ModelTouchManager handles a tap only
        /// while this is true.
        /// </summary>
        private bool _isNotTouchUI { get { return _touchScreenManager.isTouched; } }

        private ChangeAtiveUI _changeActiveUI;
        private SetupActiveUI _setupActiveUI;
        private OnTouchedCharacter _onTouchedCharacter;
        private Action _onDisableCoroutineUI;
        /// <summary>
        /// Running change coroutine, kept so OnHomeDisableComplete can stop it. _executeChange is
        /// true while a change is in progress and blocks both new changes and character taps.
        /// </summary>
        private Coroutine _changeExecuter;
        private bool _executeChange;

        public bool CheerItemDragDrop { get; set; }
        private enum START_TYPE
        {
            TOP,
            SELECT,
        }

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.TRAINING_TOP);
            // Each UI of the screen is set up, changed, told of a touched character and of the screen's end through the
            // display's handlers; the display follows the user's trainings until it is destroyed.
            foreach (TrainingUIControllerBase ui in new TrainingUIControllerBase[] { _topUi, _forcusUi, _menuSelectUi, _startUi, _completeUi, _cheerUi })
            {
                _setupActiveUI += ui.Setup;
                _changeActiveUI += ui.Change;
                _onTouchedCharacter += ui.ModelTouch;
                _onDisableCoroutineUI += ui.OnTrainingDisplayDisable;
            }
            // Records whether the shared header parts are visible at start, so
            // SetCommonUIActive(true) has values to restore before any hide has saved them.
            CommonUIPartsListInitialize();
            // Server updates of a user training reach _UpdateTrainingStatus from now on. OnDestroy
            // removes the same handler.
            DalnomexDataManager.GetTrainingInfo().UpdateUserHandler += _UpdateTrainingStatus;
            SetActive(false);
        }

        void OnDestroy()
        {
            DalnomexDataManager.GetTrainingInfo().UpdateUserHandler -= _UpdateTrainingStatus;
        }

        /// <summary>
        /// Returns a predicate that is true once the scene manager's target state is no longer
        /// TRAINING_TOP.
        /// </summary>
        private Func<bool> IsDisableTraining()
        {
            return (() =>
            {
                if (manager.targetState != HomeSceneManager.DisplayState.TRAINING_TOP)
                {
                    return true;
                }
                return false;
            });
        }

		protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            _parameter = null;

            // A TrainingActiveParameter passed with the scene becomes the current parameter. The
            // first change then takes its Type as FromUI, and the start type is not recomputed.
            if (Parameter.parameter is TrainingActiveParameter)
            {
                var p = Parameter.parameter as TrainingActiveParameter;
                _parameter = p;
            }

            SceneLoadingManager.Show();

            // LoadModel becomes the factory that the character manager uses to create models.
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.Initialize(LoadModel);

            bool _dataloaded = false;
            _trainingStatusList = new TrainingStatusList();
            // The callback gets the API result. On failure the enable sequence ends here and none
            // of the steps below run.
            yield return StartCoroutine(RequestUserTraining((bool e) => { _dataloaded = e; }));

            if (!_dataloaded)
            {
                yield break;
            }

            InitializeCameraWork();

            // All characters stay hidden while the stage loads. CharacterModelSetup loads and
            // positions them afterwards.
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.SetCharacterActivelAll(false);

            var bgloaded = false;
            // The callback sets the flag whether or not loading succeeded, so the loop below only
            // waits for completion.
            manager.backgroundController.Load3DStage(DalnomexResourceDefine.Stage.KOUTEI, (success) =>
			{
				bgloaded = true;
			});

			while (!bgloaded)
            {
                yield return null;
            }

			manager.backgroundController.Set3DStageActive(true);

			// In the main tutorial the first listed training is cancelled and the list is fetched
			// again before any model loads.
			if (IsMainTutorial)
            {
                yield return StartCoroutine(TutorialCancelCroutine());
            }

            yield return CharacterModelSetup(_trainingStatusList.List);

            manager.backgroundController.SetTransparent(false);

            yield return new WaitForSeconds(0.5f);

            // Without a scene parameter, TOP is chosen when the list reports a character and
            // SELECT otherwise. For example, a user with no training in any frame starts on the
            // selection UI.
            if (_parameter == null)
            {
                if (_trainingStatusList.CharacterExist)
                {
                    _startType = START_TYPE.TOP;
                }
                else
                {
                    _startType = START_TYPE.SELECT;
                }
            }

            SetFirstUI(_startType);

            SceneLoadingManager.Hide();

            DalnomexErrorUtility.TryCheckChangeDate();
        }

        /// <summary>
        /// Loads all registered characters first. Completed ones then face forward and play their
        /// end motion without waiting. For each one still training, the loop waits for the
        /// end-motion coroutine (a random 0–0.4 s delay) before turning it -15 degrees on Y and
        /// starting its loop motion, so these characters are handled one after another.
        /// </summary>
        private IEnumerator CharacterModelSetup(List<TrainingStatus> list)
        {
            yield return CharacterLoad(list);

            foreach (var status in list.FindAll(status => status.isRegistered))
            {
                if (status.isComplete)
                {
                    MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation(status.CharacterId,
                        new Vector3(0, 0, 0));
                    StartCoroutine(PlayEndMotionOnRandomWait(status.CharacterId, 0f));
                }
                else
                {
                    yield return StartCoroutine(PlayEndMotionOnRandomWait(status.CharacterId, 0f));

                    MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation(status.CharacterId,
                        new Vector3(0, -15, 0));

                    StartCoroutine(PlayMotionOnRandomWait(status.CharacterId, 0f));
                }
            }
        }

        /// <summary>
        /// Counts the loads started and waits until every finished callback has decremented the
        /// count. With three registered entries the count goes 3, 2, 1, 0. With none it is already
        /// 0, so the wait ends at once.
        /// </summary>
        private IEnumerator CharacterLoad(List<TrainingStatus> list)
        {
            var count = 0;
            foreach (var status in list.FindAll(status => status.isRegistered))
            {
                count++;
                Action finished = () => { count--; };

                StartCoroutine(ModelMotionLoad(status, finished));
            }

            yield return new WaitUntil(() => { return count == 0; });
        }

        /// <summary>
        /// Puts the model in its frame's slot, shuffles the master's motion list for this character
        /// and training, and loads the LP motion of the first entry, which picks one motion at
        /// random. finished is invoked on both exits so CharacterLoad's count still reaches zero.
        /// </summary>
        private IEnumerator ModelMotionLoad(TrainingStatus status, Action finished = null)
        {
            yield return ModelLoad(status.CharacterId, status.frameId);

            List<TrainingMotionInfo> motions =
                DalnomexDataManager.GetMaster().GetTrainingMotions(status.CharacterId, status.TrainingId);

            //モーションがないことを考慮
            if (motions == null)
            {
                TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(finished);
                yield break;
            }

            TalsaRa.Utility.Shuffle(motions);

            string motionName = DalnomexResourceDefine.Motion.GetTrainingLP(motions[0].trainingMotionId);
            yield return
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.MotionLoad(status.CharacterId, motionName);

            TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(finished);
        }

        /// <summary>
        /// Loads the models one after another; each slot setup finishes before the next starts.
        /// </summary>
        public IEnumerator ModelLoad(List<TrainingFrameInfo> updateList)
        {
            foreach (var data in updateList)
            {
                yield return ModelLoad(data.CharacterId, data.FrameId);
            }
        }

        /// <summary>
        /// Frame ids are 1-based and slots 0-based: frame "1" maps to slot 0, and "3" to slot 2.
        /// int.Parse throws a FormatException on a non-numeric id.
        /// </summary>
        private IEnumerator ModelLoad(string characterId, string frameId)
        {
            var slot = (Slot) (int.Parse(frameId) - 1);
            yield return MonoBehaviourSingleton<TrainingCharacterManager>.Instance.SetupCharacter(slot, characterId);
        }

        /// <summary>
        /// Looks each character up in the status list of the current parameter, starts all motion
        /// loads at once and waits until every finished callback has run.
        /// </summary>
        public IEnumerator TrainingMotionLoad(List<TrainingFrameInfo> list)
        {
            var count = 0;

            foreach (var data in list)
            {
                count++;

                var character = _parameter.StatusList.Get(data.CharacterId);
                Action finished = () => { count--; };

                StartCoroutine(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.MotionLoad(character.CharacterId,
                    character,
                    finished));
            }

            yield return new WaitWhile(() => { return count > 0; });
        }


        /// <summary>
        /// Starts one staggered play per frame and returns at once, without waiting for the plays.
        /// </summary>
        public IEnumerator TrainingMotionPlay(List<TrainingFrameInfo> list)
        {
            foreach (var data in list)
            {
                StartCoroutine(PlayMotionOnRandomWait(data.CharacterId, CONTENT_FADE_DURATION));
            }

            yield break;
        }

        /// <summary>
        /// Plays the same stretch motion on every listed character at once.
        /// </summary>
        public void WarmingUp(List<TrainingFrameInfo> list, float duration = CONTENT_FADE_DURATION)
        {
            foreach (var data in list)
            {
                var motionName = DalnomexResourceDefine.Motion.GetTrainingStretch();
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.PlayInstantMotion(data.CharacterId, motionName,
                    null, duration);
            }
        }

        /// <summary>
        /// Delays the start by a random 0–0.4 seconds, so characters started in the same frame
        /// begin at different times.
        /// </summary>
        private IEnumerator PlayMotionOnRandomWait(string characterId, float duration = CONTENT_FADE_DURATION)
        {
            var rv = UnityEngine.Random.Range(0.0f, 0.4f);
            yield return new WaitForSeconds(rv);
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.Play(characterId, null, duration);
        }

        private IEnumerator PlayEndMotionOnRandomWait(string characterId, float duration = CONTENT_FADE_DURATION)
        {
            var rv = UnityEngine.Random.Range(0.0f, 0.4f);
            yield return new WaitForSeconds(rv);

            string motionName = DalnomexResourceDefine.Motion.GetTrainingEnd(characterId);

            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.PlayInstantMotion(characterId, motionName, null,
                duration);
        }

        /// <summary>
        /// Sets a field of view of 30 and the top camera pose. This runs on enable and again when
        /// the display is disabled.
        /// </summary>
        private void InitializeCameraWork()
        {
            GameCameraController.Instance.SetFOV(30);
            GameCameraController.Instance.basePosition = TrainingHelper.TopCameraposition;
            GameCameraController.Instance.baseRotationEulerAngles = TrainingHelper.TopCamerarotateAngles;
        }

        /// <summary>
        /// ExecuteTopAPI receives _ValidationAndConvertInfo as the check for its responses. Callers
        /// after the first load pass a null callback.
        /// </summary>
        private IEnumerator RequestUserTraining(Action<bool> Onfinished)
        {
            yield return TrainingHelper.ExecuteTopAPI(Onfinished, _ValidationAndConvertInfo);
        }

        private bool _EnableExpandFrame()
        {
            if(_trainingStatusList == null)
            {
                return false;
            }
            if(_trainingStatusList.FullfilledFrameCount>DalnomexDataManager.GetUser().trainingLimit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fails when either response is null or has no frames or trainings. It then updates the
        /// training info, and frames must be numbered 1, 2, 3… in array order: ids "1","2" pass,
        /// while "1","3" fail at index 1. Frames checked before a mismatch remain in the status
        /// list.
        /// </summary>
        private bool _ValidationAndConvertInfo(UserTrainingResponseDto dto, TrainingListResponseDto dto2)
        {
            if (dto == null || dto2 == null || dto2.frames == null || dto2.frames.Length == 0 || dto2.trainings == null ||
                dto2.trainings.Length == 0)
                return false;

            if (!DalnomexDataManager.GetTrainingInfo().Update(dto2.trainings) ||
                !DalnomexDataManager.GetTrainingInfo().Update(dto2.cheers) ||
                !DalnomexDataManager.GetTrainingInfo().Update(dto2.frames))
                return false;

            for (int i = 0; i < dto2.frames.Length; i++)
            {
                var frame = dto2.frames[i];
                var frameId = 0;
                if (!int.TryParse(frame.frame_id, out frameId) || frameId != i + 1)
                    return false;

                _trainingStatusList.Add(frame);
            }

            return true;
        }

        /// <summary>
        /// Rejects data with an empty id, an unknown character or a non-numeric frame id. Otherwise
        /// it takes the menu's needTime for the training and applies the update, creating the list
        /// first if the display has not loaded one yet.
        /// </summary>
        protected bool _UpdateTrainingStatus(UserTrainingTrainingResponseData data)
        {
            if (string.IsNullOrEmpty(data.character_id) || string.IsNullOrEmpty(data.frame_id) ||
                DalnomexDataManager.GetMaster().GetCharacterInfo(data.character_id) == null)
                return false;

            var tmp = 0;
            if (!int.TryParse(data.frame_id, out tmp))
                return false;

            var userTraining = new TrainingUserInfo(data);

            var needTime =
                DalnomexDataManager.GetTrainingInfo().MenuList.Find(menu => menu.trainingId == userTraining.trainingId)
                    .needTime;
            if (_trainingStatusList == null)
                _trainingStatusList = new TrainingStatusList();
            _trainingStatusList.Update(data, needTime);
            return true;
        }

        /// <summary>
        /// Applies the same id checks to every training in the response. An empty training array
        /// passes.
        /// </summary>
        protected bool _ValidationTrainingStatus(UserTrainingResponseDto dto)
        {
            for (int i = 0; i < dto.training.Length; i++)
            {
                var training = dto.training[i];

                if (string.IsNullOrEmpty(training.character_id) || string.IsNullOrEmpty(training.frame_id) ||
                    DalnomexDataManager.GetMaster().GetCharacterInfo(training.character_id) == null)
                    return false;

                var tmp = 0;
                if (!int.TryParse(training.frame_id, out tmp))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// TOP gets a null frame list and SELECT an empty one, and SELECT also hides help. Only
        /// setup is sent here; the change itself starts in OnHomeEnableComplete.
        /// </summary>
        private void SetFirstUI(START_TYPE startType)
        {
            switch (startType)
            {
                case START_TYPE.TOP:
                    _firstParam = new TrainingActiveParameter(null, _trainingStatusList, TrainingDefine.TRAINING_UI_TYPE.TOP);
                    break;
                case START_TYPE.SELECT:
                    _firstParam = new TrainingActiveParameter(new List<TrainingFrameInfo>(), _trainingStatusList, TrainingDefine.TRAINING_UI_TYPE.SELECT);
                    manager.ui.SetHelpActive(false);
                    break;
            }

            FromUI = TrainingDefine.TRAINING_UI_TYPE.NONE;
            _setupActiveUI(_firstParam, FromUI);
        }

        /// <summary>
        /// The back button stays hidden until a FOCUS or CHEER change turns it on. The change to
        /// _firstParam is what first runs every UI controller's Change.
        /// </summary>
        protected sealed override void OnHomeEnableComplete()
        {
            manager.ui.backButton.SetActive(false);

            switch (_startType)
            {
                case START_TYPE.TOP:
                    break;
                case START_TYPE.SELECT:
                    manager.ui.title.ChangeTitle(Localize.Get("training.select_title"), true);
                    manager.ui.SetHelpActive(false);
                    break;
            }

            manager.popupTutorialController.Show(PopupTutorialType.TRAINING);

            Change(_firstParam);
        }

        /// <summary>
        /// Each UI controller is told of the disable first. The character manager's object is then
        /// destroyed, and _parameter is cleared so the next change does not take FromUI from this
        /// session.
        /// </summary>
        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            foreach (Action action in _onDisableCoroutineUI.GetInvocationList())
            {
                action();
            }

            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.SetCharacterActivelAll(false);
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.OnTrainingDisable();
            if (MonoBehaviourSingleton<TrainingCharacterManager>.HasInstance)
            {
                GameObject.Destroy(MonoBehaviourSingleton<TrainingCharacterManager>.Instance.gameObject);
            }

            UIHide();
            _parameter = null;
            return base.OnHomeDisableStartCoroutine();
        }

        /// <summary>
        /// Stops any change still running and clears the guard. Without this, _executeChange could
        /// stay true and block every change on the next enable.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.AllReset();

            if (_changeExecuter != null)
            {
                StopCoroutine(_changeExecuter);
            }

            _changeExecuter = null;
            _executeChange = false;

            SetFooterEnableCollider(true);

            InitializeCameraWork();

            base.OnHomeDisableComplete();
        }



        void Update()
        {
            ModelTouchManager();
            EndManager();
        }

        /// <summary>
        /// Acts only on mouse-button or tap release. Taps are ignored during a change, while the
        /// touch flag is false and during the main tutorial. A hit character is passed to every UI
        /// controller's ModelTouch.
        /// </summary>
        void ModelTouchManager()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (_executeChange || !_isNotTouchUI)
                    return;

                CharacterTouchData touchData = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetTouchedCharacterData(20f);

                if (touchData != null && !IsMainTutorial)
                {
                    TrainingCharacter character =
                        MonoBehaviourSingleton<TrainingCharacterManager>.Instance.Get(touchData.modelIndex);

                    if (character != null)
                    {
                        foreach (OnTouchedCharacter action in _onTouchedCharacter.GetInvocationList())
                        {
                            action(character);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every frame and calls OnEnd for each completed status in the list.
        /// </summary>
        void EndManager()
        {
            if (_trainingStatusList == null)
                return;

            foreach (var status in _trainingStatusList.Completes)
            {
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.OnEnd(status.CharacterId);
            }
        }

        /// <summary>
        /// Destroys the window before switching, then changes display with a black transition.
        /// </summary>
        public void SwitchDisplayByWindow(TrainingGetSupportPointWindow window, HomeSceneManager.DisplayState target)
        {
            Destroy(window.GetRootObject());
            manager.SwitchDisplayBlack(target, null, null, false);
        }

        public void UIHide()
        {
            Debug.Log( TrainingHelper.Message("UIHide"));
            _imtimacyList.SetActive(false);
        }

        public void SetBackButtonActive(bool active)
        {
            manager.ui.backButton.SetActive(active);
        }


        /// <summary>
        /// Order fixes the indexes: title 0, help 1, header 2, footer 3, back button 4.
        /// </summary>
        public void CommonUIPartsListInitialize()
        {
            _commonUiList.Add(manager.ui.title);
            _commonUiList.Add(manager.ui.help);
            _commonUiList.Add(manager.ui.header);
            _commonUiList.Add(manager.ui.footer);
            _commonUiList.Add(manager.ui.backButton);
            _commonUiActiveList.Add(manager.ui.title.isActiveAndEnabled);
            _commonUiActiveList.Add(manager.ui.help.isActiveAndEnabled);
            _commonUiActiveList.Add(manager.ui.header.isActiveAndEnabled);
            _commonUiActiveList.Add(manager.ui.footer.isActiveAndEnabled);
            _commonUiActiveList.Add(manager.ui.backButton.isActiveAndEnabled);
        }

        /// <summary>
        /// Showing restores each part's saved state rather than turning all of them on. Hiding
        /// saves the current states first unless copy is false. Example: a header already hidden at
        /// hide time is saved as false and stays hidden on restore. With copy false, the values
        /// saved earlier, for example by CopyCommonUIActive, are kept.
        /// </summary>
        public void SetCommonUIActive(bool active, bool copy = true)
        {
            if (active)
            {
                for (int i = 0; i < _commonUiList.Count; i++)
                {
                    _commonUiList[i].gameObject.SetActive(_commonUiActiveList[i]);
                }
            }
            else
            {
                for (int i = 0; i < _commonUiList.Count; i++)
                {
                    if (copy)
                    {
                        _commonUiActiveList[i] = _commonUiList[i].isActiveAndEnabled;
                    }
                    _commonUiList[i].gameObject.SetActive(active);
                }
            }
        }

        public void CopyCommonUIActive()
        {
            for (int i = 0; i < _commonUiList.Count; i++)
            {
                _commonUiActiveList[i] = _commonUiList[i].isActiveAndEnabled;
            }
        }
        


        /// <summary>
        /// Builds a parameter with an empty frame list for the given type, using the current status
        /// list.
        /// </summary>
        public void Change(TrainingDefine.TRAINING_UI_TYPE type)
        {
            var list = new List<TrainingFrameInfo>();
            var p = new TrainingActiveParameter(list, _trainingStatusList, type);

            Change(p);
        }

        /// <summary>
        /// If a change is already running, the new coroutine exits at once and this request is
        /// dropped, not queued.
        /// </summary>
        public void Change(TrainingActiveParameter parameter)
        {
            _changeExecuter = StartCoroutine(_ExecuteChange(parameter));
        }


        protected IEnumerator _ExecuteChange(TrainingActiveParameter parameter)
        {
            if (_executeChange)
            {
                yield break;
            }

            _executeChange = true;


            // With no current parameter, FromUI keeps its last value, for example NONE from
            // SetFirstUI.
            if (_parameter != null)
            {
                FromUI = _parameter.Type;
            }

            Debug.Log(TrainingHelper.Message(string.Format("トレーニング切り替え {0} >> {1}", FromUI, parameter.Type)));

            // Hidden during the switch. ChangeFinished shows it again only for FOCUS and CHEER.
            manager.ui.backButton.gameObject.SetActive(false);

            _setupActiveUI(parameter, FromUI);

            BeforeChange(parameter);

            var count = 0;
            var last_count = 0;

            // Every UI controller's Change coroutine gets a callback that decrements the count.
            // With six controllers the count starts at 6, and the wait ends when all six have
            // called back. A controller that never calls back keeps _executeChange true, which
            // blocks later changes and taps.
            foreach (ChangeAtiveUI change in _changeActiveUI.GetInvocationList())
            {
                count++;
                Action finished = () => { count--; };

                StartCoroutine(change(parameter, finished));
            }

            last_count = count;
            // last_count is used only to log each change in the count.
            yield return new WaitUntil(() =>
            {
                if (count != last_count)
                {
                    UnityEngine.Debug.Log(TrainingHelper.Message("更新 count" + count.ToString()));
                }
                last_count = count;
                return count == 0;
            });

            // ChangeFinished still sees the old FromUI. Storing the parameter afterwards makes
            // this type the FromUI of the next change.
            ChangeFinished(parameter);
            _parameter = parameter;

            Debug.Log(TrainingHelper.Message(string.Format("トレーニング切り替え完了 {0} >> {1}", FromUI, _parameter.Type)));

            _executeChange = false;
            _changeExecuter = null;
        }
        
        /// <summary>
        /// Gauge colliders are turned off for every change, and only a CHEER change turns them back
        /// on. The title is hidden depending on the pair of types: for example, TOP coming from
        /// SELECT or FOCUS hides it, while TOP from NONE leaves it untouched.
        /// </summary>
        protected void BeforeChange(TrainingActiveParameter parameter)
        {
            _imtimacyList.SetEnableCollider(false);

            switch (parameter.Type)
            {
                case TrainingDefine.TRAINING_UI_TYPE.TOP:
                    if (FromUI == TrainingDefine.TRAINING_UI_TYPE.SELECT ||
                        FromUI == TrainingDefine.TRAINING_UI_TYPE.FOCUS)
                    {
                        manager.ui.title.DisableTitle();
                    }
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.SELECT:
                    manager.ui.SetHelpActive(false);
                    manager.ui.title.DisableTitle();
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.FOCUS:
                    if (FromUI == TrainingDefine.TRAINING_UI_TYPE.TOP)
                    {
                        manager.ui.title.DisableTitle();
                        manager.ui.SetHelpActive(false);
                    }
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.COMPLETE:
                    manager.ui.title.DisableTitle();
                    manager.ui.SetHelpActive(false);
                    manager.ui.SetFooterActive(false);
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.START:
                    manager.ui.title.DisableTitle();
                    manager.ui.SetHelpActive(false);
                    manager.ui.SetFooterActive(false);
                    break;
            }

            SetBackButton(parameter);
        }

        /// <summary>
        /// In FOCUS the back button returns to TOP, and in CHEER it goes to CheerBackAction. For
        /// every other type the override is cleared.
        /// </summary>
        protected void SetBackButton(TrainingActiveParameter parameter)
        {
            switch (parameter.Type)
            {
                case TrainingDefine.TRAINING_UI_TYPE.FOCUS:
                    manager.ui.backButton.ClickOverrideAction = UIBackButton;
                    break;
                case TrainingDefine.TRAINING_UI_TYPE.CHEER:
                    manager.ui.backButton.ClickOverrideAction = CheerBackAction;
                    break;
                default:
                    manager.ui.backButton.ClickOverrideAction = null;
                    break;
            }
        }


        /// <summary>
        /// TOP restores title, help and footer only when coming from FOCUS, SELECT, START or
        /// COMPLETE, and it always refreshes the gauges. FOCUS from TOP titles the screen with the
        /// Japanese name of the first frame's character. START does not settle here: it fetches the
        /// list again and moves on to TOP or SELECT.
        /// </summary>
        protected void ChangeFinished(TrainingActiveParameter parameter)
        {
            switch (parameter.Type)
            {
                case TrainingDefine.TRAINING_UI_TYPE.TOP:
                    switch (FromUI)
                    {
                        case TrainingDefine.TRAINING_UI_TYPE.FOCUS:
                        case TrainingDefine.TRAINING_UI_TYPE.SELECT:
                        case TrainingDefine.TRAINING_UI_TYPE.START:
                        case TrainingDefine.TRAINING_UI_TYPE.COMPLETE:
                            manager.ui.title.ChangeTitle(Localize.Get(DisplayTitleController.DISPLAY_TITLE[HomeSceneManager.DisplayState.TRAINING_TOP]), true);
                            manager.ui.SetHelpActive(true);
                            manager.ui.SetFooterActive(true);
                            break;
                    }

                    _imtimacyList.UpdateView(_trainingStatusList.List);
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.SELECT:
                    manager.ui.title.ChangeTitle(Localize.Get("training.select_title"), true);
                    manager.ui.SetFooterActive(true);
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.FOCUS:
                    if (FromUI == TrainingDefine.TRAINING_UI_TYPE.TOP)
                    {
                        var characterId = parameter.FrameList[0].CharacterId;
                        var name = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId).name.ja;
                        manager.ui.title.ChangeTitle(name);
                    }
                    manager.ui.SetBackButtonActive(true);
                    break;

                case TrainingDefine.TRAINING_UI_TYPE.START:
                    SwitchToTrainingTop();
                    break;
                case TrainingDefine.TRAINING_UI_TYPE.CHEER:
                    manager.ui.SetBackButtonActive(true);
                    _imtimacyList.SetEnableCollider(true);
                    break;
            }
        }

        /// <summary>
        /// endAction runs only after the panel reports its end. divideAction is handed to the
        /// panel's divideAction hook, and both actions may be null.
        /// </summary>
        public IEnumerator FadeOutBlack(Action divideAction = null, Action endAction = null)
        {
            bool fadeEnd = false;
            var fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.2f, 0.2f, 0);
            fade.fadeWait = true;
            fade.panelColor = Color.black;

            fade.divideAction = (() =>
            {
                TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(divideAction);
            });
            fade.endAction = (() => { fadeEnd = true; });
            

            fade.Play();

            yield return new WaitUntil(() => { return fadeEnd; });
            TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(endAction);
        }

        public void SetBackButtonOnUI(Action action = null)
        {
            manager.ui.backButton.ClickOverrideAction = action;
        }

        /// <summary>
        /// The button runs beforeAction first and then changes to the given type.
        /// </summary>
        public void SetBackButtonOnUI(TrainingDefine.TRAINING_UI_TYPE type, Action beforeAction = null)
        {
            manager.ui.backButton.ClickOverrideAction = () =>
            {
                TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(beforeAction);
                Change(type);
            };
        }

        public void SwitchToTrainingTop()
        {
            StartCoroutine(ToTop());
        }

        /// <summary>
        /// The request's result is not checked here; whatever the rebuilt list holds decides the
        /// target. A list reporting a character resets the camera and goes to TOP, and otherwise it
        /// goes to SELECT. The footer is turned on in both cases.
        /// </summary>
        private IEnumerator ToTop()
        {
            _trainingStatusList = new TrainingStatusList();
            yield return StartCoroutine(RequestUserTraining(null));

            if (_trainingStatusList.CharacterExist)
            {
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.DefaultCameraPosition();
                manager.ui.SetFooterActive(true);
                Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
            }
            else
            {
                manager.ui.SetFooterActive(true);
                Change(TrainingDefine.TRAINING_UI_TYPE.SELECT);
            }
        }

        /// <summary>
        /// Rebuilds the status list from the top API.
        /// </summary>
        public IEnumerator TrainingStatusUpdate(List<TrainingFrameInfo> updateList)
        {
            Debug.Log(TrainingHelper.Message("トレーニング更新"));

            _trainingStatusList = new TrainingStatusList();
            yield return StartCoroutine(RequestUserTraining(null));
        }

        protected void UIBackButton()
        {
            Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
        }

        /// <summary>
        /// _parameter is the CHEER parameter at this point, and FromUI is the type shown before
        /// CHEER. Coming from FOCUS, it returns to FOCUS with the same frames; any other source
        /// goes to TOP.
        /// </summary>
        public void CheerBackAction()
        {
            if (FromUI == TrainingDefine.TRAINING_UI_TYPE.FOCUS)
            {
                var p = new TrainingActiveParameter(_parameter.FrameList, _trainingStatusList, TrainingDefine.TRAINING_UI_TYPE.FOCUS);
                Change(p);
            }
            else
            {
                Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
            }
        }

        public void SetFooterEnableCollider(bool enable)
        {
            manager.ui.footer.SetEnableCollider(enable);
        }

        /// <summary>
        /// The callback is wrapped with InvokeSafe, so a null callback is allowed.
        /// </summary>
        public int LoadModel(string characterId, Action<int> callback)
        {
            return manager.CreateCharacterModel(characterId, (index) => { TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(callback, index); });
        }

        public bool IsMainTutorial
        {
            get
            {
                return manager.IsMainTutorial;
            }
        }

        public TutorialInfoController GetTutorialController()
        {
            return manager.TutorialManager.GetTutorialController();
        }

        public IEnumerator SetTutorialProceed(Action<bool> onFinished = null)
        {
            yield return manager.TutorialManager.TutorialProceedCroutine(string.Empty, string.Empty, onFinished);
        }

        /// <summary>
        /// Waits for the training popup to close before moving the tutorial on.
        /// </summary>
        public IEnumerator TrainingTutorialEnd()
        {
            manager.popupTutorialController.Show(PopupTutorialType.MAIN_TRAINING);
            while (manager.popupTutorialController.isShowing)
            {
                yield return 0;
            }

            manager.TutorialManager.Step5Story();
        }

        /// <summary>
        /// Cancels the training of the first listed character and does nothing when the list has no
        /// character. The check passes only when both responses are present and dto1.success is
        /// true. After a success the status list is fetched again.
        /// </summary>
        private IEnumerator TutorialCancelCroutine()
        {
            if (_trainingStatusList == null || !_trainingStatusList.CharacterExist)
            {
                yield break;
            }

            var success = false;
            yield return StartCoroutine(TrainingHelper.ExecuteCancelAPI((bool e) => { success = e;}, _trainingStatusList.List[0].CharacterId,
                (TrainingCancelResponseDto dto1, UserTrainingResponseDto dto2) =>
                {
                    var _success = true;
                    if (dto1 == null || dto2 == null)
                        return false;

                    return dto1.success == _success;
                }));

            if (!success)
            {
                yield break;
            }

            _trainingStatusList = new TrainingStatusList();
            yield return StartCoroutine(RequestUserTraining(null));
        }
	}
}

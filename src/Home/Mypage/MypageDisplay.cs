/*
 * Drives the home my-page screen. On enable it loads server data, the UI, a 3D stage and the
 * favorite characters' models in parallel, then places an orbiting camera and starts the center
 * character's first motion. Swipes rotate the camera around a target point with momentum and clamp
 * it to an angle range, and the first swipe switches from the TOP layout to the free VIEW layout.
 * Taps pick the highest-priority touched body part and pass it to the model manager. The same
 * class opens choice story and VR popups, swaps the center character behind a black fade, and runs
 * the main tutorial sequence. On disable it tears down the UI state and destroys the model
 * manager, unless VR was started, in which case the model manager is kept for the next display.
 */
using TalsaRa;
using Loading;
using Dalnomex.Api;
using Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Mypage
{
    /// <summary>
    /// Registers itself for the MY_PAGE state in OnStart and stays hidden until the base class runs
    /// the enable coroutine. Most members expect that coroutine to have set _modelManager and
    /// charaParams.
    /// </summary>
    public class MypageDisplay : HomeDisplayBase
    {
        /// <summary>
        /// TOP is the starting layout, with the common header, footer and menu visible. VIEW hides
        /// them for free camera rotation. The field stays NONE until the enable coroutine sets TOP.
        /// </summary>
        public enum ViewMode
        {
            NONE,
            TOP,
            VIEW
        }

        private const int MOTION_LOADER_COUNT = 10;
        /// <summary>
        /// Number of most recent swipe deltas kept in _distanceList. Their average becomes the
        /// speed on release.
        /// </summary>
        private const int SPEED_STOCK_COUNT = 5;
        /// <summary>
        /// Per-frame decay of _cameraSpeed in Update. A speed of 1 drops below the 0.01 cutoff
        /// after 44 frames, since 0.9 to the 44th power is about 0.0097.
        /// </summary>
        private const float SLOW_FACTOR = 0.9f;
        private const int STORE_REVIEW_CLEAR_STEP = 1;

        [SerializeField]
        private float _rotateFactor = 0.1f;

        [SerializeField]
        protected float _axisAmplification = 10f;

        [SerializeField]
        protected float _axisAmplificationMouse = 100f;

        /// <summary>
        /// _MoveCamera converts these limits as value / 360 * pi and adds the result to pi/2. A
        /// limit of 52 gives about 0.454, so the default range is roughly 1.117 to 2.025 radians.
        /// </summary>
        [SerializeField]
        private float _maxRightAngle = 52f;

        [SerializeField]
        private float _maxLeftAngle = -52f;

        /// <summary>
        /// Radius of the camera's circle around _cameraTargetPosition.
        /// </summary>
        [SerializeField]
        private float _cameraLength = 0.6f;

        /// <summary>
        /// Only x and y are read, and y is used as the world z of the orbit center.
        /// </summary>
        [SerializeField]
        private Vector3 _cameraTargetPosition = Vector3.zero;

        /// <summary>
        /// True from the first swipe event until the mouse button is released in Update. While true
        /// it suppresses taps, and the release turns the stored deltas into speed.
        /// </summary>
        private bool _cameraRotate;

        [SerializeField]
        private float _cameraLevel;

        [SerializeField]
        private GameObject _loadingCollider;

        [SerializeField]
        private MypageTouchScreenManager _touchScreenManager;

        [SerializeField]
        private MypageDisplayButton _vrButton;

        private MypageUIController _uiController;

        private MypageModelManager _modelManager;

        /// <summary>
        /// Sliding window of the last SPEED_STOCK_COUNT swipe deltas. It is averaged and cleared on
        /// release.
        /// </summary>
        private List<float> _distanceList = new List<float>();

        /// <summary>
        /// Last swipe x position. Each delta is measured against it, and it then moves to the new
        /// x. CameraTransMove shares it.
        /// </summary>
        private float _fromTouchPoint;

        /// <summary>
        /// Current orbit angle in radians. At pi/2 the camera sits straight along +z from the
        /// target.
        /// </summary>
        private float _cameraAngle;

        /// <summary>
        /// Momentum applied each frame in Update. Zero means the camera is at rest.
        /// </summary>
        private float _cameraSpeed;

        private ViewMode _viewMode;

        /// <summary>
        /// Stays false until the model manager reports that the login motion has ended, so swipes
        /// are ignored during that motion.
        /// </summary>
        private bool _enableSwipe;

        private float _vrFocusCheckTime;

        /// <summary>
        /// Only StartVR sets this. It makes OnHomeDisableComplete keep the model manager for the VR
        /// display instead of destroying it.
        /// </summary>
        private bool _dontDestroyModelManager;

        /// <summary>
        /// Rebuilt from the favorite list on every enable. The first entry is the center character.
        /// </summary>
        public List<CharacterParam> charaParams { get; private set; }

        /// <summary>
        /// Mission data from the my-page connection, held until OnHomeEnableComplete passes it to
        /// the mission helper.
        /// </summary>
        private Dalnomex.Api.MissionCheckResponseDto _missionDto;

        [SerializeField]
        private TutorialRewardWindow _tutorialRewardWindow;

        /// <summary>
        /// True when the touch screen manager reports isTouched. Tap handling in Update and
        /// CameraRotate both require it.
        /// </summary>
        private bool _isNotTouchUI
        {
            get
            {
                return this._touchScreenManager.isTouched;
            }
        }

        /// <summary>
        /// Also caches the UI controller from the same GameObject and deactivates the display, so
        /// it shows only once enabled.
        /// </summary>
        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.MY_PAGE);
            this._uiController = base.GetComponent<MypageUIController>();
            SetActive(false);
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // OnHomeDisableStartCoroutine removes this key binding.
            DalnomexAndroidBackKey.CreateKeyBindObject(base.gameObject, 1000);
            // Without master data, user data or the user's characters, the coroutine ends here.
            // The loading screen is never shown and nothing else is set up.
            if (DalnomexDataManager.GetMaster() == null || DalnomexDataManager.GetUser() == null || DalnomexDataManager.GetUser().GetUserCharacters() == null)
                yield break;
            SceneLoadingManager.Show();
            SetActive(true);
            this._modelManager = MonoBehaviourSingleton<MypageModelManager>.Instance;
            // Voice playback from the model manager opens a message window sized to the voice
            // length.
            _modelManager.onVoicePlay = new System.Action<string, float, bool>(this._OpenMessageWindow);
            this._enableSwipe = false;
            _modelManager.onLoginMotionEnd = () =>
            {
                this._enableSwipe = true;
                this._uiController.SetActiveArrowContainer();
            };
            this._dontDestroyModelManager = false;
            GameCameraController.Instance.SetCharacterRenderingMode(GameCameraController.RenderingType.OPAQUE);
            GameCameraController.Instance.StopAnimationClip(true);
            GameCameraController.Instance.SetFOV(30f);
            // pi/2 radians, the same start angle that TOP mode resets to.
            this._cameraAngle = 1.57079637f;
            this._missionDto = null;
            // The success callback returns false, treating the response as failed, when any
            // required DTO or the list in dto5 is null. On success it refreshes the gift and
            // friend badge counts, hands DTOs to the UI and updates the event list. Mission data
            // is only stored here.
            yield return new Network.MyPageConnection(new Network.MyPageConnection.ConnectionSuccess((dto, dto2, dto3, dto4, dto5, dto6, dto7, dto8, dto9) =>
            {
                if (!(dto != null && dto2 != null && dto3 != null && dto5 != null && dto5.list != null && dto8 != null && dto9 != null))
                    return false;
                this._missionDto = dto6;
                this.manager.ui.menu.UpdateNotiCount(HomeMenuController.NotiType.GIFT, dto.count);
                this.manager.ui.menu.UpdateNotiCount(HomeMenuController.NotiType.FRIEND, dto2.count);
                this._uiController.SetupConnectionData(dto, dto2, dto3, dto5);
                DalnomexDataManager.Instance.UpdateEventList(dto7);
                return true;
            }));
            // UI setup and stage loading run at the same time and each sets its own flag. Both
            // flags are awaited after the character models are ready.
            bool finishedUILoad = false;
            this._uiController.Setup(this.manager, () =>
            {
                finishedUILoad = true;
                this._uiController.SetBottomIcon();
                this._uiController.SetNotiIcon();
            });
            bool finishedRoomLoad = false;
            // Falls back to the default stage when the current background master entry is missing
            // or its resource id is empty.
            string backgroundName = DalnomexResourceDefine.Stage.PIROTI;
            var backgroundMaster = DalnomexDataManager.GetMaster().GetCurrentMypageBackgroundInfo();
            if (backgroundMaster != null && !string.IsNullOrEmpty(backgroundMaster.resourceId))
            {
                backgroundName = backgroundMaster.resourceId;
            }
            manager.ui.background.Load3DStage(backgroundName, (isSuccess) =>
            {
                finishedRoomLoad = true;
            }, true);
            this.manager.backgroundController.Set3DStageActive(true);
            // Must run before SetUpTopCharacterModels and _ChangeCameraSetting, because both read
            // charaParams.
            this._CreateCharacterData();
            yield return StartCoroutine(this._modelManager.SetUpTopCharacterModels(manager, this.charaParams));
            yield return new WaitUntil(() => finishedUILoad);
            yield return new WaitUntil(() => finishedRoomLoad);
            // Stores the current day term as an int in the my-page data manager.
            MypageDataManager.Instance.beforeDayTerm = (int)GameDefine.GetDayTerm();
            this._viewMode = ViewMode.TOP;
            // Camera setup runs after the models load because SetCameraLevel reads the center
            // character's neck position.
            this._ChangeCameraSetting(this._viewMode);
            this._uiController.ChangeUIActive(this._viewMode);
            SceneLoadingManager.Hide();
            this.manager.backgroundController.SetTransparent(false);
            this._modelManager.PlayCenterFirstMotion();
            // The VR icon appears only when the model manager finds VR master data.
            this._uiController.SetVRIconActive(this._modelManager.CheckVRMaster());
        }

        /// <summary>
        /// Runs after the enable coroutine. The branches are exclusive: the tutorial comes first,
        /// then the store review when returning from the VR display, then a VR-lounge mission
        /// parameter.
        /// </summary>
        protected override void OnHomeEnableComplete()
        {
            this._uiController.OnEnableComplete();
            this._modelManager.OnEnableComplete(this.manager);
            this.manager.ui.header.ShowStaminaRecovery();
            this.manager.ui.header.LoadChargeBonus();
            this._loadingCollider.SetActive(false);

            if (manager.IsMainTutorial)
            {
                StartCoroutine(TutorialCoroutine());
            }
            else if (manager.prevState == HomeSceneManager.DisplayState.MYPAGE_VR)
            {
                TryStoreReview();
            }
            else if (this.Parameter != null)
            {
                var param = this.Parameter.parameter as Home.Mission.MissionDetailParameter;
                if (param != null && param.missionType == GameEnum.MissionType.play_vr_lounge)
                {
                    // Opens the VR confirm popup and returns, so the stored mission DTO is not
                    // applied in this case.
                    this.CreateMypageVRPopup();
                    return;
                }
            }

            // Null when the connection failed or the response held no mission data.
            if(this._missionDto != null)
            {
                this.manager.missionHelper.UpdateCheckedMission(this._missionDto, true);
            }
        }

        /// <summary>
        /// Shows the store review popup only when not in app review mode, the user is flagged for
        /// it and the network is reachable. The mark request is sent without waiting for its
        /// result, and the popup coroutine starts right after it.
        /// </summary>
        private void TryStoreReview()
        {
            if (GameDefine.isAppReview)
                return;

            if (!DalnomexDataManager.GetUser().displayStoreReview)
                return;

            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            new Network.UserMarkStoreReviewConnection(new Network.AbstractDalnomexApiConnection<UserMarkStoreReviewResponseDto>.ConnectionSuccess((dto) =>
            {
                return true;
            }));

            StartCoroutine(manager.ShowStoreReviewPopup());
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            DalnomexAndroidBackKey.DestroyKeyBindObject();
            yield break;
        }

        /// <summary>
        /// Undoes what enable set up: clears UI and header state, stops voice, removes the swipe
        /// callback, and resets the models and lighting.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            this._uiController.OnDisableComplete();
            this.manager.ui.header.HideStaminaRecovery();
            this.manager.ui.header.HideQuartzBonusBalloon();
            this._modelManager.ResetCharacterModels();
            UICamera.fallThrough = null;
            this._uiController.Reset();
            SoundManager.StopVoice();
            MonoBehaviourSingleton<InputManager>.Instance.onSwipeCallback = null;
            this._uiController.enabled = false;
            this._modelManager.Reset();
            GameLightController.Instance.ResetLight();
            this.manager.backgroundController.SetTransparent(true);
            // After StartVR the model manager survives for the VR display. Only its voice callback
            // is detached, so it no longer calls into this display.
            if (!_dontDestroyModelManager)
            {
                Object.Destroy(_modelManager.gameObject);
            }
            else
            {
                _modelManager.onVoicePlay = null;
            }
        }

        /// <summary>
        /// Runs only while MY_PAGE is the current state. Each frame it handles taps, decays
        /// momentum, turns a release into speed, and then runs auto motion, in TOP mode only.
        /// </summary>
        public void Update()
        {
            if (!this.IsDisplayActive())
                return;
            // A release that did not end a swipe counts as a tap. In VIEW mode, tapping empty
            // space toggles the UI.
            if (Input.GetMouseButtonUp(0) && !this._cameraRotate && this._isNotTouchUI)
            {
                CharacterTouchData touchedCharacter = this._GetTouchedCharacter();
                if (touchedCharacter != null)
                {
                    this._modelManager.CharacterTouchAction(touchedCharacter);
                }
                else if (this._viewMode == ViewMode.VIEW)
                {
                    this._uiController.SwitchUI();
                }
            }
            // Momentum decays geometrically. Once below 0.01 it snaps to zero so the camera stops.
            if (Mathf.Abs(this._cameraSpeed) > 0.0f)
            {
                this._MoveCamera(this._cameraSpeed);
                this._cameraSpeed *= SLOW_FACTOR;
                if (Mathf.Abs(this._cameraSpeed) < 0.01f)
                    this._cameraSpeed = 0.0f;
            }
            // On release, the average of up to five recent deltas becomes the momentum. For
            // example, deltas of 4, 6 and 8 give a speed of 6.
            if (this._cameraRotate && Input.GetMouseButtonUp(0))
            {
                if (this._distanceList != null && this._distanceList.Count > 0)
                {
                    float sum = 0.0f;
                    using (List<float>.Enumerator enumerator = this._distanceList.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            float current = enumerator.Current;
                            sum += current;
                        }
                    }
                    this._cameraSpeed = sum / (float)this._distanceList.Count;
                    this._distanceList.Clear();
                }
                this._cameraRotate = false;
            }
            // Auto motion plays only in TOP mode.
            if (this._viewMode != ViewMode.TOP)
                return;
            this._modelManager.UpdateAutoMotion();
        }

        /// <summary>
        /// Queries all touched character parts using the value 30 and keeps the part with the
        /// highest priority. On ties the earlier entry wins, because the comparison is strict. A
        /// null result and an empty list both return null.
        /// </summary>
        private CharacterTouchData _GetTouchedCharacter()
        {
            List<CharacterTouchData> touchedParts = MonoBehaviourExtendSingleton<CharacterManager>.Instance.GetTouchedAllCharacterPartsData(30f);
            if (touchedParts != null)
            {
                CharacterTouchData max = null;
                using (List<CharacterTouchData>.Enumerator enumerator = touchedParts.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        CharacterTouchData current = enumerator.Current;
                        if (max == null || this._GetCtdPriority(current) > this._GetCtdPriority(max))
                            max = current;
                    }
                }
                return max;
            }
            return null;
        }

        /// <summary>
        /// Ranks touched parts: HEAD scores 3, CHEST 2, and BODY, ARM and any other part 1.
        /// </summary>
        private int _GetCtdPriority(CharacterTouchData ctd)
        {
            // A null entry or a NONE part scores 0. It can still be returned if it is the only
            // or the first candidate.
            if (ctd == null || ctd.detail == CharacterModelDefine.BodyType.NONE)
                return 0;
            switch (ctd.detail)
            {
                case CharacterModelDefine.BodyType.BODY:
                    return 1;
                case CharacterModelDefine.BodyType.HEAD:
                    return 3;
                case CharacterModelDefine.BodyType.CHEST:
                    return 2;
                case CharacterModelDefine.BodyType.ARM:
                    return 1;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Gates Update, since this component can stay enabled while another display is current.
        /// </summary>
        public bool IsDisplayActive()
        {
            return this.manager.currentState == HomeSceneManager.DisplayState.MY_PAGE;
        }

        /// <summary>
        /// Sets the camera height and expects charaParams to be built. The loop keeps the master
        /// info of the last center entry, which only decides whether the neck height may be used.
        /// </summary>
        private void SetCameraLevel()
        {
            if (DalnomexDataManager.GetUser() == null)
                return;
            Network.CharacterInfo characterInfo = null;
            using (List<CharacterParam>.Enumerator enumerator = this.charaParams.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CharacterParam current = enumerator.Current;
                    if (current.isCenter)
                        characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(current.characterId);
                }
            }
            Vector3 basePosition = GameCameraController.Instance.basePosition;
            // Priority order: a positive serialized level, then a positive neck height. Otherwise
            // the existing height is kept.
            if (this._cameraLevel > 0.0f)
            {
                basePosition.y = this._cameraLevel;
            }
            else if (characterInfo != null)
            {
                float neckPosition = this._modelManager.GetNeckPosition();
                if (neckPosition > 0.0f)
                    basePosition.y = neckPosition;
            }
            GameCameraController.Instance.basePosition = basePosition;
        }

        /// <summary>
        /// With favorites A, B and C, A becomes the center and B and C are side characters. An
        /// empty favorite list yields no characters and no center.
        /// </summary>
        private void _CreateCharacterData()
        {
            this.charaParams = new List<CharacterParam>();
            List<string> favoriteCharacterIds = this.GetFavoriteCharacterIds();
            for (int index = 0; index < favoriteCharacterIds.Count; ++index)
            {
                string str = favoriteCharacterIds[index];
                CharacterParam characterParam = new CharacterParam(str);
                characterParam.characterId = str;
                characterParam.isCenter = index == 0;
                this.charaParams.Add(characterParam);
            }
        }

        /// <summary>
        /// Keeps the favorite list's order. A missing favorite list returns an empty list rather
        /// than null.
        /// </summary>
        public List<string> GetFavoriteCharacterIds()
        {
            List<string> stringList = new List<string>();
            FavoriteListInfo favoriteList = DalnomexDataManager.GetFavoriteList();
            if (favoriteList != null)
            {
                using (List<FavoriteInfo>.Enumerator enumerator = favoriteList.list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FavoriteInfo current = enumerator.Current;
                        stringList.Add(current.characterId);
                    }
                }
            }
            return stringList;
        }

        /// <summary>
        /// Central layout switch. It updates the state, camera and UI, shows the common UI only in
        /// TOP, then runs the setup for that mode.
        /// </summary>
        private void _ChangeViewMode(ViewMode viewMode)
        {
            this._viewMode = viewMode;
            this._ChangeCameraSetting(viewMode);
            this._uiController.ChangeUIActive(viewMode);
            this.SetCommonUIActive(viewMode == ViewMode.TOP);
            if (viewMode == ViewMode.TOP)
                this.StartTopMode();
            else if (viewMode == ViewMode.VIEW)
                this.StartViewMode();
        }

        /// <summary>
        /// Stops any momentum so the camera stays at the reset angle.
        /// </summary>
        private void StartTopMode()
        {
            this._cameraSpeed = 0.0f;
            this._modelManager.DisableViewCharacterModels();
        }

        /// <summary>
        /// The center change button stays hidden until the model manager finishes its view-mode
        /// change. It is then shown only when more than one model exists.
        /// </summary>
        private void StartViewMode()
        {
            this._uiController.SetCenterChangeButtonActive(false);
            this._uiController.ChangeUIActive(ViewMode.VIEW);
            this.SetCommonUIActive(false);
            this.StartCoroutine(this._modelManager.ChangeViewMode(() =>
            {
                if (this._modelManager.characterModelCount <= 1)
                    return;
                this._uiController.SetCenterChangeButtonActive(true);
            }));
        }

        /// <summary>
        /// TOP resets the angle to pi/2 and uses a flick threshold of 30. VIEW keeps the current
        /// angle and uses a threshold of 10. Both modes route swipes to CameraRotate.
        /// </summary>
        private void _ChangeCameraSetting(ViewMode viewMode)
        {
            if (viewMode == ViewMode.TOP)
            {
                this._cameraAngle = 1.57079637f;
                MonoBehaviourSingleton<InputManager>.Instance.onSwipeCallback = new System.Action<InputManager.Direction, Vector2, Vector2>(this.CameraRotate);
                MonoBehaviourSingleton<InputManager>.Instance.flickThresholdDistance = 30f;
            }
            else if (viewMode == ViewMode.VIEW)
            {
                MonoBehaviourSingleton<InputManager>.Instance.onSwipeCallback = new System.Action<InputManager.Direction, Vector2, Vector2>(this.CameraRotate);
                MonoBehaviourSingleton<InputManager>.Instance.flickThresholdDistance = 10f;
            }
            // A zero move reapplies the clamp and rewrites the camera position and look target for
            // the current angle.
            this._MoveCamera(0.0f);
            this.SetCameraLevel();
        }

        /// <summary>
        /// Toggles the header, footer, menu and title together.
        /// </summary>
        public void SetCommonUIActive(bool active)
        {
            this.manager.ui.SetHeaderActive(active);
            this.manager.ui.SetFooterActive(active);
            this.manager.ui.menu.SetActive(active);
            if (active)
                this.manager.ui.title.ChangeTitle(Localize.Get("ui.header_title.mypage"), true);
            else
                this.manager.ui.title.DisableTitle();
        }

        public void ChangeViewMode(ViewMode viewMode)
        {
            this._ChangeViewMode(viewMode);
        }

        /// <summary>
        /// Refuses to switch when TryCheckChangeDate returns false.
        /// </summary>
        public void ChangeDisplay(HomeSceneManager.DisplayState displayState, IDisplayChangeParameter param = null)
        {
            if (!this.EnableSwitchDisplay())
                return;
            this.manager.SwitchDisplayBlack(displayState, param);
        }

        private bool EnableSwitchDisplay()
        {
            return DalnomexErrorUtility.TryCheckChangeDate();
        }

        /// <summary>
        /// Ignored for an empty id or a story outside its term. MY_PAGE is passed as the state to
        /// return to.
        /// </summary>
        public void PlayChoiceStory(string choiceStoryId, bool isPlayed)
        {
            if (string.IsNullOrEmpty(choiceStoryId) || !DalnomexDataManager.GetChoiceStory().IsInTerm(choiceStoryId))
                return;
            this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHOICE_STORY, new ChoiceStoryParameter(choiceStoryId, HomeSceneManager.DisplayState.MY_PAGE, null, null, isPlayed));
        }

        /// <summary>
        /// Swaps the center character behind a black fade. The loading collider blocks input until
        /// the fade's midpoint callback pauses the fade fully dark. The model swap then runs under
        /// a network loading indicator, and the fade resumes afterwards.
        /// </summary>
        public IEnumerator ChangeCenterCharacter()
        {
            this._loadingCollider.SetActive(true);
            bool fadeEnd = false;
            CommonFadePanel fade = CommonFadePanel.Create(ScreenManager.GetUIRootObject(), 3500, 0.3f, 0.3f, 1f, (System.Action)null, (System.Action)null);
            fade.panelColor = Color.black;
            fade.divideAction = () =>
            {
                fade.Pause();
                fadeEnd = true;
                this._loadingCollider.SetActive(false);
            };
            yield return new WaitUntil(() => fadeEnd);
            NetworkLoadingManager.Show();
            this._uiController.RemoveMessageWindow();
            this._uiController.SetCenterChangeButtonActive(false);
            yield return this.StartCoroutine(this._modelManager.ChangeCenterCharacter());
            // The change button comes back only when there is still another character to swap to.
            if (this._modelManager.characterModelCount > 1)
                this._uiController.SetCenterChangeButtonActive(true);
            NetworkLoadingManager.Hide();
            fade.Play();
        }

        /// <summary>
        /// An empty voice id shows the silent text for its length times 0.1 plus the wait time, so
        /// a 20-character text stays 2 seconds plus the wait time. A voice id with no master entry
        /// shows nothing.
        /// </summary>
        private void _OpenMessageWindow(string voiceId, float voiceLength, bool login)
        {
            if (string.IsNullOrEmpty(voiceId))
            {
                this._uiController.CreateMessageWindow(GameDefine.MYPAGE_REACTION_SILENT_TEXT, login, GameDefine.MYPAGE_REACTION_SILENT_TEXT.Length * 0.1f + GameDefine.MYPAGE_REACTION_VOICE_WAIT_TIME);
            }
            else
            {
                VoiceInfo voiceInfo = DalnomexDataManager.GetMaster().GetVoiceInfo(voiceId);
                if (voiceInfo == null)
                    return;
                this._uiController.CreateMessageWindow(voiceInfo.text, login, voiceLength + GameDefine.MYPAGE_REACTION_VOICE_WAIT_TIME);
            }
        }

        /// <summary>
        /// The flag must be set before switching so that OnHomeDisableComplete keeps the model
        /// manager.
        /// </summary>
        public void StartVR()
        {
            this._dontDestroyModelManager = true;
            this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MYPAGE_VR);
        }

        /// <summary>
        /// Shows a choice story's description, with OK leading to a confirm window. The info button
        /// closes this popup and opens an information window; closing that window reopens a new
        /// copy of this popup, returning the user to the same choice. A null notice id is passed as
        /// an empty string. Does nothing when the story is not found.
        /// </summary>
        public void CreateChoiceStoryWindow(string choiceStoryId)
        {
            ChoiceStoryInfo storyInfo = DalnomexDataManager.GetChoiceStory(choiceStoryId);
            if (storyInfo == null) return;
            MypageChoiceStoryContent content = MypageChoiceStoryContent.Create(gameObject, storyInfo.description);
            DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(gameObject.transform.parent.gameObject);
            popup
                .SetTitle(Localize.Get("mypage.popup.choice_story.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                {
                    popup.Close();
                    this._CreateChoiceStoryConfirmWindow(choiceStoryId);
                })
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                {
                    popup.Close();
                })
                .AddContents(content.gameObject)
                .Open();

            content.OnClickInfoBtn = () =>
            {
                popup.Close();
                InformationWindow window = InformationWindow.CreateInformationWindow(gameObject.transform.root.gameObject, storyInfo.noticeId == null ? string.Empty : storyInfo.noticeId);
                window.OnCloseWindow = () =>
                {
                    this.CreateChoiceStoryWindow(choiceStoryId);
                };
            };
        }

        /// <summary>
        /// Needs master info for the center character, so without a center or its info nothing
        /// opens. OK plays the story as not yet played.
        /// </summary>
        private void _CreateChoiceStoryConfirmWindow(string choiceStoryId)
        {
            string characterId = this._GetNumberOneCharacterId();
            Network.CharacterInfo characterInfo = null;
            if (!string.IsNullOrEmpty(characterId))
                characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(characterId);
            if (characterInfo == null)
                return;
            DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject.transform.parent.gameObject);
            popup.SetTitle(Localize.Get("mypage.popup.choice_story_confirm.title")).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M).SetMessage(string.Format(Localize.Get("mypage.popup.choice_story_confirm.content"), characterInfo.name.ja)).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
            {
                this.PlayChoiceStory(choiceStoryId, false);
                popup.Close();
            }).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
            {
                popup.Close();
            }).Open();
        }

        /// <summary>
        /// Returns null when no character is marked as center, for example when there are no
        /// favorites.
        /// </summary>
        private string _GetNumberOneCharacterId()
        {
            CharacterParam characterParam = this.charaParams.Find(c => c.isCenter);
            if (characterParam != null)
                return characterParam.characterId;
            return null;
        }

        /// <summary>
        /// Offers a choice between the VR lounge and VR karaoke only when karaoke master entries
        /// exist. Otherwise it goes straight to the VR confirm popup.
        /// </summary>
        public void CreateVRModeSelectPopup()
        {
            if (this.CheckVRKaraokeMaster())
            {
                MypageVRModeSelectWindow vrModeSelect = MypageVRModeSelectWindow.Create(gameObject);
                vrModeSelect.SetContent(OnMypageVRButtonClick, OnVrKaraokeButtonClick);
                vrModeSelect.Open();
            }
            else
            {
                CreateMypageVRPopup();
            }
        }

        private void OnMypageVRButtonClick()
        {
            this.CreateMypageVRPopup();
        }

        private void OnVrKaraokeButtonClick()
        {
            this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.VR_KARAOKE_SELECT);
        }

        /// <summary>
        /// The content is added to the popup after it opens. OK calls StartVR, which keeps the
        /// model manager alive across the switch.
        /// </summary>
        public void CreateMypageVRPopup()
        {
            DalnomexCommonWindowBase alertPopup = DalnomexCommonWindowBase.CreateCommonWindow(gameObject.transform.parent.gameObject);
            alertPopup.SetTitle(Localize.Get("mypage.popup.vr")).SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
            {
                this.StartVR();
                alertPopup.Close();
            }).AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, alertPopup.Close).Open();
            MypageVRContent.Create(alertPopup.gameObject);
        }

        /// <summary>
        /// True only for a non-null, non-empty karaoke list.
        /// </summary>
        private bool CheckVRKaraokeMaster()
        {
            List<VRKaraokeInfo> vrKaraokeList = DalnomexDataManager.GetMaster().GetVRKaraokeList();
            if (vrKaraokeList == null || vrKaraokeList.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Swipe handler, ignored until the login motion ends and unless the touch check passes.
        /// The first swipe in TOP switches to VIEW. Each event's delta is the previous x minus the
        /// current x, so a move from x 300 to 295 gives 5 and, with a factor of 0.1, lowers the
        /// angle by 0.5.
        /// </summary>
        public void CameraRotate(InputManager.Direction direction, Vector2 v1, Vector2 v2)
        {
            if (!this._enableSwipe || !this._isNotTouchUI)
                return;
            if (this._viewMode == ViewMode.TOP)
                this._ChangeViewMode(ViewMode.VIEW);
            // The start point is reset only on the first event of a gesture. Update clears the
            // flag on release.
            if (!this._cameraRotate)
            {
                this._cameraRotate = true;
                this._fromTouchPoint = v2.x;
            }
            float length = this._fromTouchPoint - v2.x;
            this._MoveCamera(length);
            this._distanceList.Add(length);
            // Keeps only the newest SPEED_STOCK_COUNT deltas for the release average.
            if (this._distanceList.Count > SPEED_STOCK_COUNT)
                this._distanceList.RemoveAt(0);
            this._fromTouchPoint = v2.x;
        }

        /// <summary>
        /// Moves the camera along z by a tenth of the horizontal delta instead of rotating it. It
        /// shares _fromTouchPoint with CameraRotate.
        /// </summary>
        public void CameraTransMove(InputManager.Direction direction, Vector2 v1, Vector2 v2)
        {
            float length = this._fromTouchPoint - v2.x;
            Vector3 basePosition = GameCameraController.Instance.basePosition;
            basePosition.z += length / 10f;
            GameCameraController.Instance.basePosition = basePosition;
            Debug.Log("カメラ位置: " + basePosition);
            this._fromTouchPoint = v2.x;
        }

        /// <summary>
        /// Applies a delta to the orbit angle, clamps it, and places the camera on a circle of
        /// radius _cameraLength around the target. Hitting either limit zeroes the momentum, so the
        /// camera does not keep pushing into the limit.
        /// </summary>
        private void _MoveCamera(float length)
        {
            this._cameraAngle -= length * this._rotateFactor;
            if (this._cameraAngle < 1.57079637f + this._maxLeftAngle / 360f * 3.14159274f)
            {
                this._cameraAngle = 1.57079637f + this._maxLeftAngle / 360f * 3.14159274f;
                this._cameraSpeed = 0.0f;
            }
            if (this._cameraAngle > 1.57079637f + this._maxRightAngle / 360f * 3.14159274f)
            {
                this._cameraAngle = 1.57079637f + this._maxRightAngle / 360f * 3.14159274f;
                this._cameraSpeed = 0.0f;
            }
            Vector3 basePosition = GameCameraController.Instance.basePosition;
            // At pi/2 with the default length, the camera sits at the target's x and 0.6 in front
            // along z. The look point keeps the camera's own height, so the view stays level.
            basePosition.x = Mathf.Cos(this._cameraAngle) * this._cameraLength + this._cameraTargetPosition.x;
            basePosition.z = Mathf.Sin(this._cameraAngle) * this._cameraLength + this._cameraTargetPosition.y;
            GameCameraController.Instance.basePosition = basePosition;
            GameCameraController.Instance.LookAt(new Vector3(this._cameraTargetPosition.x, basePosition.y, this._cameraTargetPosition.y));
        }

        /// <summary>
        /// Main tutorial sequence: an intro line, then highlighted explanations of the gift icon,
        /// the luna label and the quartz label, the reward window, a closing line, the MAIN_END
        /// popup tutorial and a final line. After that the tutorial is advanced and ended. Each
        /// step polls a flag or a state once per frame.
        /// </summary>
        private IEnumerator TutorialCoroutine()
        {
            bool isNext = false;
            var controller = manager.TutorialManager.GetTutorialController();
            // Text 30 advances through the first OpenSpeak callback, while texts 35 and 36 use the
            // second one.
            controller.OpenController(() =>
            {
                controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.30"), 0, () =>
                {
                    isNext = true;
                }, null);
            });
            while (!isNext)
            {
                yield return 0;
            }
            isNext = false;

            Transform gt = _uiController.GetGiftIconTransform();
            // The gift step is skipped when the UI has no gift icon.
            if (gt != null)
            {
                yield return StartCoroutine(this.PlayTutorialText("tutorial.dalnomex.text.31", gt.position, 100, 100, TutorialHighlight.ArrowDirection.UP, new Vector3(0,0,0)));
            }

            yield return StartCoroutine(this.PlayTutorialText("tutorial.dalnomex.text.32", manager.ui.header.GetLunaLabelTransform().position, 125, 50, TutorialHighlight.ArrowDirection.UP, new Vector3(-10,0,0) ));

            yield return StartCoroutine(this.PlayTutorialText("tutorial.dalnomex.text.33", manager.ui.header.GetQuartzLabelTransform().position, 130, 50, TutorialHighlight.ArrowDirection.UP, new Vector3(5,0,0) ));


            controller.HideController();
            controller.SetActiveBGCollider(false);
            _tutorialRewardWindow.Open(gameObject);
            while (!_tutorialRewardWindow.IsClosed)
            {
                yield return 0;
            }
            controller.OpenController(() =>
            {
                controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.35"), 0, null, () =>
                {
                    isNext = true;
                });
            });
            while (!isNext)
            {
                yield return 0;
            }
            isNext = false;

            controller.HideController();
            controller.SetActiveBGCollider(false);
            manager.popupTutorialController.Show(PopupTutorialType.MAIN_END, null);
            while (manager.popupTutorialController.isShowing)
            {
                yield return 0;
            }
            controller.OpenController(() =>
            {
                controller.OpenSpeak(Localize.Get("tutorial.dalnomex.text.36"), 0, null, () =>
                {
                    isNext = true;
                    controller.CloseController(null);
                });
            });
            while (!isNext)
            {
                yield return 0;
            }

            // The register event is tracked only when the proceed call reports success.
            yield return StartCoroutine(manager.TutorialManager.TutorialProceedCroutine(null, null, (isSuccess) => {

                if (isSuccess)
                {
                    PushNotificationManager.TrackEvent("register");
                }
            }));
            yield return StartCoroutine(manager.TutorialManager.TutorialEndCoroutine());
        }

        /// <summary>
        /// Moves the highlight mask to the target world position, reads the resulting local
        /// position, offsets it by delta and opens the highlight there. It then waits until the
        /// speech is advanced.
        /// </summary>
        private IEnumerator PlayTutorialText(string key,Vector3 pos, int hWidth, int hHeight, TutorialHighlight.ArrowDirection direction, Vector3 delta)
        {
            bool isNext = false;
            var controller = manager.TutorialManager.GetTutorialController();

            var mt = controller.Highlight.MaskTransform;
            mt.position = pos;
            var xy = mt.localPosition;

            var hPos = new Vector3(xy.x + delta.x, mt.localPosition.y + delta.y, mt.localPosition.z + delta.z);
            controller.OpenHighlight(hWidth, hHeight, hPos, TutorialHighlight.ArrowType.SMALL, direction);
            controller.OpenSpeak(Localize.Get(key), 0, () =>
            {
                isNext = true;
            }, null);
            while (!isNext)
            {
                yield return 0;
            }
        }

    }
}

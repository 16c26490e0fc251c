/*
 * Runs the cheer panel of the training screen. Start connects the item list to Callback and the
 * drag handlers and subscribes to the training info's user updates, which OnDestroy removes. A
 * drop on a character reaches Callback. It rejects completed characters; otherwise it stores the
 * ids and runs UseCheer. UseCheer hides the UI, runs RequestCheer, plays the effect, restores the
 * common UI and then reopens the panel or, in the main tutorial, goes back. A back press during
 * the effect defers the character's training motion through OnCheerFinished until UseCheer
 * finishes.
 */
namespace Home.Training
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using Dalnomex.Api;
    using UnityEngine;

    public class TrainingCheerUIController : TrainingUIControllerBase
    {
        [SerializeField]
        private TrainingCheerUI _view;

        /// <summary>
        /// Pending cheer target; _ValidationAndConvertInfo matches the response against this field,
        /// not a parameter.
        /// </summary>
        private string _cheerId;
        private string _characterId;

        /// <summary>
        /// Set only by the back-button handler in RequestCheer; UseCheer invokes it once and clears
        /// it so the next cheer starts empty.
        /// </summary>
        Action OnCheerFinished;

        /// <summary>
        /// Durations passed to TrainingCharacterManager for camera moves and character rotations.
        /// </summary>
        public float cameraDulation = 0.4f;
        public float characterDulation = 0.4f;
        
        private void Start()
        {
            _view.ItemListInitialize(Callback, DragDropStart, DragDropRelease);
            _view.OnMotionReturn = MotionReturn;
            SetHoldingPoint();
            _view.UIHide();
            // Keeps points and button affordability current after user updates; removed in
            // OnDestroy to pair with this subscription.
            DalnomexDataManager.GetTrainingInfo().UpdateUserHandler += UpdateHandler;
        }

        private void OnDestroy()
        {
            DalnomexDataManager.GetTrainingInfo().UpdateUserHandler -= UpdateHandler;
        }

        protected override bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
        {
            return type == TrainingDefine.TRAINING_UI_TYPE.CHEER;
        }

        protected override IEnumerator OnActiveUI()
        {
            Debug.Log(TrainingHelper.Message("OnActiveUI"));
            yield return _view.Show();
            // Scrolling is off in the main tutorial, the same condition that starts PlayTutorial1.
            _view.SetActiveScroll(! _trainingTopDispaly.IsMainTutorial );
            if (_trainingTopDispaly.IsMainTutorial)
            {
                PlayTutorial1();
            }
        }

        protected override IEnumerator OnInActiveUI()
        {
            _view.UIHide();
            yield break;
        }
        
        private IEnumerator Show()
        {
            yield return _view.Show();
        }

        public override void OnTrainingDisplayDisable()
        {
            _view.UIHide();
            _view.OnDisableAnimation();
            base.OnTrainingDisplayDisable();
        }

        private void DragDropStart()
        {
            // Mirrors the icon drag state onto the top display for as long as an icon is held.
            _trainingTopDispaly.CheerItemDragDrop = true;
        }

        private void DragDropRelease()
        {
            _trainingTopDispaly.CheerItemDragDrop = false;
        }

        private void Callback(string cheerId, string characterId)
        {
            // A completed character gets the FINISHED description and no request is made.
            if (_parameter.StatusList.Completed(characterId) )
            {
                Debug.LogError("すでに完了しています id=" + characterId);
                _view.ShowDescription(TrainingDefine.CHEER_ERROR_TYPE.FINISHED);
                return;
            }
            _cheerId = cheerId;
            _characterId = characterId;
            StartCoroutine(UseCheer());
        }

        private IEnumerator UseCheer()
        {
            // Common UI and the panel are hidden before the request so nothing else can be pressed
            // while it runs.
            _trainingTopDispaly.SetCommonUIActive(false, true);
            _view.UIHide();
            yield return StartCoroutine(RequestCheer(_characterId, _cheerId));
            // Runs whether or not RequestCheer succeeded; it is only set if the back button was
            // pressed during the effect.
            OnCheerFinished.InvokeSafe();
            OnCheerFinished = null;
            yield return new WaitForSeconds(0.2f);
            _trainingTopDispaly.SetCommonUIActive(true, true);
            // In the main tutorial the panel is not reopened; the flow goes back through
            // CheerBackAction instead.
            if (_trainingTopDispaly.IsMainTutorial)
            {
                _view.clickBack = true;
                _trainingTopDispaly.CheerBackAction();
                yield break;
            }
            yield return _view.Show();
        }

        private IEnumerator RequestCheer(string characterId, string cheerId)
        {
            Network.TrainingUserInfo info = null;
            bool success = false;

            if ( _trainingTopDispaly.IsMainTutorial )
            {
                // The tutorial-proceed step must succeed before the shortcut API is called;
                // success is then reset so only the API's outcome counts.
                yield return StartCoroutine(_trainingTopDispaly.SetTutorialProceed((e) => success = e ));     // チュートリアル進行
                if (!success )
                {
                    yield break;
                }
                success = false;
            }

            // The response callback first passes any mission data to HomeSceneManager, then
            // returns whether the response holds an entry for _characterId, filling info.
            yield return StartCoroutine(TrainingHelper.ExecuteShortcutAPI(
                   (e) => success = e
                   , characterId
                   , cheerId
                   , _EnableShortcut(characterId)
                   , (dto1, dto2, dto3) =>
                   {
                       if(dto3 != null )
                       {
                           var mainController = GetComponentInParent<HomeSceneManager>();
                           if(mainController != null )
                           {
                               mainController.missionHelper.UpdateCheckedMission(dto3, true);
                           }
                       }
                       return _ValidationAndConvertInfo(dto1, dto2, out info);
                   }
               ));
            // On failure no back handler is installed and no effect plays; UseCheer still restores
            // the common UI afterwards.
            if (!success)
            {
                yield break;
            }
            _view.clickBack = false;
            
            _trainingTopDispaly.SetBackButtonOnUI(
                delegate
                {
                    _view.clickBack = true;
                    // Back during the effect defers the training motion until UseCheer invokes
                    // OnCheerFinished. The handler is replaced on each back press.
                    OnCheerFinished = () =>
                    {
                        StartCoroutine(_view.PlayTrainingMotionStep(characterId, cheerId));
                    };
                    _trainingTopDispaly.CheerBackAction();
                }
            );

            if (_trainingTopDispaly.IsMainTutorial)
            {
                HideTutorial();
            }
            _view.UIHide();
            yield return PlayShortCutEffect(info, cheerId);
            // Runs only after the effect coroutine, including the camera return, has finished.
            ResetStatus();
        }

        private void MotionReturn(string characterId, string cheerId)
        {
            // A completed character plays its training-end motion and turns back to zero rotation;
            // others resume normal play.
            if (_parameter.StatusList.Completed(characterId))
            {
                string motion = DalnomexResourceDefine.Motion.GetTrainingEnd(characterId);
                TrainingCharacterManager.Instance.PlayInstantMotion(characterId, motion, null, 0.3f);
                TrainingCharacterManager.Instance.CharacterRotation(characterId, characterDulation, null, Vector3.zero);
            }
            else
            {
                TrainingCharacterManager.Instance.Play(characterId, null);
            }
        }

        private IEnumerator PlayShortCutEffect(Network.TrainingUserInfo info, string cheerId)
        {
            // Camera and rotation moves happen only when the panel was opened from the FOCUS view.
            if(_trainingTopDispaly.FromUI == TrainingDefine.TRAINING_UI_TYPE.FOCUS )
            {
                TrainingCharacterManager.Instance.SetCharacterLookCamera(info.characterId);
                TrainingCharacterManager.Instance.CharacterRotation(info.characterId, characterDulation, null, Vector3.zero);
                TrainingCharacterManager.Instance.CharacterUpCameraPosition(info.characterId, cameraDulation, null, TrainingCharacterManager.TrainingCameraPosType.Cheer);
            }

            yield return StartCoroutine( _view.UserCheerEffect(info, cheerId) );
            
            if (_trainingTopDispaly.FromUI == TrainingDefine.TRAINING_UI_TYPE.FOCUS)
            {
                TrainingCharacterManager.Instance.ResetCharacterLookCamera(info.characterId);
                TrainingCharacterManager.Instance.CharacterRotation(info.characterId, characterDulation, null, new Vector3(0, -15, 0));
                bool finished = false;
                TrainingCharacterManager.Instance.CharacterUpCameraPosition(info.characterId, cameraDulation, () =>
                {
                    finished = true;
                } , TrainingCharacterManager.TrainingCameraPosType.Focus);
                // Polls each frame until the camera-move callback sets finished, so UseCheer's 0.2
                // s wait starts after the camera is back at Focus.
                while (!finished)
                {
                    yield return null;
                }
            }
        }

        private bool _EnableShortcut(string characterId)
        {
            // Once the tutorial is cleared, the flag is always true. Before that, it depends on
            // the character's remaining time, and an unknown character gives false.
            if( DalnomexDataManager.GetUser().tutorial.isCleared )
            {
                return true;
            }
            foreach (var status in _parameter.StatusList.List)
            {
                if (status.CharacterId == characterId)
                {
                    var remaining_time = status.GetRemainingTime(true);
                    return remaining_time != 0;
                }
            }
            return false;
        }

        private bool _ValidationAndConvertInfo(TrainingShortcutResponseDto dto, UserTrainingResponseDto dto2, out Network.TrainingUserInfo info )
        {
            info = null;
            // Any missing part of the response yields false with info left null.
            if( dto == null || dto2 == null || dto2.training == null || dto2.training.Length == 0 )
            {
                return false;
            }

            for (int i = 0; i < dto2.training.Length; i++)
            {
                var user = dto2.training[i];
                // The first entry whose character_id equals _characterId is used; later matches
                // are ignored.
                if (user.character_id == _characterId)
                {
                    info = new Network.TrainingUserInfo(user);
                    break;
                }
            }

            if( info == null )
            {
                return false;
            }
            return true;
        }

        private bool UpdateHandler(Dalnomex.Api.UserTrainingTrainingResponseData data)
        {
            SetHoldingPoint();
            // Refreshes the points label first, then the buttons' affordability; the list's result
            // is always true.
            return _view.ItemListUpdateOnApiCall();
        }

        private void SetHoldingPoint()
        {
            var holdingPoint = DalnomexDataManager.GetUser().supportPoint;
            _view.SetHoldingPoint(holdingPoint);
        }

        private void PlayTutorial1()
        {
            Transform startPos = _view.GetFirstItemTransform();
            // Moves the first item's world position into the top display's local space, then 300
            // units up, as the end point of the drag hint.
            Vector3 endPos = _trainingTopDispaly.transform.InverseTransformPoint(startPos.position);
            endPos = new Vector3(endPos.x, endPos.y + 300f, endPos.z);
            TutorialInfoController tutorialController = _trainingTopDispaly.GetTutorialController();
            tutorialController.OpenController(delegate {

                Vector3 position = _tutorialCheerWidget.transform.position;
                tutorialController.Highlight.MaskTransform.position = position;
                tutorialController.OpenSpeak(Localize.Get("tutorial.dalnomex.text.25"), 0f, null, () => {
                    // Highlight matches the tutorial widget's size plus 30 in width, centred where
                    // the mask was just placed.
                    tutorialController.OpenHighlight(_tutorialCheerWidget.width + 30, _tutorialCheerWidget.height, tutorialController.Highlight.MaskTransform.localPosition, TutorialHighlight.ArrowType.NONE, TutorialHighlight.ArrowDirection.NONE);
                    tutorialController.SetActiveHighlightOutsideCollider(true);
                    tutorialController.StartMotionAssist(
                        startPos
                        , new Vector2(endPos.x, endPos.y)
                        , -368f
                        , true);
                });
            });
        }

        [SerializeField]
        private UIWidget _tutorialCheerWidget;
    }
}

/*
 * Controls the focus screen for one training character. When activated, it turns the character,
 * moves the camera unless it came from the cheer UI, shows the view and schedules the fade-out.
 * While active, Update switches between the cancel and complete buttons by completion state and
 * restarts the fade on single touches. Cheer and complete hand off to other UI types through
 * _trainingTopDispaly.Change. Cancel asks for confirmation first and, once the cancel API reports
 * success, removes the character and returns to TOP or SELECT.
 */
namespace Home.Training
{
    using TalsaRa;
    using Dalnomex.Api;
    using System;
    using System.Collections;
    using UnityEngine;

    public class TrainingActiveFocusUIController : TrainingUIControllerBase
    {
        [SerializeField]
        private TrainingActiveFocusUI _view;
        private string characterId;
        /// <summary>
        /// Becomes true only after OnActiveUI has shown the view; TouchManager does nothing until
        /// then.
        /// </summary>
        private bool _uiFadeoutEnable;
        /// <summary>
        /// Set in SetupOnActiveUI and cleared when the UI goes inactive or the display is disabled;
        /// it gates the per-frame work in Update.
        /// </summary>
        private bool _uiupdate;

        private void Start()
        {
            this._view.OnCheerButtonHandler = new Action(this.OnCheer);
            this._view.OnCancelButtonHandler = new Action(this.OnCancel);
            this._view.OnCompleteButtonHandler = new Action(this.OnComplete);
            // Starts with the buttons off-screen and the intimacy view hidden until OnActiveUI
            // shows them.
            this._view.ExecuteUIHide(false);
        }

        public override void OnTrainingDisplayDisable()
        {
            this._uiupdate = false;
            this.ResetFadeout();
        }

        protected override bool IsActiveUIType(TrainingDefine.TRAINING_UI_TYPE type)
        {
            return (type == TrainingDefine.TRAINING_UI_TYPE.FOCUS);
        }

        protected override void OnModelTouche(TrainingCharacter character)
        {
            // The in-training voice plays only outside the main tutorial and only while this
            // character's training is not completed.
            if (!this._trainingTopDispaly.IsMainTutorial && !this._parameter.StatusList.Completed(character.CharacterId))
            {
                base.PlayVoiceOnAsync(character, GameEnum.VoiceSituationType.TRAINING_NOW, true, null);
            }
        }

        protected override IEnumerator OnActiveUI()
        {
            this.UIHide();
            MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterRotation(this.characterId, TrainingDefine.CharacterRotationDulation, null, new Vector3(0f, -15f, 0f));
            // The camera move is skipped when returning from the CHEER UI. Otherwise the loop
            // yields one frame at a time until the callback sets finished.
            if (this._trainingTopDispaly.FromUI != TrainingDefine.TRAINING_UI_TYPE.CHEER)
            {
                bool finished = false;
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.CharacterUpCameraPosition(this.characterId, 1f, () => finished = true, TrainingCharacterManager.TrainingCameraPosType.Focus);
                while (!finished)
                {
                    yield return null;
                }
            }
            // Uses the characterId stored by SetupOnActiveUI, so that setup must come first.
            TrainingStatus status = this._parameter.StatusList.List.Find(x => x.CharacterId == this.characterId);
            yield return this._view.ShowUI(status);
            // The intimacy panel's data is refreshed only when arriving from TOP.
            if (this._trainingTopDispaly.FromUI == TrainingDefine.TRAINING_UI_TYPE.TOP)
            {
                this._view.IntimacyViewUpdate(status);
            }
            // The fade and the touch handling start only after the view has finished showing.
            this.RegisterFadeout();
            this._uiFadeoutEnable = true;
        }

        private void Update()
        {
            if (this._uiupdate)
            {
                // The completion state is read again every frame, so the complete button appears
                // as soon as the status list marks the character complete.
                this._view.UIButtonFlip(this._parameter.StatusList.Completed(this.characterId));
                this.TouchManager();
            }
        }

        private void TouchManager()
        {
            if (this._uiFadeoutEnable)
            {
                // Only a single touch counts. Touching down restores full opacity, and lifting or
                // cancelling starts the 2-second-delay fade again. Multi-touch and the moved or
                // stationary phases change nothing.
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);
                    if (touch.phase == TouchPhase.Began)
                    {
                        this.ResetFadeout();
                    }
                    else if ((touch.phase == TouchPhase.Canceled) || (touch.phase == TouchPhase.Ended))
                    {
                        this.RegisterFadeout();
                    }
                }
            }
        }

        protected override void OnSetup(TrainingActiveParameter parameter)
        {
            // When setup targets another UI type, this view hides. For CHEER, the intimacy view is
            // kept visible through UIButtonHide.
            if (!this.IsActiveUIType(parameter.Type))
            {
                if (parameter.Type == TrainingDefine.TRAINING_UI_TYPE.CHEER)
                {
                    this._view.UIButtonHide();
                }
                else
                {
                    this._view.UIHide();
                }
            }
        }

        protected override void SetupOnActiveUI(TrainingActiveParameter parameter)
        {
            // The character comes from the first frame, so FrameList must not be empty.
            this._uiupdate = true;
            base.SetupOnActiveUI(parameter);
            this.characterId = parameter.FrameList[0].CharacterId;
        }

        protected override void SetupOnInActiveUI()
        {
            base.SetupOnInActiveUI();
            this._uiupdate = false;
            this._uiFadeoutEnable = false;
        }

        private void RegisterFadeout()
        {
            this._view.RegisterFadeout(2f);
        }

        private void ResetFadeout()
        {
            this._view.ResetFadeout();
        }

        private void OnCheer()
        {
            // Turns on cheer item drop in the intimacy view, then switches to CHEER with the same
            // frames and statuses.
            this._view.SetEnableCheerItemDrop(true);
            TrainingActiveParameter parameter = new TrainingActiveParameter(this._parameter.FrameList, this._parameter.StatusList, TrainingDefine.TRAINING_UI_TYPE.CHEER);
            this._trainingTopDispaly.Change(parameter);
        }

        private void OnCancel()
        {
            // The view is hidden before the popup opens. OK runs the cancel request and closes the
            // popup, and the other button only closes it.
            this.UIHide();
            DalnomexCommonWindowBase popup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
            popup.isShowCloseButton = false;
            popup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S).SetTitle<DalnomexCommonWindowBase>(Localize.Get("training.cancel_popup_confirm")).SetMessage<DalnomexCommonWindowBase>(Localize.Get("training.cancel_popup_warning")).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, delegate {
                this.OnCancelClick();
                popup.Close();
            }).AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate {
                popup.Close();
            });
            popup.Open();
        }

        private void OnCancelClick()
        {
            base.StartCoroutine(this.OnCancelClickCroutine());
        }

        private IEnumerator OnCancelClickCroutine()
        {
            // Local state is cancelled only after the server confirms the cancel.
            bool success = false;
            // The predicate handed to ExecuteCancelAPI is true only when both DTOs are non-null
            // and dto1.success is true; success receives the callback's value.
            yield return base.StartCoroutine(TrainingHelper.ExecuteCancelAPI(delegate (bool e) {
                success = e;
            }, this.characterId, (TrainingCancelResponseDto dto1, UserTrainingResponseDto dto2) => ((dto1 != null) && (dto2 != null)) && (dto1.success == true)));
            if (success)
            {
                MonoBehaviourSingleton<TrainingCharacterManager>.Instance.Complete(this.characterId);
                this._parameter.StatusList.Cancel(this.characterId);
                // Once the character is removed, the screen goes to TOP if any character remains
                // and to SELECT otherwise.
                if (this._parameter.StatusList.CharacterExist)
                {
                    this._trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.TOP);
                }
                else
                {
                    this._trainingTopDispaly.Change(TrainingDefine.TRAINING_UI_TYPE.SELECT);
                }
            }
            else
            {
                // On failure, the view hidden by OnCancel is shown again and the fade is scheduled
                // again.
                TrainingStatus status = this._parameter.StatusList.List.Find(x => x.CharacterId == this.characterId);
                yield return this._view.ShowUI(status);
                this.RegisterFadeout();
            }
        }

        private void OnComplete()
        {
            // Hides this view, then switches to COMPLETE with the current frames and statuses.
            this.UIHide();
            TrainingActiveParameter parameter = new TrainingActiveParameter(this._parameter.FrameList, this._parameter.StatusList, TrainingDefine.TRAINING_UI_TYPE.COMPLETE);
            this._trainingTopDispaly.Change(parameter);
        }
    }
}

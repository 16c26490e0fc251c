/*
 * The menu-and-character selection view. Initialize resets it, points each child list's events at
 * private forwarders that invoke this view's public Action fields, sets up the start button and
 * creates a hidden background screen. Show and UIHide move the panels on or off screen vertically.
 * ChangeDragDropMode shows the background and detach root and raises panel depths while a drag is
 * in progress. Selected, SelectedRelease and TransferSDIcon keep the thumbnail list and the menu
 * icons in step, keyed by character id.
 */
namespace Home.Training
{
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TrainingMenuSelectUIView : TrainingTopViewBase
    {
        [SerializeField]
        private TrainingMenuList _trainingList;
        [SerializeField]
        private TrainingCharacterThumbnailList _characterList;
        [SerializeField]
        private GameObject _detachRoot;
        [SerializeField]
        private TrainingCharacterIcon _iconPrefab;
        [SerializeField]
        private UIPanel _nowTrainig;
        [SerializeField]
        private NowTrainingIconList _nowTrainigList;
        [SerializeField]
        private TrainingStartButton _startButton;
        [SerializeField]
        private UIPanel _description;
        [SerializeField]
        private UIPanel _thmubnailListBase;
        /// <summary>
        /// Created on each Initialize and destroyed by Reset, so initialising again replaces the
        /// background instead of adding another one.
        /// </summary>
        private DalnomexWindowBackGround _screen;
        /// <summary>
        /// On-screen position of the character list; UIHide raises it by 1000, so y goes from -130
        /// to 870.
        /// </summary>
        private readonly Vector3 _showPosition = new Vector3(0f, -130f, 0f);
        public Action<TrainingDragDropCharacter> OnThumbnailPressHandler;
        public Action<TrainingDragDropCharacter> OnThumbnailReleaseHandler;
        public Action<TrainingDragDropCharacter> OnThumbnailDragDropStartHandler;
        public Action<string, string> OnThumbnailDragDropReleaseHandler;
        public Action<TrainingCharacterIcon> OnIconPressHandler;
        public Action<TrainingCharacterIcon> OnIconReleaseHandler;
        public Action<string, TrainingDragDropTraining> OnSDIconDragDropReleaseHandler;
        public Action OnStartButtonClickHandler;

        public void Reset()
        {
            this._trainingList.Reset();
            this.DestroyTrainingCharacterIcon();
            // Null before the first Initialize. Unity's overloaded equality also treats a
            // destroyed object as null, so a second Reset skips the destroy.
            if (this._screen != null)
            {
                UnityEngine.Object.Destroy(this._screen.gameObject);
            }
        }

        public void Initialize(TrainingActiveParameter paramater)
        {
            this.Reset();
            this._trainingList.Initialize();
            this._trainingList.OnIconPressHandler = new Action<TrainingCharacterIcon>(this.OnIconPressAction);
            this._trainingList.OnIconReleaseHandler = new Action<TrainingCharacterIcon>(this.OnIconReleaseAction);
            this._trainingList.OnIconDragDropReleaseHandler = new Action<string, TrainingDragDropTraining>(this.OnSDIconReleaseAction);
            this._characterList.Initialize(paramater.StatusList);
            this._characterList.OnPressHandler = new Action<TrainingDragDropCharacter>(this.OnPressAction);
            this._characterList.OnReleaseHandler = new Action<TrainingDragDropCharacter>(this.OnReleaseAction);
            this._characterList.OnDragDropStartHandler = new Action<TrainingDragDropCharacter>(this.OnThumbnailDragDropStartAction);
            this._characterList.OnDragDropReleaseHandler = new Action<string, string>(this.OnThumbnailReleaseAction);
            this._startButton.gameObject.SetActive(true);
            // The start button's collider starts disabled until SetStartButtonEnable(true) is
            // called.
            this._startButton.Initialize(3);
            this._startButton.enabledCollider = false;
            this._startButton.onClick = new Action(this.OnStartButtonClickACtion);
            // The label and the mask start from the number of frames already selected.
            this.SelectedLabelUpdate(paramater.FrameList.Count);
            this.SetTrainingCharacterIcon(paramater.StatusList.List);
            // The background is parented to this view and kept hidden; only ChangeDragDropMode
            // shows it.
            this._screen = DalnomexWindowBackGround.Create(base.gameObject);
            this._screen.SetPanelDepth(0x63);
            this._screen.gameObject.SetActive(false);
            this._detachRoot.SetActive(false);
        }

        private void SetTrainingCharacterIcon(List<TrainingStatus> list)
        {
            // The old icons are destroyed first, so icons from a previous status list are not left
            // behind.
            this._nowTrainigList.Destroy();
            this._nowTrainigList.Initialize(list);
        }

        private void DestroyTrainingCharacterIcon()
        {
            this._nowTrainigList.Destroy();
        }

        public void Show()
        {
            this._trainingList.transform.localPosition = Vector3.zero;
            this._trainingList.ShowTween();
            this._characterList.transform.localPosition = this._showPosition;
            this._characterList.ButtonTween();
            this._startButton.transform.localPosition = Vector3.zero;
            this._description.transform.localPosition = Vector3.zero;
            this._nowTrainig.gameObject.SetActive(true);
        }

        public void UIHide()
        {
            // Panels are moved 1000 units up rather than deactivated, while the now-training panel
            // and the detach root are deactivated.
            this._trainingList.transform.localPosition = new Vector3(0f, this._showPosition.y + 1000f, 0f);
            this._characterList.transform.localPosition = new Vector3(0f, this._showPosition.y + 1000f, 0f);
            this._startButton.transform.localPosition = new Vector3(0f, 1000f, 0f);
            this._description.transform.localPosition = new Vector3(0f, 1000f, 0f);
            this._nowTrainig.gameObject.SetActive(false);
            this._detachRoot.SetActive(false);
        }

        public void SelectedLabelUpdate(int num)
        {
            this._startButton.SelectedLabelUpdate(num);
            // The thumbnail mask turns on only when the count is exactly 3. For example, 3 turns
            // it on and 2 turns it off.
            this._characterList.SetMaskActive(num == 3);
        }

        public void ChangeDragDropMode(bool active)
        {
            this._screen.gameObject.SetActive(active);
            this._detachRoot.SetActive(active);
            this._trainingList.ChangeDragDropMode(active);
            // AddDepth is relative: true adds 100 and false subtracts 100. Calls must alternate,
            // or two true calls in a row leave depths raised by 200. The description and the
            // thumbnail base are set outright to 100 or 1. Initialize must have created _screen
            // first.
            this._trainingList.AddDepth(!active ? -100 : 100);
            this._characterList.AddDepth(!active ? -100 : 100);
            this._description.depth = !active ? 1 : 100;
            this._thmubnailListBase.depth = !active ? 1 : 100;
        }

        public void SetStartButtonEnable(bool enable)
        {
            this._startButton.enabledCollider = enable;
        }

        public void SetStartButtonColliderActive(bool active)
        {
            this._startButton.SetColliderActive(active);
        }

        public void SelectedRelease(string characterId)
        {
            // Clears the character's selection in the thumbnail list and removes its icon from the
            // menu list; Selected below does the reverse.
            this._characterList.Released(characterId);
            this._trainingList.DetachIcon(characterId);
        }

        public void Selected(string trainingId, string characterId)
        {
            this._characterList.Selected(characterId);
            this._trainingList.AttachIcon(trainingId, characterId);
        }

        public void TransferSDIcon(string characterId, TrainingDragDropTraining to)
        {
            // Detaches the icon from wherever it sits in the menu list before attaching it to the
            // target, so the character moves rather than appearing twice.
            this._trainingList.DetachIcon(characterId);
            to.AttachIcon(characterId);
        }

        private void OnStartButtonClickACtion()
        {
            // These forwarders pass child-list events on to the handlers assigned by the owning
            // controller, through InvocationHelper.
            InvocationHelper.InvokeSafe(this.OnStartButtonClickHandler);
        }

        private void OnThumbnailDragDropStartAction(TrainingDragDropCharacter thmbnail)
        {
            InvocationHelper.InvokeSafe<TrainingDragDropCharacter>(this.OnThumbnailDragDropStartHandler, thmbnail);
        }

        private void OnPressAction(TrainingDragDropCharacter thmbnail)
        {
            InvocationHelper.InvokeSafe<TrainingDragDropCharacter>(this.OnThumbnailPressHandler, thmbnail);
        }

        private void OnReleaseAction(TrainingDragDropCharacter thmbnail)
        {
            InvocationHelper.InvokeSafe<TrainingDragDropCharacter>(this.OnThumbnailReleaseHandler, thmbnail);
        }

        private void OnThumbnailReleaseAction(string characterId, string trainingId)
        {
            InvocationHelper.InvokeSafe<string, string>(this.OnThumbnailDragDropReleaseHandler, characterId, trainingId);
        }

        private void OnIconPressAction(TrainingCharacterIcon icon)
        {
            InvocationHelper.InvokeSafe<TrainingCharacterIcon>(this.OnIconPressHandler, icon);
        }

        private void OnIconReleaseAction(TrainingCharacterIcon icon)
        {
            InvocationHelper.InvokeSafe<TrainingCharacterIcon>(this.OnIconReleaseHandler, icon);
        }

        private void OnSDIconReleaseAction(string characterId, TrainingDragDropTraining training)
        {
            InvocationHelper.InvokeSafe<string, TrainingDragDropTraining>(this.OnSDIconDragDropReleaseHandler, characterId, training);
        }

        /// <summary>
        /// The getters hand out the child components themselves, so callers act on the live lists
        /// and button.
        /// </summary>
        public TrainingCharacterThumbnailList GetCharacterThumbnailList()
        {
            return this._characterList;
        }

        public TrainingMenuList GetMenuList()
        {
            return this._trainingList;
        }

        public DalnomexButtonBase GetStartButton()
        {
            return this._startButton;
        }
    }
}

/*
 * Builds one TrainingCheerItemButton per entry in the training info's CheerList into a UIGrid. It
 * also decides which icon may be selected. _selectedCheerId holds the id of the icon currently
 * pressed, and an empty string means the slot is free. Icons claim the slot on press and clear it
 * on release. Selection broadcasts, point refreshes, error reports and the entry tween all fan out
 * from here to the buttons or to ErrorActionHandler.
 */
namespace Home.Training
{
    using System;
    using System.Collections.Generic;
    using TalsaRa;
    using TalsaRa.InvokeExtension;
    using Dalnomex.Api;
    using UnityEngine;

    using DG.Tweening;
    using static DalnomexCommonAnimation;

    public class TrainingCheerItemList : MonoBehaviour
    {
        [SerializeField]
        private TrainingCheerItemButton _buttonPrefab;

        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIWidget _container;

        public bool IsInitialized { get; private set; }

        private List<TrainingCheerItemButton> _buttons;

        /// <summary>
        /// Empty means no icon currently holds the press; it is set by SetSelectedCheerId and
        /// cleared by ResetSelectedCheerId.
        /// </summary>
        private string _selectedCheerId = string.Empty;

        private void Awake()
        {
            IsInitialized = false;
        }

        private void Start()
        {
            _scrollView.ResetPosition();
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                Destroy(_buttons[i]);
            }
            _buttons.Clear();
        }

        public bool UpdateOnApiCall()
        {
            // Returns true whether or not there are buttons to refresh.
            if (_buttons == null || _buttons.Count == 0)
            {
                return true;
            }
            for (int i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].UpdateOnApiCall();
            }
            return true;
        }

        public void Initialize(Action<string, string> cheerAction, Action startAction, Action endAction)
        {
            // Each call starts a fresh list, so buttons from an earlier call are no longer
            // tracked.
            _buttons = new List<TrainingCheerItemButton>();
            _buttons.Clear();
            for (int i = 0; i < DalnomexDataManager.GetTrainingInfo().CheerList.Count; i++)
            {
                var button = Instantiate(_buttonPrefab);
                var cheerInfo = DalnomexDataManager.GetTrainingInfo().CheerList[i];
                // Set before button.Initialize because that call copies the handlers into the
                // icon.
                button.OnDragDropStartHandler = startAction;
                button.OnDragDropEndHandler = endAction;
                button.Initialize(cheerInfo.cheerId, cheerInfo.name, (ulong)cheerInfo.shortcutTime, cheerInfo.needPoint, cheerAction, SelectedItem, this);
                button.transform.SetParent(_grid.transform, false);
                _buttons.Add(button);
                // IsInitialized turns true only inside the loop, so it stays false when CheerList
                // is empty.
                _grid.repositionNow = true;
                IsInitialized = true;
            }
        }

        public void SelectedItem(String cheerId)
        {
            if (_buttons == null || _buttons.Count == 0)
            {
                return;
            }
            for (int i = 0; i < _buttons.Count; i++)
            {
                // Each button keeps or creates its marker if the id is its own and destroys it
                // otherwise.
                _buttons[i].SelectedItem(cheerId);
            }
        }

        public void Reset()
        {
            if( _scrollView != null )
            {
                _scrollView.ResetPosition();
            }
        }

        public void SetSelectedCheerId(String cheerId)
        {
            // First come wins: if icon A holds the slot, a call for icon B is ignored until
            // ResetSelectedCheerId.
            if (!string.IsNullOrEmpty(_selectedCheerId))
            {
                return;
            }
            _selectedCheerId = cheerId;
        }

        public void ResetSelectedCheerId()
        {
            _selectedCheerId = string.Empty;
        }

        public bool EnableSelect(String cheerId)
        {
            // With "A" held, EnableSelect("A") is true and EnableSelect("B") is false; with an
            // empty slot, every id passes.
            return string.IsNullOrEmpty(_selectedCheerId) || _selectedCheerId == cheerId;
        }

        public void ButtonTween()
        {
            var sequence = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_container, DalnomexCommonAnimation.SlideDirection.BOTTOM);
            // Button colliders are off from tween start to completion, so icons cannot be pressed
            // while the panel slides in.
            sequence.OnStart(() => _buttons.ForEach(button => button.enabledCollider = false)).OnComplete(() => _buttons.ForEach(button => button.enabledCollider = true)).Play();
        }

        public Action<TrainingDefine.CHEER_ERROR_TYPE> ErrorActionHandler;
        public void OnErrorAction(TrainingDefine.CHEER_ERROR_TYPE error)
        {
            ErrorActionHandler.InvokeSafe(error);
        }

        public Transform GetFirstButtonTransform()
        {
            // Needs at least one button; the controller uses this as the tutorial's drag start
            // point.
            var obj = _buttons[0];
            return obj.transform;
        }

        public void SetActiveScroll(bool active)
        {
            _scrollView.enabled = active;
        }
    }
}

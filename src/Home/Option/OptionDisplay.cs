/*
 * Runs the options screen. When the screen opens, it sizes the scroll area and builds the single
 * option cell once, then reloads the cell's groups on every later visit. The cell's change
 * callback turns the save button on or off. While changes are unsaved, a cancel hook on the
 * manager makes leaving the screen show a confirm alert first. Save and reset go through popups,
 * and the busy flag blocks a second action until the open popup is dismissed. On exit, the sound
 * volumes are reapplied from the stored local settings.
 */
using System;
using System.Collections;
using DG.Tweening;
using TalsaRa;

namespace Home.Option
{
    public class OptionDisplay : HomeDisplayBase
    {
        /// <summary>
        /// Alpha of the save button widget while there is nothing to save.
        /// </summary>
        private const float DISABLE_ALPHA = 0.3f;
        private const float ENABLE_ALPHA = 1.0f;
        [UnityEngine.SerializeField] private ListDragArea _dragArea = null;
        [UnityEngine.SerializeField] private DalnomexButtonBase _initialSettingBtn = null;
        [UnityEngine.SerializeField] private DalnomexButtonBase _saveBtn = null;
        [UnityEngine.SerializeField] private UIWidget _saveBtnWidget = null;
        private OptionRealCell _realCell;

        /// <summary>
        /// Written only by SetEnableInputAction. Setting IsBusy to true therefore also turns
        /// scrolling off, and setting it to false turns scrolling back on.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            private set { SetEnableInputAction(!value); }
        }

        #region ClassLifeCycle

        public override void OnStart()
        {
            RegisterScene(HomeSceneManager.DisplayState.OPTION);
            SetActive(false);
        }

        #endregion

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            // Waits one frame before any layout reads.
            yield return 0;

            _InitializeButtonUI();

            // The anchors are refreshed first so the clip regions read below are current.
            UIPanel panel = this._dragArea.GetComponent<UIPanel>();
            panel.UpdateAnchors();
            // The rect is 800 wide, centred on x 0, and as tall as the base clip height. Example:
            // a clip height of 600 with finalClipRegion.y of 0 gives y -300 and height 600.
            this._dragArea.DragRect = new UnityEngine.Rect(
                -400,
                (panel.baseClipRegion.w / 2f - panel.finalClipRegion.y) * -1f,
                800,
                panel.baseClipRegion.w);
            _dragArea.ViewRect = _dragArea.DragRect;

            // The real cell and its virtual cell list are created on the first open only. Later
            // opens reuse them and just re-initialize them.
            if (_realCell == null)
            {
                UnityEngine.GameObject go = new UnityEngine.GameObject("RealCell");
                _realCell = go.AddComponent<OptionRealCell>();
                _dragArea.CellAdd(_realCell);
                _dragArea.CellHeight = _realCell.height;

                System.Collections.Generic.List<TalsaRa.ListVirtualCellBase> virtualCellList =
                    new System.Collections.Generic.List<TalsaRa.ListVirtualCellBase>()
                    {
                        new OptionVirtualCell()
                    };
                _dragArea.SetVirtualCellList(virtualCellList);
            }

            // Reloads each group's state, then wires the groups' change notifications to OnChange.
            _realCell.Initialize();
            _realCell.onChange = OnChange;

            _dragArea.SetInitialize();
            // Scrolling stays off while the widgets fade and zoom in. The sequence callback turns
            // it back on when the animation ends.
            _dragArea.ScrollEnable = false;

            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(this._realCell.GetCellWidgetList());
            seq.AppendCallback(() => { _dragArea.ScrollEnable = true; });
            seq.Play();

            _InitializeButtonUI();

            DalnomexAndroidBackKey.CreateKeyBindObjectHome(this.gameObject, this.manager, 90);
        }

        protected override IEnumerator OnHomeDisableStartCoroutine()
        {
            yield break;
        }

        /// <summary>
        /// Reapplies the volumes stored in local settings, so the sound manager does not keep any
        /// values that were left unsaved. It also detaches the change callback from the groups.
        /// </summary>
        protected override void OnHomeDisableComplete()
        {
            _ResetSoundByLocalData();
            _realCell.onChange = null;
        }

        /// <summary>
        /// Scroll state and busy flag always move together: input enabled means not busy.
        /// </summary>
        public override void SetEnableInputAction(bool enable)
        {
            this._dragArea.ScrollEnable = enable;
            this._isBusy = !enable;
        }

        /// <summary>
        /// Starts with the save button dimmed. It also positions the save and reset buttons through
        /// the manager's UI and binds their click handlers.
        /// </summary>
        private void _InitializeButtonUI()
        {
            _ActiveSaveButton(false);

            manager.ui.SetCenterBtnPosition(_saveBtn.GetComponent<UIWidget>());
            _saveBtn.onClick = OnSaveButton;
            manager.ui.SetRightBtnPosition(_initialSettingBtn.GetComponent<UIWidget>());
            _initialSettingBtn.onClick = _ShowResetInitialSettingPopup; }

        private void OnChange()
        {
            _ActiveSaveButton(_realCell.changed);
        }

        /// <summary>
        /// Besides setting the button's look, this installs or clears the manager's cancel hook.
        /// While the hook is set, a display switch runs _ShowAlertConfirmWindow instead of
        /// switching directly.
        /// </summary>
        private void _ActiveSaveButton(bool active)
        {
            if(active)
            {
                _saveBtnWidget.alpha = ENABLE_ALPHA;
                _saveBtn.Enabled();

                manager.SwitchCancelAction = (p,c) => _ShowAlertConfirmWindow(p,c);
            }
            else
            {
                _saveBtnWidget.alpha = DISABLE_ALPHA;
                _saveBtn.Disable();

                manager.SwitchCancelAction = null;
            }
        }

        /// <summary>
        /// Ignored while busy. Otherwise the busy flag stays set until the OK button on the
        /// completion popup is pressed.
        /// </summary>
        private void OnSaveButton()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            StartCoroutine(ShowSaveCompletePopup());
        }

        /// <summary>
        /// Waits for the full save, re-initializes the groups from the saved state, and only then
        /// shows the completion popup.
        /// </summary>
        IEnumerator ShowSaveCompletePopup()
        {
            yield return StartCoroutine(SaveOption());

            _realCell.Initialize();
            DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
            confirmPopup.SetTitle(Localize.Get("option.complete.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetMessage(Localize.Get("option.complete.message"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    _ActiveSaveButton(false);
                    IsBusy = false;
                    confirmPopup.Close();
                })
                .Open();
        }

        private IEnumerator SaveOption()
        {
            // Each group saves in turn, and the local settings are written only after all groups
            // finish.
            yield return _realCell.Save();
            DalnomexDataManager.SaveLocalSetting();
        }

        /// <summary>
        /// Resets every group to its initial setting and starts the save without waiting for it. It
        /// then reapplies the volumes and dims the save button, which also clears the cancel hook.
        /// </summary>
        private void _ResetInitialSetting()
        {
            _realCell.InitializeSetting();
            StartCoroutine(SaveOption());
            _ResetSoundByLocalData();
            _ActiveSaveButton(false);
        }

        /// <summary>
        /// Sets busy before the confirm popup opens. Cancel clears busy; OK hands off to the
        /// completion popup, whose close button clears it.
        /// </summary>
        private void _ShowResetInitialSettingPopup()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
            confirmPopup.SetTitle(Localize.Get("option.initial_setting.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetMessage(Localize.Get("option.initial_setting.message"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                {
                    _ShowResetInitialSettingCompletePopup();
                    confirmPopup.Close();
                })
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () =>
                {
                    confirmPopup.Close();
                    IsBusy = false;
                })
                .Open();
        }

        private void _ShowResetInitialSettingCompletePopup()
        {
            _ResetInitialSetting();
            DalnomexCommonWindowBase confirmPopup = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
            confirmPopup.SetTitle(Localize.Get("option.initial_setting.complete.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetMessage(Localize.Get("option.initial_setting.complete.message"))
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () =>
                {
                    confirmPopup.Close();
                    IsBusy = false;
                })
                .Open();
        }

        /// <summary>
        /// Unlike the other popups, this one is parented to this display's own object. Cancel only
        /// closes it; OK goes ahead with the switch that was held back.
        /// </summary>
        private void _ShowAlertConfirmWindow(TalsaRa.IDisplayChangeParameter param,Action callback)
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);

            window.SetTitle(Localize.Get("option.change_scene_alert.title"))
                .SetMessage(Localize.Get("option.change_scene_alert.message"));

            window.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, window.Close)
                .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () =>
                {
                    _SwitchCroutine(param,callback);
                    window.Close();
                })
                .Open();
        }

        private void _SwitchCroutine(TalsaRa.IDisplayChangeParameter param,Action callback)
        {
            // The cancel hook is cleared before switching, so the switch to the manager's target
            // state goes through.
            manager.SwitchCancelAction = null;
            manager.SwitchDisplayBlack(manager.targetState, param, callback, false);
        }

        private void _ResetSoundByLocalData()
        {
            LocalSettingData localSetting = DalnomexDataManager.GetLocalSetting();
            SoundManager.SetUpGlovalVolume(localSetting.bgmVolume, localSetting.seVolume, localSetting.voiceVolume);
        }
    }
}

/*
 * Drives the battle popups, which are the pause menu, the dropout confirmation and the option
 * window. It keeps at most one of each by closing the previous instance before opening a new one.
 * Initialize must run before any Open call, because both Open methods read _fixedInfo and
 * _executeInfo. Popup depth starts at 500 and rises by 10 per level, so windows opened from the
 * pause menu stack above it. When the application is paused, every open popup is closed without
 * firing its close callback.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Game
{
    public class BattlePopupDirector : MonoBehaviourExtendSingleton<BattlePopupDirector>
    {
        /// <summary>
        /// OpenMenu copies this delegate into the pause frame at open time, so handlers added
        /// afterwards do not reach a menu that is already open.
        /// </summary>
        public event Action onCloseMenu = null;
        private const int _POPUP_DEPTH = 500;
        /// <summary>
        /// Depth is base plus distance times level: depthRate 1 gives 500 + 10 × 1 = 510.
        /// </summary>
        private const int _POPUP_DISTANCE = 10;

        private BattleFixedInfo _fixedInfo;
        private BattleExecuteInfo _executeInfo;
        private BattleUIDropoutConfirmWindow _dropoutWindow;
        private BattleUIPauseWindow _pauseWindow;
        private BattleOptionWindow _optionWindow;

        public event Action onDropout = null;

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.onCloseMenu = null;
        }

        private void OnApplicationPause(bool isPause)
        {
            // Only the transition into pause closes windows; resuming does nothing.
            if (!isPause)
            {
                return;
            }
            this.ClosePopupWindow<BattleUIDropoutConfirmWindow, BattleUIDropoutConfirmContent>(this._dropoutWindow, () => _dropoutWindow = null);
            this.ClosePopupWindow<BattleUIPauseWindow, BattleUIPauseContent>(this._pauseWindow, () => _pauseWindow = null);
            if (_optionWindow != null)
            {
                this._optionWindow.CloseBattleOptionWindow(false);
                this._optionWindow = null;
            }
        }

        /// <summary>
        /// The window's close callback is cleared before Close, so a forced close does not trigger
        /// handlers such as onCloseMenu. Setting window to null only clears the parameter, so the
        /// caller's field is reset through endAction, which also runs when no window was open.
        /// </summary>
        private void ClosePopupWindow<WindowType, ContentType>(AbstBattleUIPopupWindow<WindowType, ContentType> window, Action endAction = null) where WindowType : AbstBattleUIPopupWindow<WindowType, ContentType> where ContentType : UnityEngine.MonoBehaviour, IBattleUIPopupContent
        {
            if (null != window)
            {
                window.frame.OnCloseAction = null;
                window.Close();
                window = null;
            }
            InvocationHelper.InvokeSafe(endAction);
        }

        public void Initialize(BattleFixedInfo fixedInfo, BattleExecuteInfo executeInfo)
        {
            this._fixedInfo = fixedInfo;
            this._executeInfo = executeInfo;

            // Clears menu-close handlers left over from a previous battle.
            this.onCloseMenu = null;
        }

        public WaitWhileExist<AbstBattleUIPopupWindow<BattleUIDropoutConfirmWindow, BattleUIDropoutConfirmContent>> OpenDropoutConfirm(Action<bool> onClose = null, int depthRate = 0)
        {
            {
                this.ClosePopupWindow<BattleUIDropoutConfirmWindow, BattleUIDropoutConfirmContent>(this._dropoutWindow, () => _dropoutWindow = null);

                this._dropoutWindow = BattleUIDropoutConfirmWindow.Create(this.gameObject, this._fixedInfo);
                this._dropoutWindow.frame.popupDepth = BattlePopupDirector._POPUP_DEPTH + BattlePopupDirector._POPUP_DISTANCE * depthRate;
                // キーバインド系が使っているとき限定の対応
                {
                    // Raises the most recently added key binding to this popup's depth.
                    DalnomexKeyBinding key = DalnomexKeyBinding.GetLastAddedKeyBinding();
                    if (key != null)
                    {
                        key.depth = this._dropoutWindow.frame.popupDepth;
                    }
                }
                // Confirming reports true to the caller and then raises the shared onDropout
                // event. Cancelling reports false only.
                this._dropoutWindow.content.onDropout += () =>
                {
                    InvocationHelper.InvokeSafe(onClose, true);
                    InvocationHelper.InvokeSafe(this.onDropout);
                };
                this._dropoutWindow.content.onCancel += () => { InvocationHelper.InvokeSafe(onClose, false); };

                this._dropoutWindow.content.DropReward.SetDrops(this._executeInfo.foundRewards);
                return this._dropoutWindow.Open();
            }
        }

        public WaitWhileExist<AbstBattleUIPopupWindow<BattleUIPauseWindow, BattleUIPauseContent>> OpenMenu()
        {
            {
                this.ClosePopupWindow<BattleUIPauseWindow, BattleUIPauseContent>(this._pauseWindow, () => _pauseWindow = null);

                this._pauseWindow = BattleUIPauseWindow.Create(this.gameObject, this._fixedInfo);
                this._pauseWindow.frame.popupDepth = _POPUP_DEPTH;
                // Opens the confirmation at level 1 (depth 510), above the pause menu at 500.
                this._pauseWindow.content.onDropout += () => { this.OpenDropoutConfirm(null, 1); };
                this._pauseWindow.content.onOption += () => 
                {
                    // Replaces any earlier option window, so repeated presses never stack two of
                    // them.
                    if (null != this._optionWindow)
                    {
                        this._optionWindow.CloseBattleOptionWindow(false);
                        this._optionWindow = null;
                    }
                    this._optionWindow = BattleOptionWindow.Create(this.gameObject, _POPUP_DEPTH + _POPUP_DISTANCE);
                    this._optionWindow.OnCloseAction = () => 
                    {
                        // The manager may already be gone when the option window closes, so the
                        // button refresh only happens if it exists.
                        if (MonoBehaviourExtendSingleton<BattleUIManager>.HasInstance)
                        {
                            MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetAnimationButton().UpdateButton();
                        }
                    };
                    this._optionWindow.OpenBattleOptionWindow();
                };
                this._pauseWindow.content.DropReward.SetDrops(this._executeInfo.foundRewards);
                // Shows the current wave against the total wave count.
                this._pauseWindow.content.SetWaveIndex(this._executeInfo.waveInfo.waveCount, this._executeInfo.waveInfo.allWaveCount);
                this._pauseWindow.frame.OnCloseAction = this.onCloseMenu;
                BattleUtility.StopEffectByLayer(5, true);// 敵カットイン撮られ防止
                return this._pauseWindow.Open();
            }
        }
    }
}

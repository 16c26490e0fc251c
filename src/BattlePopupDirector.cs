/*
 * Opens and closes the battle's pause menu, option window and dropout confirmation popups, keeping
 * at most one of each in a field. Initialize must run first to supply the fixed and execute info
 * that the popups read drop rewards and wave counts from. Opening a popup first closes any earlier
 * one of the same type. Choosing dropout in the pause menu opens the confirmation one depth step
 * higher, and pausing the application closes every open popup.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Game;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ポップアップ呼び出し周り制御用
/// </summary>
public class BattlePopupDirector : MonoBehaviourExtendSingleton<BattlePopupDirector>
{
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Drops onCloseMenu subscribers on destruction; onDropout subscribers are not cleared
		// here.
		onCloseMenu = null;
	}

	/// <summary>
	/// Popup depth is 500 plus 10 for each stacked level, so depthRate 1 gives 510.
	/// </summary>
	private const int _POPUP_DEPTH = 500;
	private const int _POPUP_DISTANCE = 10;

	private Game.BattleFixedInfo _fixedInfo;
	private Game.BattleExecuteInfo _executeInfo;

	private Game.BattleUIDropoutConfirmWindow _dropoutWindow;
	private Game.BattleUIPauseWindow _pauseWindow;
	private BattleOptionWindow _optionWindow;

	private void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			// ClosePopupWindow clears each window's close action before closing it, so the menu's
			// onCloseMenu handler is detached before these forced closes.
			ClosePopupWindow(_dropoutWindow, () => _dropoutWindow = null);
			ClosePopupWindow(_pauseWindow, () => _pauseWindow = null);
			if (_optionWindow != null)
			{
				_optionWindow.CloseBattleOptionWindow(false);
				_optionWindow = null;
			}
		}
	}

	private void ClosePopupWindow <WindowType, ContentType>(AbstBattleUIPopupWindow<WindowType, ContentType> window, Action endAction = null)
		where WindowType : AbstBattleUIPopupWindow<WindowType, ContentType>
		where ContentType : MonoBehaviour, IBattleUIPopupContent
	{
		if (window != null)
		{
			window.frame.OnCloseAction = null;
			window.Close();
			// This clears only the parameter. The caller's field is reset by endAction, which runs
			// even when the window was already null.
			window = null;
		}
		endAction.InvokeSafe();
	}

	/// <summary>
	/// 使い廻し可能になるまで初期化
	/// </summary>
	public void Initialize(Game.BattleFixedInfo fixedInfo, Game.BattleExecuteInfo executeInfo)
	{
		_fixedInfo = fixedInfo;
		_executeInfo = executeInfo;
		// Resetting onCloseMenu lets the director be reused for another battle without stacking
		// handlers; onDropout subscribers are kept.
		onCloseMenu = null;
	}

	public event Action onCloseMenu;
	public event Action onDropout;

	/// <summary>
	/// 中断を確認するウィンドウを開く
	/// </summary>
	/// <param name="onClose">操作した時</param>
	/// <param name="depthRate">何個重ねて出しているか</param>
	/// <returns>開くまで待つやつ</returns>
	public WaitWhileExist<Game.AbstBattleUIPopupWindow<Game.BattleUIDropoutConfirmWindow, Game.BattleUIDropoutConfirmContent>> OpenDropoutConfirm(Action<bool> onClose = null, int depthRate = 0)
	{
		ClosePopupWindow(_dropoutWindow, () => _dropoutWindow = null);
		_dropoutWindow = AbstBattleUIPopupWindow<Game.BattleUIDropoutConfirmWindow, Game.BattleUIDropoutConfirmContent>.Create(this.gameObject, _fixedInfo);
		_dropoutWindow.frame.popupDepth = _POPUP_DEPTH + _POPUP_DISTANCE * depthRate;
		// 先に作られたKeyBindingがDestroyされていると、複数のKeyBindingが表示されるので、Depthだけ明示的に更新する
		// 先に作られたKeyBindingがDestroyされていないと、ポーズ→中止ダイアログ→タイトルへ戻るで落ちる
		DalnomexKeyBinding binding = DalnomexKeyBinding.GetLastAddedKeyBinding();
		if (binding != null)
		{
			binding.depth = _dropoutWindow.frame.popupDepth;
		}

		// onClose gets true on dropout and false on cancel; onDropout fires only after onClose.
		_dropoutWindow.content.onDropout += () =>
		{
			onClose.InvokeSafe(true);

			// 要はトランザクションを強制お漏らしさせる
			onDropout.InvokeSafe();
		};

		_dropoutWindow.content.onCancel += () =>
		{
			// 要はトランザクションを戻してスカした
			onClose.InvokeSafe(false);
		};

		_dropoutWindow.content.DropReward.SetDrops(_executeInfo.foundRewards);

		return _dropoutWindow.Open();
	}

	/// <summary>
	/// メニューを開く
	/// </summary>
	/// <returns>開くまで待つやつ</returns>
	public WaitWhileExist<Game.AbstBattleUIPopupWindow<Game.BattleUIPauseWindow, Game.BattleUIPauseContent>> OpenMenu()
	{
		ClosePopupWindow(_pauseWindow, () => _pauseWindow = null);
		_pauseWindow = AbstBattleUIPopupWindow<Game.BattleUIPauseWindow, Game.BattleUIPauseContent>.Create(this.gameObject, _fixedInfo);
		_pauseWindow.frame.popupDepth = _POPUP_DEPTH;

		_pauseWindow.content.onDropout += () =>
		{
			// depthRate 1 places the confirmation at depth 510, above the menu's 500. onClose is
			// null here, so only onDropout reports the choice.
			OpenDropoutConfirm(null, 1);
		};

		_pauseWindow.content.onOption += () =>
		{
			// Any option window already open is closed and replaced, the same way
			// OnApplicationPause closes it.
			if (_optionWindow != null)
			{
				_optionWindow.CloseBattleOptionWindow(false);
				_optionWindow = null;
			}
			_optionWindow = BattleOptionWindow.Create(this.gameObject, 510);	// 意味が分からないので変えると挙動が変わるかもしれない
			// After the option window closes, the animation button is refreshed, but only while a
			// BattleUIManager instance exists.
			_optionWindow.OnCloseAction = () =>
			{
				if (MonoBehaviourExtendSingleton<BattleUIManager>.HasInstance)
				{
					MonoBehaviourExtendSingleton<BattleUIManager>.Instance.GetAnimationButton().UpdateButton();
				}
			};
			_optionWindow.OpenBattleOptionWindow();
		};

		_pauseWindow.content.DropReward.SetDrops(_executeInfo.foundRewards);
		_pauseWindow.content.SetWaveIndex(_executeInfo.waveInfo.waveCount, _executeInfo.waveInfo.allWaveCount);
		// onCloseMenu is read at this moment, so handlers added after OpenMenu returns are not
		// attached to this window.
		_pauseWindow.frame.OnCloseAction = onCloseMenu;

		BattleUtility.StopEffectByLayer(5, true);	// BattleLayerCommon.Se

		return _pauseWindow.Open();
	}
}

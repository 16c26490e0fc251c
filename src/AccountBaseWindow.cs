/*
 * Base component for the account migration windows: it parents a window GameObject under the UI
 * root, puts a tap-blocking panel behind it, builds the shared common window, and runs the social
 * migration requests as coroutines. Subclasses call SetParam first, then WindowCreate and Open.
 * Their Next coroutines yield _MigrationConnection and read connectionSuccess and checkState after
 * it returns. The end paths shown here funnel into _EndAction, which destroys the tap panel and
 * the window GameObject. Only the completion window's OK also runs completeCallback.
 */
using UnityEngine;
using System;
using System.Collections;
using CAB.DTO;
using Network;
using TalsaRa;
using Loading;

/*
	アカウント移行で使用するAndroidリストアウィンドウはMeloCommonWindowではないです。
	DalnomexCommonWindowの形に合わせてタイトル、テキスト、ボタンを表しています。
*/

/// <summary>
/// アカウント移行の基底クラス
/// </summary>
public class AccountBaseWindow : MonoBehaviourExtend
{
	/// <summary>
	/// Replaced on every WindowCreate call; the subclasses' Next closes the current window before
	/// rebuilding it for a new state.
	/// </summary>
	protected DalnomexCommonWindowBase window;				// 共通窓
	/// <summary>
	/// Shared by the error and completion windows; each OK lambda closes whichever of them was
	/// created last.
	/// </summary>
	private DalnomexCommonWindowBase completeWindow;		// 完了ウィンドウ
	private GameObject _windowGO;
	private TapDisablePanel _tapdisable;				// 背面戻るボタン有効無効
	protected Action completeCallback;

	/// <summary>
	/// Reset to false at the start of each _MigrationConnection and set by the request's result
	/// callback; callers test it right after yielding.
	/// </summary>
	protected bool connectionSuccess = false;

	/// <summary>
	/// Filled only by a CHECK_STATE request; every other connection type leaves the previous value
	/// in place.
	/// </summary>
	protected Network.CabSocialUtils.CoordinationState checkState;
	
    protected string accountName;
	
    /// <summary>
    /// 接続タイプ
    /// </summary>
    public enum ConnectionType
    {
        LOGIN = 0,          // ソーシャル管理ログイン
        CHECK_STATE,        // ソーシャル管理チェック
        CREATE,             // ソーシャル管理データ作成
        CREATE_OVERWRITE,   // ソーシャル管理データ更新
        APPLY,              // ソーシャル管理データ反映
        REMOVE,             // ソーシャル管理データ削除
    };

    /// <summary>
    /// ウィンドウ作成
    /// </summary>
    public virtual void WindowCreate()
	{
        accountName = Localize.Get("migration.account_sync.android");

        // 共通窓セット
        window = DalnomexCommonWindowBase.CreateCommonWindow(_windowGO);
		window.isShowCloseButton = false;
		// 3000 is one above the tap-disable panel's 2999 set in SetParam.
		window.SetPanelDepth(3000);
        window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M);
    }
	
    /// <summary>
    /// パラメータをセット
    /// </summary>
	/// <param name="completeAction"></param>
	/// <param name="windowGO"></param>
	internal void SetParam(Action completeAction, GameObject windowGO)
	{
		// The window GameObject is parented under the UI root and takes the root's layer, and the
		// tap-disable panel is built on that GameObject.
		GameObject root = TalsaRa.ScreenManager.GetUIRootObject();
        AddChildWithLocalTransform(windowGO, root);
        SetLayer(root.layer);
		_tapdisable = TapDisablePanel.Create(windowGO);
		_tapdisable.SetPanelDepth(2999);
		
		completeCallback = completeAction;
		_windowGO = windowGO;
	}

	/// <summary>
	/// ウィンドウボタン作成
	/// </summary>
	/// <returns></returns>
	protected DalnomexWindowButton _CreateButton(DalnomexCommonWindowBase window, DalnomexWindowButton.ButtonSide pos, string btnName, DalnomexWindowButton.ButtonColor color, Action callback = null)
	{
		// The button is a child of the given window's GameObject and positioned against its base
		// sprite; the callers shown pass the returned button to AddButton.
		DalnomexWindowButton button = DalnomexWindowButton.CreateWindowButton(window.gameObject);
		button.SetButtonColor(color);
		button.Setup(window.baseSprite.cachedTransform, pos, btnName, callback);
		return button;
	}

    /// <summary>
    /// 失敗ウィンドウ表示
    /// </summary>
    protected void ShowErrorWindow()
    {
        // 完了ウィンドウ
        completeWindow = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
        // 3500 is above both the main window (3000) and the tap panel (2999).
        completeWindow.SetPanelDepth(3500);
        completeWindow.SetTitle(Localize.Get("migration.connect.error.title"))						// アカウント同期エラー
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetMessage(Localize.Get("migration.connect.error.message", accountName))						// OKを押してウィンドウを閉じてください
            .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
            {
                // On failure OK only destroys the tap panel and the window GameObject;
                // completeCallback is not run.
                completeWindow.Close();
                _EndAction();
            })
            .Open();
    }

    /// <summary>
    /// 完了ウィンドウ表示
    /// </summary>
    /// <param name="title">ウィンドウの題名</param>
    /// <param name="message">ウィンドウのメッセージ</param>
    protected void ShowCompleteWindow(string title, string message)
    {
        // 完了ウィンドウ
        completeWindow = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
        completeWindow.SetPanelDepth(3500);
        completeWindow.SetTitle(title)
            .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
            .SetMessage(message)
            .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
            {
                // The main window is closed and its GameObject queued for destruction before
                // completeCallback runs.
                completeWindow.Close();
                EndClose();
                if (completeCallback != null)completeCallback();
            })
            .Open();
    }
	
	/// <summary>
    /// 開く
    /// </summary>
	public void Open()
	{
		// Does nothing while no window has been built, for example while AccountSyncWindow is
		// still running its state check.
		if (window != null)
			window.Open();
	}

    /// <summary>
    /// 閉じる
    /// </summary>
	public void Close()
	{
		if (window != null)
			window.Close();
	}

    /// <summary>
    /// 閉じるアクション付き
    /// </summary>
	public void EndClose()
	{
		Close();
		_EndAction();
	}
	
    /// <summary>
    /// 終了アクション
    /// </summary>
	private void _EndAction()
	{
		// The null check covers a call made before SetParam.
		if (_tapdisable != null)
        {
			_tapdisable.Destroy();
		}
		// This is the GameObject the component itself sits on, so the component is destroyed with
		// it. Unity defers the destruction to the end of the frame, so code after EndClose in the
		// same frame still runs.
		GameObject.Destroy(_windowGO);
	}
	
    /// <summary>
    /// 破棄
    /// </summary>
    public void Destroy()
	{
		if (gameObjectSafe != null)
        {
			GameObject.Destroy(gameObjectSafe);
		}
	}

    /// <summary>
    /// ソーシャル管理データ接続
    /// </summary>
    /// <param name="type">タイプ</param>
    /// <returns>接続処理</returns>
    protected IEnumerator _MigrationConnection(ConnectionType type)
    {
        // The loading indicator covers the whole request and is hidden before the result is
        // examined.
        NetworkLoadingManager.Show();

        connectionSuccess = false;
        
        Action<bool> completeAction = (success) =>
        {
            connectionSuccess = success;
        };

        // On a request error this logs, destroys the window GameObject and returns null.
        PlatformConnection.NextStepOnErrorHandler errorAction = (err) =>
        {
            Debug.Log(err);
            _EndAction();
            return null;
        };

        switch (type)
        {
            case ConnectionType.LOGIN:
                // LOGIN waits on its own flag because Authenticate reports through success and
                // failure callbacks, not through a yielded connection object.
                var complete = false;
                CabSocialUtils.Authenticate(
                    ()=>{
                        connectionSuccess = true;
                        complete = true;
                    },
                    (err)=>{
                        connectionSuccess = false;
                        complete = true;
                        Debug.Log(err);
                    });
                yield return new WaitUntil(() => { return complete; });
                break;

            case ConnectionType.CHECK_STATE:
                var checkConnection = new CabSocialCheckMigrationConnection(completeAction, errorAction);
                yield return checkConnection;
                // Read only after the yield; this is the only case that updates checkState.
                checkState = checkConnection.ResultState;
                break;

            case ConnectionType.CREATE:
                var createConnection = new CabSocialCreateMigrationConnection(completeAction, errorAction, false);
                yield return createConnection;
                break;

            case ConnectionType.CREATE_OVERWRITE:
                // The third argument, true here, is the only difference from CREATE.
                var createOverwriteConnection = new CabSocialCreateMigrationConnection(completeAction, errorAction, true);
                yield return createOverwriteConnection;
                break;

            case ConnectionType.APPLY:
                var applyConnection = new CabSocialApplyMigrationConnection(completeAction, errorAction);
                yield return applyConnection;
                break;

            case ConnectionType.REMOVE:
                var removeConnection = new CabSocialRemoveMigrationConnection(completeAction, errorAction, false);
                yield return removeConnection;
                break;
        }

        NetworkLoadingManager.Hide();

        // This break only ends the shared coroutine after the error window is shown; callers still
        // check connectionSuccess themselves after the yield.
        if (!connectionSuccess)
        {
            ShowErrorWindow();
            yield break;
        }
    }
}

/*
 * Drives the account restore flow as a small state machine over StateType. Create attaches the
 * component to a new GameObject, stores the completion callback and opens the SELECT window. Each
 * call to Next acts on the current state, either rebuilding the window for the next state or
 * ending the flow. From SELECT it logs in if needed, checks the social data, and moves to
 * ALREADY_RESTORE, NO_DATA or CAN_RESTORE. CAN_RESTORE asks for confirmation, and RESTORE_CONFIRM
 * applies the data and opens the result window.
 */
using UnityEngine;
using System;
using System.Collections;
using CAB.DTO;
using Network;
using TalsaRa;

/*
	アカウント移行で使用するAndroidリストアウィンドウはMeloCommonWindowではないです。
	DalnomexCommonWindowの形に合わせてタイトル、テキスト、ボタンを表しています。
*/

/// <summary>
/// Android同期ウィンドウ
/// </summary>
public class AccountRestoreWindow : AccountBaseWindow {

    /// <summary>
    /// Height passed along with SIZE_M when the window is built, whatever the state.
    /// </summary>
    private const int WINDOW_HEIGHT = 550;

    private AccountRestoreContent _content;
	
    /// <summary>
    /// 状態
    /// </summary>
    public enum StateType
    {
        SELECT = 0,                     // 初回
        CAN_RESTORE = 1,                // 引き継ぎ可能
        RESTORE_CONFIRM = 2,            // 引き継ぎ実行確認
        ALREADY_RESTORE = 3,            // 引き継ぎ実行済み
        NO_DATA = 4,                    // 引き継ぎ対象データ無し
    };

    public StateType state { get; set; }

    /// <summary>
    /// Static, so every Create call overwrites it; it is the callback handed to the result window.
    /// </summary>
    private static Action _completeAction;

    private bool _isAppReview;

    /// <summary>
    /// ウィンドウ作成
    /// </summary>
    public static void Create(bool isAppReview, Action completeAction = null)
	{
        GameObject windowGO = new GameObject(typeof(AccountRestoreWindow).Name);
		AccountRestoreWindow window = windowGO.AddComponent<AccountRestoreWindow>();
		window.SetParam(completeAction, windowGO);
        _completeAction = completeAction;
        window.InitialWindowCreate(isAppReview);
	}
	
	public void InitialWindowCreate(bool isAppReview)
    {
        // The first window always starts at SELECT.
        state = StateType.SELECT;

        _isAppReview = isAppReview;

        WindowCreate();
        Open();
    }

	/// <summary>
	/// ウィンドウ作成
	/// </summary>
	public override void WindowCreate()
	{
		base.WindowCreate();

        // A new content is made on each call, so its message and buttons always match the current
        // state.
        _content = AccountRestoreContent.Create(window.baseSprite.gameObject, state, _isAppReview);
        
        window.SetContentsAnchor(_content.gameObject);

		// CAN_RESTORE and RESTORE_CONFIRM share the same buttons: cancel ends the flow and the
		// orange button advances through Next.
		if (state == StateType.CAN_RESTORE || state == StateType.RESTORE_CONFIRM)
        {
			window.SetTitle(Localize.Get("migration.account_sync.restore.title", accountName))
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
					EndClose();
				})
				.AddButton(_CreateButton(window,
                    DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
					Localize.Get("migration.account_sync.button.restore"),								// 同期する
					DalnomexWindowButton.ButtonColor.ORANGE,
                    () => {
                        StartCoroutine(Next());
                    }));
		}
		else if (state == StateType.SELECT)
        {
			// SELECT advances through the content's buttons, so the window itself adds only a
			// close button.
			window.SetTitle(Localize.Get("migration.restore.title", accountName))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => {
					EndClose();
				});

            _content.SetNext(() => {
                StartCoroutine(Next());
            }, () => {
                EndClose();
            });
        }
        else
        {
            // ALREADY_RESTORE and NO_DATA are end states: OK only ends the flow.
            window.SetTitle(Localize.Get("migration.restore.title", accountName))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () => {
					EndClose();
				});
        }

        window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, WINDOW_HEIGHT);
    }
	
    /// <summary>
    /// 次へ
    /// </summary>
    public IEnumerator Next()
	{
        if (window != null)
        {
            switch (state)
            {
                case StateType.SELECT:
                    // The selection window is closed before any request, so it stays hidden during
                    // login and the check; on failure only the error window remains.
                    Close();

                    if (!CabSocialUtils.IsLogin)
                    {
                        yield return _MigrationConnection(ConnectionType.LOGIN);
                        if (!connectionSuccess)
                            yield break;
                    }

                    yield return _MigrationConnection(ConnectionType.CHECK_STATE);
                    if (!connectionSuccess)
                        yield break;

                    // Example: a check returning UserDiffer moves to CAN_RESTORE, whose window
                    // then offers the restore button. A value other than these three leaves state
                    // at SELECT, and the selection window is rebuilt.
                    switch (checkState)
                    {
                        case CabSocialUtils.CoordinationState.Match:
                            // アカウント連携対象のソーシャルアカウントと同じユーザー
                            state = StateType.ALREADY_RESTORE;
                            break;
                        case CabSocialUtils.CoordinationState.NotFound:
                            // ソーシャル連携情報が存在しない状態
                            state = StateType.NO_DATA;
                            break;
                        case CabSocialUtils.CoordinationState.UserDiffer:
                            // アカウント連携対象のソーシャルアカウントと異なるユーザー
                            state = StateType.CAN_RESTORE;
                            break;
                    }

                    WindowCreate();
                    Open();
                    yield break;

                case StateType.NO_DATA:
                    EndClose();
                    yield break;

                case StateType.ALREADY_RESTORE:
                    EndClose();
                    yield break;

                case StateType.CAN_RESTORE:
                    // CAN_RESTORE sends no request; it only rebuilds the window as
                    // RESTORE_CONFIRM, so a restore takes two presses.
                    Close();
                    state = StateType.RESTORE_CONFIRM;
					WindowCreate();
					Open();
					yield break;
				
				case StateType.RESTORE_CONFIRM:
                    // The confirmation window is not closed while APPLY runs; on failure the error
                    // window ends the flow and the result window is never shown.
                    yield return _MigrationConnection(ConnectionType.APPLY);
                    if (!connectionSuccess)
                        yield break;
                    EndClose();
                    // The window is torn down first; the saved static callback goes to the result
                    // window, not to completeCallback.
                    Migration.MigrationHelper.ShowAccountRestoreResultWindow(transform.root.gameObject, _completeAction);
                    yield break;
            }
        }
    }
}

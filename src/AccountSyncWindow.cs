/*
 * Runs the account sync flow, which either links the current user to the social account or removes
 * that link. Create attaches the component and starts InitialWindowCreate as a coroutine, so no
 * window exists until the login (when needed) and the state check have finished. The check result
 * picks the starting state. Next then either moves ALREADY or ANOTHER to its confirmation state,
 * or sends the matching request and shows the completion window, whose OK runs completeCallback.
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
public class AccountSyncWindow : AccountBaseWindow {

    private AccountSyncContent _content;
	
    /// <summary>
    /// 状態
    /// </summary>
    public enum StateType
    {
        INITIAL_SYNC = 0,           // 初回同期
        ALREADY,                    // 既に同期済みゲーム
        ALREADY_CONFIRM,            // 既に同期済みゲーム確認
        ANOTHER,                    // 別ゲーム同期
        ANOTHER_CONFIRM,            // 別ゲーム同期確認
    };

    /// <summary>
    /// Not assigned before the check. If checkState matches none of the three cases, it keeps its
    /// default value, INITIAL_SYNC (0).
    /// </summary>
    public StateType state { get; set; }
		
    /// <summary>
    /// ウィンドウ作成
    /// </summary>
    public static void Create(Action completeAction = null)
	{
        GameObject windowGO = new GameObject(typeof(AccountSyncWindow).Name);
		AccountSyncWindow window = windowGO.AddComponent<AccountSyncWindow>();
		window.SetParam(completeAction, windowGO);
        // The coroutine runs on the new component, so destroying its GameObject on an error also
        // stops it.
        window.StartCoroutine(window.InitialWindowCreate());
	}
	
    /// <summary>
    /// 初期ウィンドウ作成
    /// </summary>
    public IEnumerator InitialWindowCreate()
    {
        // Set here before any request because the error window uses accountName, and WindowCreate
        // has not run yet.
        accountName = Localize.Get("migration.account_sync.android");

        if (!CabSocialUtils.IsLogin)
        {
            yield return _MigrationConnection(ConnectionType.LOGIN);
            // On failure the flow ends with only the error window, and this window is never built.
            if (!connectionSuccess)
                yield break;
        }

        yield return _MigrationConnection(ConnectionType.CHECK_STATE);
        if (!connectionSuccess)
            yield break;

        switch (checkState)
        {
            case CabSocialUtils.CoordinationState.Match:
                // 同じユーザー
                state = StateType.ALREADY;
                break;
            case CabSocialUtils.CoordinationState.NotFound:
                // 初回
                state = StateType.INITIAL_SYNC;
                break;
            case CabSocialUtils.CoordinationState.UserDiffer:
                // 別ユーザーを同期済み
                state = StateType.ANOTHER;
                break;
        }

        WindowCreate();
        Open();
    }

    public override void WindowCreate()
	{
		base.WindowCreate();

        _content = AccountSyncContent.Create(window.baseSprite.gameObject, state);

	    window.SetTitle(Localize.Get("migration.account_sync.sync.title", accountName))													// アカウント同期
            .SetContentsAnchor(_content.gameObject)
            .AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
                EndClose();
            });
	    // The two link-removal states get the cyan sync-out button, and the other three states get
	    // the orange sync button; both advance through Next.
	    if (state == StateType.ALREADY || state == StateType.ALREADY_CONFIRM)
        {
	        window.AddButton(_CreateButton(window,
	            DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
					Localize.Get("migration.account_sync.button.sync_out"),
					DalnomexWindowButton.ButtonColor.CYAN,
	            () => {
                    StartCoroutine(Next());
                }));
        }
	    else
        {
            window.AddButton(_CreateButton(window,
                DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT,
					Localize.Get("migration.account_sync.button.sync"),						// 同期する
					DalnomexWindowButton.ButtonColor.ORANGE,
                () => {
                    StartCoroutine(Next());
                }));
        }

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
                case StateType.ALREADY:
                    // ALREADY and ANOTHER only rebuild the window in their confirmation state and
                    // send no request.
                    Close();
                    state = StateType.ALREADY_CONFIRM;
                    WindowCreate();
                    Open();
                    yield break;

                case StateType.ANOTHER:
                    Close();
                    state = StateType.ANOTHER_CONFIRM;
                    WindowCreate();
                    Open();
                    yield break;

                case StateType.ALREADY_CONFIRM:
                    // The current window is not closed before the request. It is closed when the
                    // completion window's OK calls EndClose.
                    yield return _MigrationConnection(ConnectionType.REMOVE);
                    if (!connectionSuccess)
                        yield break;
                    
                    ShowCompleteWindow(
                        Localize.Get("migration.account_sync.sync.already_sync_message.complete.title"), // アカウント同期データ破棄完了
                        Localize.Get("migration.account_sync.sync.already_sync_message.complete", this.accountName)); // 現在のユーザーから、ログインしたソーシャルアカウントへの移行情報を削除しました。
                    yield break;

                case StateType.ANOTHER_CONFIRM:
                    // Passes overwrite set to true, while INITIAL_SYNC below creates the data with
                    // it set to false.
                    yield return _MigrationConnection(ConnectionType.CREATE_OVERWRITE);
                    if (!connectionSuccess)
                        yield break;

                    ShowCompleteWindow(
                        Localize.Get("migration.account_sync.sync.sync_message.complete.title"), // アカウント同期完了
                        Localize.Get("migration.account_sync.sync.sync_message.complete", this.accountName)); // 指定アカウントをゲームアカウントに統合しました。
                    yield break;

                case StateType.INITIAL_SYNC:
                    // INITIAL_SYNC has no confirmation state, so its first press of Next sends the
                    // request.
                    yield return _MigrationConnection(ConnectionType.CREATE);
                    if (!connectionSuccess)
                        yield break;

                    ShowCompleteWindow(
                        Localize.Get("migration.account_sync.sync.sync_message.complete.title"), // アカウント同期完了
                        Localize.Get("migration.account_sync.sync.sync_message.complete", this.accountName)); // 指定アカウントをゲームアカウントに統合しました。
                    yield break;
            }
        }
    }
}

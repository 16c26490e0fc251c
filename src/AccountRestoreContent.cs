/*
 * Builds the body of the account restore window from a prefab and shows a message that depends on
 * the window's state. In the initial SELECT state it shows three buttons for password migration,
 * account sync and device link, and hides the password one during app review. Every later state
 * shows the message only. SetNext wires those buttons. The password and device link buttons close
 * the window and hand off to other migration windows that end by requesting the title scene. The
 * account sync button leads into the restore window's own flow.
 */
using UnityEngine;
using System;
using TalsaRa;
using CAB;

/// <summary>
/// アカウントリストアコンテント
/// </summary>
public class AccountRestoreContent : MonoBehaviourExtend
{
    /// <summary>
    /// Loaded through Resources, so the prefab has to sit under a Resources folder at this relative
    /// path.
    /// </summary>
    private static readonly string _PREFAB_PATH = "Prefabs/Window/AccountSync/AccountRestoreContent";

    [SerializeField]
    private UILabel _MessageLbl;                 // メッセージ

    [SerializeField]
	private DalnomexButtonBase _passwordBtn;		// パスワードボタン

    [SerializeField]
    private DalnomexButtonBase _accountSyncBtn;     // アカウント同期ボタン

    [SerializeField]
    private DalnomexButtonBase _deviceLinkBtn;      // 端末同期ボタン

    [SerializeField]
    private UILabel _accountSyncLbl;            // アカウント同期ボタンラベル

    /// <summary>
    /// Set in UpdateContent and reused by SetNext for the account sync button label.
    /// </summary>
    private String accountName;

    private Boolean _isAppReview;

    /// <summary>
    /// リストアコンテント生成
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="contentType"></param>
    /// <returns></returns>
    public static AccountRestoreContent Create(GameObject parent, AccountRestoreWindow.StateType contentType, bool isAppReview)
    {
        var content = UnityEngine.Object.Instantiate(
            Resources.Load<AccountRestoreContent>(_PREFAB_PATH)
            ) as AccountRestoreContent;

        // Set before UpdateContent because the SELECT case reads it.
        content._isAppReview = isAppReview;

        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        content.UpdateContent(contentType);

        return content;
    }

    /// <summary>
    /// コンテンツ更新(ソーシャル連携状態でメッセージ内容を切り替える)
    /// </summary>
    /// <param name="contentType"></param>
    public void UpdateContent(AccountRestoreWindow.StateType contentType)
    {
        accountName = Localize.Get("migration.account_sync.android");

        switch (contentType)
        {
            // 初回メッセージ
            case AccountRestoreWindow.StateType.SELECT:
                _MessageLbl.text = Localize.Get("migration.restore.message");       // これ以降はアカウント同期機能をご利用ください。<br>※ソーシャルアカウント連携下では端末同期機能は使用できません。
                // The bottom offset leaves room under the message for the buttons. The window
                // builds a new content for each state, so this offset only affects the SELECT
                // layout.
                _MessageLbl.bottomAnchor.absolute = 200;                            // メッセージラベルのアンカー再設定
                // ボタンの表示
                _passwordBtn.gameObject.SetActive(true);
                _accountSyncBtn.gameObject.SetActive(true);
                // All three buttons are first made visible and the password one is then hidden, so
                // in review only account sync and device link remain.
                if (_isAppReview)
                {
                    MonoBehaviourExtend.SetActiveGameObjectByComponent(_passwordBtn, false);
                }
                _deviceLinkBtn.gameObject.SetActive(true);

                break;
            // 連携ボタンを押した後のメッセージ
            case AccountRestoreWindow.StateType.CAN_RESTORE:
                _MessageLbl.text = Localize.Get("migration.account_sync.restore.restore_message");
                // From this state on all three buttons are hidden and only the message is left.
                _passwordBtn.gameObject.SetActive(false);
                _accountSyncBtn.gameObject.SetActive(false);
                _deviceLinkBtn.gameObject.SetActive(false);
                break;
            // 連携ボタンを押した後のメッセージ_6G
            case AccountRestoreWindow.StateType.RESTORE_CONFIRM:
                _MessageLbl.text = Localize.Get("migration.account_sync.restore.restore_message.confirm");
                _passwordBtn.gameObject.SetActive(false);
                _accountSyncBtn.gameObject.SetActive(false);
                _deviceLinkBtn.gameObject.SetActive(false);
                break;
            
            // 既にソーシャル管理データで「同じユーザー」で引き継ぎ
            case AccountRestoreWindow.StateType.ALREADY_RESTORE:
                // accountName fills a placeholder only in this message and the NO_DATA one.
                _MessageLbl.text = Localize.Get("migration.account_sync.restore.already_restore_message", accountName);
                _passwordBtn.gameObject.SetActive(false);
                _accountSyncBtn.gameObject.SetActive(false);
                _deviceLinkBtn.gameObject.SetActive(false);
                break;
            
            // ソーシャル管理データが無い
            case AccountRestoreWindow.StateType.NO_DATA:
                _MessageLbl.text = Localize.Get("migration.account_sync.restore.no_restore_message", accountName);
                _passwordBtn.gameObject.SetActive(false);
                _accountSyncBtn.gameObject.SetActive(false);
                _deviceLinkBtn.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 次に進む
    /// </summary>
    public void SetNext(Action next, Action close)
	{
		// Closes the restore window before the next window appears; when that window completes,
		// the title scene is requested.
		_passwordBtn.onClick = () => {
			close();
            Migration.MigrationHelper.ShowBeforeMigrationWindow (this.transform.root.gameObject, () => {
                TalsaRa.SceneManager.RequestScene (ProjectScene.TitleScene);
            });
		};
        // Does not close this window: the confirmation window is shown while it stays, and next
        // then starts the restore window's Next coroutine.
        _accountSyncBtn.onClick = () => {
            Migration.MigrationHelper.ShowBeforeAccountRestoreWindow(this.transform.root.gameObject, () =>
            {
                next();
            });
        };
        _deviceLinkBtn.onClick = () => {
            close();
            Migration.MigrationHelper.ShowDeviceLinkTokenInputWindow(this.transform.root.gameObject, () => {
                TalsaRa.SceneManager.RequestScene (ProjectScene.TitleScene);
            });
        };

        // Uses accountName from UpdateContent, so SetNext has to follow it.
        _accountSyncLbl.text = Localize.Get("migration.restore.button.account_sync",  accountName);
	}

}

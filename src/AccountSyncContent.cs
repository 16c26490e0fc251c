/*
 * Builds the body of the account sync window from a prefab and sets its message text from the sync
 * window's current state; it has no buttons or callbacks of its own.
 */
using UnityEngine;
using System;
using TalsaRa;
using CAB;

/// <summary>
/// アカウント同期コンテント
/// </summary>
public class AccountSyncContent : MonoBehaviourExtend
{
    private static readonly string _PREFAB_PATH = "Prefabs/Window/AccountSync/AccountSyncContent";

    [SerializeField]
    private UILabel _MessageLbl;                 // メッセージ

    /// <summary>
    /// 同期コンテント生成
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="contentType"></param>
    /// <returns></returns>
    public static AccountSyncContent Create(GameObject parent, AccountSyncWindow.StateType contentType)
    {
        // The sync window creates a new instance on each WindowCreate call instead of calling
        // UpdateContent on an existing one.
        var content = UnityEngine.Object.Instantiate(
            Resources.Load<AccountSyncContent>(_PREFAB_PATH)
            ) as AccountSyncContent;

        // Parented under the window's base sprite object and given its layer before the text is
        // set.
        content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

        content.UpdateContent(contentType);

        return content;
    }

	/// <summary>
	/// コンテンツ更新(アカウント同期状態でメッセージ内容を切り替える)
	/// </summary>
	/// <param name="contentType"></param>
	public void UpdateContent(AccountSyncWindow.StateType contentType)
	{
	    // Each of the five states maps to its own localization key, and the two CONFIRM states use
	    // the .confirm variant of their base message. A value outside these cases keeps the
	    // prefab's text.
	    switch (contentType)
	    {
	        case AccountSyncWindow.StateType.INITIAL_SYNC:
	            _MessageLbl.text = Localize.Get("migration.account_sync.sync.sync_message");         // 選択したアカウントの情報をご自身のGooglePlayのアカウントと統合しますか？<br>※既に別のユーザーが統合済みの場合、<br>古いユーザーデータを破棄し新しく作り替わります。<br>古いユーザーデータは復元することができません。<br>ユーザー情報が壊れる可能性があるためご注意ください。
	            break;
	        case AccountSyncWindow.StateType.ALREADY:
	            _MessageLbl.text = Localize.Get("migration.account_sync.sync.already_sync_message");  // 同じアカウントで既に同期済みです。<br>アカウント同期データを破棄しますか？<br>継続する場合はOKを押してください。
	            break;
	        case AccountSyncWindow.StateType.ALREADY_CONFIRM:
	            _MessageLbl.text = Localize.Get("migration.account_sync.sync.already_sync_message.confirm");  // 現在のユーザーから、ログインしたソーシャルアカウントへの引き継ぎ情報を削除します。<br>元に戻すことはできません。
	            break;
	        case AccountSyncWindow.StateType.ANOTHER:
	            _MessageLbl.text = Localize.Get("migration.account_sync.sync.another_sync_message");   // 選択したアカウントの情報をご自身のGooglePlayのアカウントと統合しますか？<br>※既に別のユーザーが統合済みの場合、<br>古いユーザーデータを破棄し新しく作り替わります。<br>古いユーザーデータは復元することができません。<br>ユーザー情報が壊れる可能性があるためご注意ください。
	            break;
	        case AccountSyncWindow.StateType.ANOTHER_CONFIRM:
	            _MessageLbl.text = Localize.Get("migration.account_sync.sync.another_sync_message.confirm");  // 別のユーザーで登録済みのユーザーデータを破棄し、再度新しく作り変えます。他のユーザーで使っていたゲーム履歴は全て失われます。
	            break;
	    }
	}

}
